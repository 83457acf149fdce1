/*
 * Fills white images with tiles cut from a two-colour sprite sheet and checks which colours
 * result. Fill writes the sheet to a temporary PNG and fixes the effect's private seed by
 * reflection. It sets token properties directly, always adding the image request, the sheet path
 * and a zero rotation range so the tiles stay unrotated. Because sets of colours are compared
 * rather than positions, the layout itself is not checked. The dialog test sets the other
 * properties and expects FinishTokenUpdate to restore them.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P142QuavaRiaTests
    {
        private const string Name = "TR's Custom Random Filler";
        private static readonly ColorBgra Green = ColorBgra.FromBgr(0, 255, 0), Red = ColorBgra.FromBgr(0, 0, 255);

        // Renders on a white image with the sprite sheet (a green and a red 4x4 tile side by side).
        private static Surface Fill(int size, params (string, object)[] values)
        {
            // Every call rewrites the sheet at the same temporary path.
            string sheet = Path.Combine(Path.GetTempPath(), "p142sheet.png");
            EffectHost.SavePng(TestHost.Image(8, 4, (x, y) => x < 4 ? Green : Red), sheet);
            Surface src = TestHost.Image(size, size, (x, y) => ColorBgra.White);
            Effect effect = TestHost.Loader.CreateEffect(Name);
            // Its seed is drawn anew for each instance: fixed here, so that the layout checked is the same each run.
            effect.GetType().GetField("rndm", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(effect, 0);
            EffectHost.SetEnvironment(effect, src, null, ColorBgra.Black, ColorBgra.White);
            EffectConfigToken token = EffectHost.CreateDefaultToken(effect);
            // The caller's values come first and the three fixed ones after them, so a fixed value
            // wins if a caller sets the same property.
            foreach (var (name, value) in values.Concat(new[] { ("GetImage", (object)true), ("CBoardName", sheet), ("RotRange", 0.0) }))
                token.GetType().GetProperty(name).SetValue(token, value);
            return EffectHost.Render(effect, token, src);
        }

        /// <summary>
        /// Colours collects the distinct pixel values of the whole surface, with x = i % width and
        /// y = i / width.
        /// </summary>
        private static HashSet<ColorBgra> Colours(Surface s) => new HashSet<ColorBgra>(Enumerable.Range(0, s.Width * s.Height).Select(i => s[i % s.Width, i / s.Width]));

        [Fact]
        public void UnrotatedTilesAreCutFromTheSheetByColumnsAndRows()
        {
            // A 2x1 sprite grid splits the 8x4 sheet into a green tile and a red tile of 4x4. Both
            // must appear, and no blended colour may.
            HashSet<ColorBgra> colours = Colours(Fill(24, ("Sprite", new Size(2, 1)), ("FillCount", 20)));
            Assert.Equal(new HashSet<ColorBgra> { ColorBgra.White, Green, Red }, colours);
        }

        [Fact]
        public void ShadowIsABlackSilhouetteAtShadowLevelShiftedByTileSizes()
        {
            // The whole sheet is one 8x4 tile; its shadow lies half a tile right and down.
            HashSet<ColorBgra> colours = Colours(Fill(24, ("FillCount", 1), ("Shadow", true), ("ShadowPos", new PointF(0.5f, 0.5f)), ("ShadowLevel", 0.5)));
            // Black at shadow level 0.5 over white lands near 127, so a grey strictly between 120
            // and 135 shows that the shadow is there.
            Assert.Contains(colours, c => c.R == c.G && c.G == c.B && c.R > 120 && c.R < 135);
            Assert.Contains(Green, colours);
            Assert.Contains(Red, colours);
        }

        [Fact]
        public void TileLargerThanTheImageDrawsNothing()
        {
            // The default tile does not fit into a 6x6 image, so only the white background
            // remains.
            Assert.Equal(new HashSet<ColorBgra> { ColorBgra.White }, Colours(Fill(6, ("FillCount", 20))));
        }

        [Fact]
        public void TheDialogGivesBackTheTokenItWasGiven()
        {
            // The file name and the image request are not restored: an image is picked again each time.
            string[] values = { "FillCount=42", "Scale=0.5", "ShrinkMax=2.5", "ReSeed=7", "Shadow=true", "ShadowLevel=0.75", "RotCenter=1.5", "RotRange=-1", "Constrain=true", "Sort=2" };
            using (EffectConfigDialog dialog = TestHost.Loader.CreateEffect(Name).CreateConfigDialog())
            {
                EffectConfigToken token = dialog.EffectToken;
                foreach (string v in values) EffectHost.SetValue(token, v.Split('=')[0], v.Split('=')[1]);
                token.GetType().GetProperty("Sprite").SetValue(token, new Size(3, 2));
                dialog.EffectToken = token;
                // The clone keeps the values set above, because token itself is overwritten next
                // and must be brought back by FinishTokenUpdate.
                EffectConfigToken copy = (EffectConfigToken)token.Clone();
                foreach (string v in new[] { "FillCount=1", "Scale=1", "ShrinkMax=0", "ReSeed=0", "Shadow=false", "ShadowLevel=0", "RotCenter=0", "RotRange=0", "Constrain=false", "Sort=0" })
                    EffectHost.SetValue(token, v.Split('=')[0], v.Split('=')[1]);
                dialog.FinishTokenUpdate();
                foreach (string v in values.Select(v => v.Split('=')[0]).Concat(new[] { "Sprite" }))
                    Assert.Equal(copy.GetType().GetProperty(v).GetValue(copy), token.GetType().GetProperty(v).GetValue(token));
            }
        }
    }
}
