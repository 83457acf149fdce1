/*
 * Tests "From Clipboard": a 2x2 red/green/blue/yellow image is put on the clipboard and then drawn
 * into a 6x4 black image. It checks a single copy at the selection's corner, tiling that mirrors
 * every other column of tiles, and the help resource's decoded text.
 */
using System.Drawing;
using PaintDotNet;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P051FillFromClipboardTests
    {
        private static readonly ColorBgra R = ColorBgra.FromBgr(0, 0, 255), G = ColorBgra.FromBgr(0, 255, 0), B = ColorBgra.FromBgr(255, 0, 0), Y = ColorBgra.FromBgr(0, 255, 255);

        /// <summary>
        /// Every call first copies the 2x2 image to the clipboard, so each run sees the same image.
        /// </summary>
        private static Surface Fill(params string[] values)
        {
            // The index x + 2y puts R at (0,0), G at (1,0), B at (0,1) and Y at (1,1).
            EffectHost.CopyToClipboard(TestHost.Image(2, 2, (x, y) => new[] { R, G, B, Y }[x + 2 * y]));
            return TestHost.Run("From Clipboard", TestHost.Image(6, 4, (x, y) => ColorBgra.Black), values);
        }

        [Fact]
        public void OneCopySitsAtTheSelectionsTopLeftWithNothingAround()
        {
            Surface dst = Fill("Amount3=true");
            Assert.Equal(R, dst[0, 0]);
            Assert.Equal(G, dst[1, 0]);
            Assert.Equal(Y, dst[1, 1]);
            // Past the single copy, alpha is 0 even though the source was opaque black.
            Assert.Equal(0, dst[4, 3].A);
        }

        [Fact]
        public void TilesWithVerticalMirrorFlipEveryOtherColumnOfTiles()
        {
            Surface dst = Fill("Amount4=Amount4TileFlipX");
            // Tile columns 0 and 2 read R G; tile column 1 is flipped to G R. Row 3 is tile row 1
            // at y 1, so it reads B Y with the same flips and no vertical flip.
            ColorBgra[] row0 = { R, G, G, R, R, G }, row3 = { B, Y, Y, B, B, Y };
            for (int x = 0; x < 6; x++)
            {
                Assert.Equal(row0[x], dst[x, 0]);
                Assert.Equal(row3[x], dst[x, 3]);
            }
        }

        [Fact]
        public void HelpResourceIsALengthPrefixedGzipOfRtf()
        {
            // The help text is read from the named resource and must start and end like RTF.
            string rtf = TestHost.HelpRtf(TestHost.Loader.CreateEffect("From Clipboard"), "FillFromClipboardEffect.FillFromClipboardHelp.rtz");
            Assert.StartsWith(@"{\rtf1", rtf);
            Assert.EndsWith("}", rtf);
        }

        [Fact]
        public void ASelectionAwayFromTheOriginGetsTheImageAtItsCorner()
        {
            EffectHost.CopyToClipboard(TestHost.Image(2, 2, (x, y) => new[] { R, G, B, Y }[x + 2 * y]));
            // The 3x3 selection at (3,1) receives the copy at its top-left, so R lands at (3,1)
            // and Y at (4,2).
            Surface dst = TestHost.Run("From Clipboard", TestHost.Image(6, 4, (x, y) => ColorBgra.Black), new Rectangle(3, 1, 3, 3), ColorBgra.Black, ColorBgra.White, "Amount3=true");
            Assert.Equal(R, dst[3, 1]);
            Assert.Equal(Y, dst[4, 2]);
        }
    }
}
