/*
 * Tests run the Isometric Tiler over a 256 x 128 gradient and, from the colour of each output
 * pixel, find where it was sampled from. They check the default diamond layout, the packed layout
 * with both switches off, that single-colour tiles survive, and that a render limited to a
 * selection leaves the rest alone.
 */
using PaintDotNet;
using System.Drawing;
using Xunit;

namespace PluginTests
{
    public class P071IsometricTiledTests
    {
        /// <summary>
        /// Every channel is at least 1 and red and green rise with x and y, so a sampled pixel is
        /// never black and its colour gives roughly where it came from.
        /// </summary>
        private static Surface Src() => TestHost.Image(256, 128, (x, y) => ColorBgra.FromBgr(100, (byte)(1 + y), (byte)(1 + x / 2)));

        [Fact]
        public void TilesKeepTheirOrthogonalPlaceWithBlackCorners()
        {
            Surface src = Src(), dst = TestHost.Run("Isometric Tiler", src);
            Assert.Equal(ColorBgra.Black, dst[0, 0]);            // corner outside the diamond
            Assert.Equal(ColorBgra.Black, dst[64, 64]);
            Assert.Equal(src[64, 32], dst[64, 96]);              // tile (column 0, row 1) samples from (0, 0), drawn at (0, 64)
            Assert.Equal(src[136, 1], dst[200, 33]);             // tile (1, 0) samples from (64, -32)
            Assert.Equal(ColorBgra.TransparentBlack, dst[64, 32]); // the image's outer pixel row and column are never sampled
        }

        [Fact]
        public void PackedTilesFollowOneAnotherTwoToARow()
        {
            Surface src = Src(), dst = TestHost.Run("Isometric Tiler", src, "Amount1=false", "Amount2=false");
            Assert.Equal(ColorBgra.TransparentBlack, dst[0, 0]);
            Assert.Equal(src[1, 1], dst[65, 33]);    // the first tile, (0, 0), samples from (-64, -32)
            Assert.Equal(src[64, 32], dst[192, 96]); // the fourth tile, (0, 1)
        }

        [Theory]
        [InlineData(255, 255, 255)]
        [InlineData(0, 0, 255)]
        public void PureWhiteOrSaturatedTilesAreKept(byte b, byte g, byte r)
        {
            // A single-colour image gives tiles without any variation, white in one case and pure
            // red in the other.
            Surface src = TestHost.Image(256, 128, (x, y) => ColorBgra.FromBgr(b, g, r));
            Surface dst = TestHost.Run("Isometric Tiler", src, "Amount1=false", "Amount2=false");
            Assert.Equal(src[1, 1], dst[65, 33]);    // the first tile is not dropped as empty
        }

        [Fact]
        public void EachRenderCallWritesOnlyItsOwnRectangle()
        {
            Surface src = Src(), all = TestHost.Run("Isometric Tiler", src);
            // Only the top half is selected: inside it the output must match the full render, and
            // below it the source must be left as it was.
            Surface top = TestHost.Run("Isometric Tiler", src, new Rectangle(0, 0, 256, 64), ColorBgra.Black, ColorBgra.White);
            for (int x = 0; x < 256; x += 3)
            {
                Assert.Equal(all[x, 40], top[x, 40]);
                Assert.Equal(src[x, 100], top[x, 100]);
            }
        }
    }
}
