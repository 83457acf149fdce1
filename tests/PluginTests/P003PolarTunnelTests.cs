using System.Drawing;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P003PolarTunnelTests
    {
        [Fact]
        public void TheCentreRowReadsColumnZeroAtARowThatFallsWithDistance()
        {
            // 20x20: centre (10, 10), span 19. On the centre row the angle is 180 (right) or 0 (left): column
            // 19 * 180 / 360 * 4 = 38, mirrored to 0. At distance 5 the tunnel gives 19 * 2 / 5 = 7.6, times
            // 0.33 * 19 is row 47, mirrored to 9.
            Surface src = TestHost.Image(20, 20, (x, y) => ColorBgra.FromBgra(0, (byte)(10 * y), (byte)(10 * x), 255));
            Surface dst = TestHost.Run("Polar Singularity", src, "Amount7=1");
            Assert.Equal(src[0, 9], dst[15, 10]);
            Assert.Equal(src[0, 9], dst[5, 10]);
        }

        [Fact]
        public void ARightHandSelectionSamplesInsideTheImage()
        {
            // Selection 10..20 of 20: centre (15, 10), span capped at 19. At distance 4 on the centre row: column 0,
            // row 19 * 2 / 4 * 0.33 * 19 = 59, mirrored to 17.
            Surface src = TestHost.Image(20, 20, (x, y) => ColorBgra.FromBgra(0, (byte)(10 * y), (byte)(10 * x), 255));
            Surface dst = TestHost.Run("Polar Singularity", src, new Rectangle(10, 0, 10, 20), ColorBgra.Black, ColorBgra.White, "Amount7=1");
            Assert.Equal(src[0, 17], dst[19, 10]);
            Assert.Equal(src[0, 17], dst[11, 10]);
        }
    }
}
