using System.Drawing;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P008ARectangleTransformTests
    {
        [Fact]
        public void TheCentreRowIsMirroredAndHalvedByThePyramid()
        {
            // 20x20, concave pyramid, intensity 2: on the centre row p = 10 and r = 10 * sqrt 2, so the radius
            // 5 becomes 5 / 2 = 2.5, cut to 2, on the other side of the centre.
            // On a linear gradient the 3x3 box average of quality 2 is the centre pixel.
            Surface src = TestHost.Image(20, 20, (x, y) => ColorBgra.FromBgra(0, (byte)(10 * y), (byte)(10 * x), 255));
            Surface dst = TestHost.Run("Cubic Transformation", src);
            Assert.Equal(src[8, 10], dst[15, 10]);
            Assert.Equal(src[12, 10], dst[5, 10]);
        }

        [Fact]
        public void ARightHandSelectionZoomedOutSamplesInsideTheImage()
        {
            // Selection 10..20 of 20: centre (15, 10), bounds 30 x 20; zoom 5 maps (12, 10) to column 29, past the
            // image's right edge, so it samples at the edge: columns 18, 19, 19 and rows 9, 10, 11 averaged.
            Surface src = TestHost.Image(20, 20, (x, y) => ColorBgra.FromBgra(0, (byte)(10 * y), (byte)(10 * x), 255));
            Surface dst = TestHost.Run("Cubic Transformation", src, new Rectangle(10, 0, 10, 20), ColorBgra.Black, ColorBgra.White, "Amount5=5");
            Assert.Equal(ColorBgra.FromBgra(0, 100, 186, 255), dst[12, 10]);
        }
    }
}
