using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P006AKaleidoTests
    {
        [Fact]
        public void EveryWedgeFoldsOntoTheFirst()
        {
            // 20x20: centre (10, 10); six pieces make 30-degree wedges. The diagonals at 135 and 315 degrees
            // both fold to 15: radius sqrt 18 gives source (10 + (int)4.1, 10 + (int)1.1). The row's 0 and 180
            // both fold to 0. On a linear gradient the 3x3 box average of quality 2 is the centre pixel.
            Surface src = TestHost.Image(20, 20, (x, y) => ColorBgra.FromBgra(0, (byte)(10 * y), (byte)(10 * x), 255));
            Surface dst = TestHost.Run("Advanced Kaleidoscope", src);
            Assert.Equal(src[14, 11], dst[13, 13]);
            Assert.Equal(src[14, 11], dst[7, 7]);
            Assert.Equal(src[13, 10], dst[7, 10]);
        }
    }
}
