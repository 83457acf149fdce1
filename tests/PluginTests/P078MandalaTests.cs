/*
 * Tests the Mandala effect: the choice of background colour, and that with two rotations the
 * figure matches itself turned 180 degrees about the selection's centre. Symmetry is judged only
 * over pixels that are not opaque black, and fewer than 2 percent of them may mismatch.
 */
using System.Drawing;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P078MandalaTests
    {
        private static readonly ColorBgra Black = ColorBgra.FromBgra(0, 0, 0, 255);

        [Fact]
        public void BackgroundTakesTheChosenColour()
        {
            // A small zoom keeps the figure near the centre, so the corners show the background.
            Surface src = TestHost.Gradient(60, 40);
            // The primary colour is B 0x30, G 0x20, R 0x10, and with Zoom 0.1 both opposite
            // corners must show it. The custom #405060 means R 0x40, G 0x50, B 0x60, hence
            // FromBgra(0x60, 0x50, 0x40).
            Surface primary = TestHost.Run("Mandala", src, null, ColorBgra.FromBgra(0x30, 0x20, 0x10, 255), ColorBgra.White, "BgColor=PrimaryColor", "Zoom=0.1");
            Assert.Equal(ColorBgra.FromBgra(0x30, 0x20, 0x10, 255), primary[0, 0]);
            Assert.Equal(ColorBgra.FromBgra(0x30, 0x20, 0x10, 255), primary[59, 39]);
            Surface custom = TestHost.Run("Mandala", src, "BgColorWheel.Color=#405060", "Zoom=0.1");
            Assert.Equal(ColorBgra.FromBgra(0x60, 0x50, 0x40, 255), custom[59, 0]);
        }

        [Fact]
        public void TwoRotationsAreSymmetricAboutTheCentre()
        {
            // The curve is drawn again turned by 360 / 2 degrees about the selection's centre.
            Surface dst = TestHost.Run("Mandala", TestHost.Gradient(200, 160), "Rotations=2", "AntiAlias=false", "DrawFill=Both");
            int figure = 0, mismatched = 0;
            for (int y = 0; y < 160; y++)
                for (int x = 0; x < 200; x++)
                {
                    // Opaque black pixels are skipped. Every other pixel is compared with (199 -
                    // x, 159 - y), its partner under a 180-degree turn about the image centre.
                    if (dst[x, y] == Black) continue;
                    figure++;
                    if (dst[x, y] != dst[199 - x, 159 - y]) mismatched++;
                }
            // Requiring more than 2000 figure pixels stops the check passing on a near-empty
            // image. mismatched * 50 < figure allows fewer than 1 in 50 to differ; with 2001
            // figure pixels, at most 40 may mismatch.
            Assert.True(figure > 2000, "figure pixels: " + figure);
            Assert.True(mismatched * 50 < figure, mismatched + " of " + figure + " pixels differ from their mirror");
        }

        [Fact]
        public void ASelectionAwayFromTheOriginKeepsTheFigureOnItsCentre()
        {
            // The selection (40, 30, 200, 160) has its centre at (140, 110), which is also the
            // centre of the 280 x 220 image. So (279 - x, 219 - y) is the 180-degree turn about
            // the selection's centre too, and only selected pixels are scanned.
            Surface dst = TestHost.Run("Mandala", TestHost.Gradient(280, 220), new Rectangle(40, 30, 200, 160), ColorBgra.Black, ColorBgra.White,
                "Rotations=2", "AntiAlias=false", "DrawFill=Both");
            int figure = 0, mismatched = 0;
            for (int y = 30; y < 190; y++)
                for (int x = 40; x < 240; x++)
                {
                    if (dst[x, y] == Black) continue;
                    figure++;
                    if (dst[x, y] != dst[279 - x, 219 - y]) mismatched++;
                }
            Assert.True(figure > 2000, "figure pixels: " + figure);
            Assert.True(mismatched * 50 < figure, mismatched + " of " + figure + " pixels differ from their mirror");
        }
    }
}
