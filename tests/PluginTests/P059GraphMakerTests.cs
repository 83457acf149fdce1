/*
 * Runs "Graph/CheckerBoard Maker " over grey squares and checks pixel colours in three cases: the
 * default grid, a 2 by 2 checkerboard without the kept background, and inverted colours with Alpha
 * set. The last test sets token fields, hands the token to the config dialog, then resets every
 * field to a fresh token's defaults before calling FinishTokenUpdate. The expected values can then
 * only come back from the dialog's own state.
 */
using System;
using System.Linq;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P059GraphMakerTests
    {
        /// <summary>
        /// The trailing space is part of the name that CreateEffect and Run look up.
        /// </summary>
        private const string Name = "Graph/CheckerBoard Maker ";

        /// <summary>
        /// A square grey image gives the effect a background whose untouched pixels stay at 128.
        /// </summary>
        private static Surface Grey(int size) => TestHost.Image(size, size, (x, y) => ColorBgra.FromBgr(128, 128, 128));

        [Fact]
        public void GridDrawsOnePixelLinesInPrimaryAndEveryFifthInSecondaryOverTheKeptPicture()
        {
            // 10 squares over 20 pixels: lines on even x and y; majors at x = 0, 10 and (10 - row) % 5 == 0.
            Surface s = TestHost.Run(Name, Grey(20));
            // An odd-odd pixel lies between the lines and keeps the grey of the picture.
            Assert.Equal(ColorBgra.FromBgr(128, 128, 128), s[1, 1]);
            Assert.Equal(ColorBgra.Black, s[2, 1]);
            Assert.Equal(ColorBgra.Black, s[1, 2]);
            Assert.Equal(ColorBgra.White, s[0, 1]);
            // (10, 5) is on the major vertical line at x = 10, so it takes the secondary colour.
            Assert.Equal(ColorBgra.White, s[10, 5]);
            Assert.Equal(ColorBgra.White, s[1, 0]);
        }

        [Fact]
        public void CheckerboardFillsEvenSquaresAndOnlyCellEdgesOfTheOthers()
        {
            Surface s = TestHost.Run(Name, Grey(4), "Type=1", "XSquares=2", "YSquares=2", "KeepBG=false", "XMajor=0", "YMajor=0");
            // Collects the red channel as red[y][x], so each row can be compared as one array.
            int[][] red = Enumerable.Range(0, 4).Select(y => Enumerable.Range(0, 4).Select(x => (int)s[x, y].R).ToArray()).ToArray();
            Assert.Equal(new[] { 0, 0, 0, 0 }, red[0]);
            // In row 1, only column 3 carries a line pixel; the other cells there are background
            // or filled black.
            Assert.Equal(new[] { 0, 0, 0, 255 }, red[1]);
            Assert.Equal(new[] { 0, 255, 0, 0 }, red[3]);
        }

        [Fact]
        public void InvertSwapsTheColoursAndAlphaOnlyKeepsThePictureColour()
        {
            Surface s = TestHost.Run(Name, Grey(20), null, ColorBgra.FromBgra(0, 0, 0, 200), ColorBgra.FromBgra(255, 255, 255, 50), "Invert=true", "Alpha=true");
            // With Invert set, the minor line at (2, 1) takes the secondary's alpha 50 and the
            // major at (0, 1) takes the primary's 200. With Alpha set, the grey 128 of the picture
            // is kept in the colour channels.
            Assert.Equal(ColorBgra.FromBgra(128, 128, 128, 50), s[2, 1]);
            Assert.Equal(ColorBgra.FromBgra(128, 128, 128, 200), s[0, 1]);
        }

        [Fact]
        public void TheDialogGivesBackTheTokenItWasGiven()
        {
            string[] values = { "XSquares=7", "YSquares=3", "XMajor=2", "YMajor=0", "Type=1", "DrawMode=2", "Alpha=true", "KeepBG=false", "Invert=true", "UseBrushWidth=true", "UseVariation=true", "Linked=false" };
            using (EffectConfigDialog dialog = TestHost.Loader.CreateEffect(Name).CreateConfigDialog())
            {
                EffectConfigToken token = dialog.EffectToken;
                foreach (string v in values) EffectHost.SetValue(token, v.Split('=')[0], v.Split('=')[1]);
                dialog.EffectToken = token;
                // A new instance of the token's own type supplies the default value for every
                // public field.
                EffectConfigToken clobbered = (EffectConfigToken)Activator.CreateInstance(token.GetType());
                // Overwrites every field, so nothing set before survives in the token itself.
                foreach (var f in token.GetType().GetFields()) f.SetValue(token, f.GetValue(clobbered));
                dialog.FinishTokenUpdate();
                // Compares the field's text in lower case, so a bool stored as True prints as
                // "true" and matches the string that was set.
                foreach (string v in values) Assert.Equal(v, v.Split('=')[0] + "=" + token.GetType().GetField(v.Split('=')[0]).GetValue(token).ToString().ToLowerInvariant());
            }
        }
    }
}
