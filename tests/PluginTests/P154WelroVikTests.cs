/*
 * Tests for VallaRex Paste Frame. The frame is tiled from a 20x20 tile, red above blue, taken from
 * a PNG in the temp folder or from the clipboard. The tests cover wrapped and unwrapped frames,
 * the case with no image, selection mode, and a dialog round trip that keeps a fractional gap.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P154WelroVikTests
    {
        private const string Name = "VallaRex Paste Frame";
        private static readonly ColorBgra Grey = ColorBgra.FromBgra(128, 128, 128, 255);
        private static readonly ColorBgra Red = ColorBgra.FromBgra(0, 0, 255, 255);
        private static readonly ColorBgra Blue = ColorBgra.FromBgra(255, 0, 0, 255);

        // A 20x20 tile, red above blue, as the picture the frame is tiled from.
        private static Surface Tile() => TestHost.Image(20, 20, (x, y) => y < 10 ? Red : Blue);

        private static string TileFile()
        {
            // Every call writes the same temp path, so each test overwrites the tile file before
            // using it.
            string path = Path.Combine(Path.GetTempPath(), "p154tile.png");
            EffectHost.SavePng(Tile(), path);
            return path;
        }

        [Fact]
        public void WrappedFrameTurnsTheTileSoEveryEdgeShowsItsTopOutside()
        {
            Surface dst = TestHost.Run(Name, TestHost.Image(60, 60, (x, y) => Grey), "FileName=" + TileFile());
            // Along x 30 the top edge runs red then blue going inward, the middle stays grey, and
            // the bottom reads blue at row 49 and red at row 59, so red faces outward on both
            // edges.
            Assert.Equal(new[] { Red, Blue, Grey, Blue, Red }, new[] { dst[30, 0], dst[30, 10], dst[30, 30], dst[30, 49], dst[30, 59] });
            // The left and right columns at row 30 show the same outward-red order.
            Assert.Equal(new[] { Red, Blue, Blue, Red }, new[] { dst[0, 30], dst[10, 30], dst[49, 30], dst[59, 30] });
        }

        [Fact]
        public void ClipboardFrameWithoutWrapKeepsTheTileUpright()
        {
            EffectHost.CopyToClipboard(Tile());
            Surface dst = TestHost.Run(Name, TestHost.Image(60, 60, (x, y) => Grey), "Clip=true", "Wrap=false");
            // The bottom band's texture starts at Bottom - Border; the left band's at the origin.
            Assert.Equal(new[] { Red, Blue, Red, Blue }, new[] { dst[30, 0], dst[30, 10], dst[30, 40], dst[30, 50] });
            // The left band's texture starts at the origin, so row 30 is tile row 10 and is blue.
            Assert.Equal(Blue, dst[0, 30]);
        }

        [Fact]
        public void WithoutAnImageNothingIsDrawn()
        {
            Surface src = TestHost.Gradient();
            Surface dst = TestHost.Run(Name, src);
            Assert.Equal(src[0, 0], dst[0, 0]);
            Assert.Equal(src[7, 7], dst[7, 7]);
        }

        [Fact]
        public void SelectionTilesStartAtTheOutlineAndStayInside()
        {
            // The selection covers 10 to 49; tiles start at its corner (10,10), and pixels at 9
            // and at 50 lie outside it and stay grey.
            Surface dst = TestHost.Run(Name, TestHost.Image(60, 60, (x, y) => Grey), new Rectangle(10, 10, 40, 40), ColorBgra.Black, ColorBgra.White,
                "FileName=" + TileFile(), "SelectionMode=true");
            Assert.Equal(Red, dst[10, 10]);
            Assert.Equal(Grey, dst[9, 10]);
            Assert.Equal(Grey, dst[10, 9]);
            Assert.Equal(Grey, dst[50, 30]);
            Assert.Equal(Grey, dst[30, 50]);
        }

        [Fact]
        public void DialogGivesItsTokenBackWithAFractionalGap()
        {
            using (EffectConfigDialog dialog = TestHost.Loader.CreateEffect(Name).CreateConfigDialog())
            {
                // The token is cloned and edited, then handed to the dialog.
                EffectConfigToken token = (EffectConfigToken)dialog.EffectToken.Clone();
                foreach (string a in new[] { "Border=30", "SelectionMode=true", "Squeeze=250", "CenterMode=0", "Gap=1.25", "Overlap=1" })
                    EffectHost.SetValue(token, a.Split('=')[0], a.Split('=')[1]);
                dialog.EffectToken = token;
                // Load puts the gap box back from its scroll bar, which holds the gap times 100.
                dialog.GetType().GetMethod("EffectPluginConfigDialog_Load", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { null, EventArgs.Empty });
                dialog.FinishTokenUpdate();
                token = dialog.EffectToken;
                Type t = token.GetType();
                // The values are compared as boxed objects, so each literal's type must match its
                // property: 1.25f is a float and the rest are ints and a bool.
                Assert.Equal(new object[] { 30, true, 250, 0, 1.25f, 1 },
                    new[] { "Border", "SelectionMode", "Squeeze", "CenterMode", "Gap", "Overlap" }.Select(p => t.GetProperty(p).GetValue(token)));
            }
        }
    }
}
