using System.Drawing;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P007APolarTestTests
    {
        [Fact]
        public void TheAngleGivesTheColumnAndTheZoomedRadiusTheRow()
        {
            // 20x20: centre (10, 10). Two pixels left the angle is 0: column 0, row 2 * 4 = 8. Two pixels right
            // it is 180: column 20 * 180 / 360 * 6 = 60, mirrored within 19 to 16.
            Surface src = TestHost.Image(20, 20, (x, y) => ColorBgra.FromBgra(0, (byte)(10 * y), (byte)(10 * x), 255));
            Surface dst = TestHost.Run("Polar Kaleidoscope", src, "Amount7=1");
            Assert.Equal(src[0, 8], dst[8, 10]);
            Assert.Equal(src[16, 8], dst[12, 10]);
        }

        [Fact]
        public void ARightHandSelectionSamplesInsideTheImage()
        {
            // Selection 10..20 of 20: centre (15, 10), len capped at 20, so the columns are as above.
            Surface src = TestHost.Image(20, 20, (x, y) => ColorBgra.FromBgra(0, (byte)(10 * y), (byte)(10 * x), 255));
            Surface dst = TestHost.Run("Polar Kaleidoscope", src, new Rectangle(10, 0, 10, 20), ColorBgra.Black, ColorBgra.White, "Amount7=1");
            Assert.Equal(src[0, 8], dst[13, 10]);
            Assert.Equal(src[16, 8], dst[17, 10]);
        }
    }
}
