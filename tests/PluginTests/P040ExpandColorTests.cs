/*
 * Tests "Expand Color" on a two-pixel image with fixed primary and secondary colours. It checks
 * that a pixel within tolerance of the primary takes it, that a min option can exclude that pixel,
 * and how the secondary and inversion options act per channel.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P040ExpandColorTests
    {
        private static Surface Two() => TestHost.Image(2, 1, (x, y) => x == 0 ? ColorBgra.FromBgr(90, 120, 100) : ColorBgra.FromBgr(200, 200, 200));
        /// <summary>
        /// Pixel 0 differs from Primary by 0 on blue, 20 on green and 10 on red. Pixel 1, grey 200,
        /// is farther away on every channel.
        /// </summary>
        private static readonly ColorBgra Primary = ColorBgra.FromBgr(90, 100, 110), Secondary = ColorBgra.FromBgr(190, 190, 190);

        [Fact]
        public void PixelsWithinToleranceTakeThePrimary()
        {
            // A null selection runs the effect over the whole two-pixel image.
            Surface dst = TestHost.Run("Expand Color", Two(), null, Primary, Secondary);
            Assert.Equal(Primary, dst[0, 0]);
            Assert.Equal(ColorBgra.FromBgr(200, 200, 200), dst[1, 0]);
        }

        [Fact]
        public void MinAboveADifferenceExcludesThePixel()
        {
            // The blue channel equals the primary's, so a min of 1 leaves the pixel alone.
            Assert.Equal(ColorBgra.FromBgr(90, 120, 100), TestHost.Run("Expand Color", Two(), null, Primary, Secondary, "min=1")[0, 0]);
        }

        [Fact]
        public void SecondaryInvertedOnChosenChannelsOnly()
        {
            // Pixel 0 gets 255 minus the primary on blue and red (165, 145) and keeps green 120.
            // Pixel 1 gets 255 minus the secondary, 65, on blue and red and keeps green 200.
            Surface dst = TestHost.Run("Expand Color", Two(), null, Primary, Secondary, "scol=true", "inv=true", "green=false");
            Assert.Equal(ColorBgra.FromBgr(165, 120, 145), dst[0, 0]);
            Assert.Equal(ColorBgra.FromBgr(65, 200, 65), dst[1, 0]);
        }
    }
}
