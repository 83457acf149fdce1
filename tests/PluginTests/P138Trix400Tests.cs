/*
 * Runs a black-and-white film effect on four pixels. Each one must be turned grey, raised in
 * contrast and brightened, with results clamped at 0 and 255 and alpha, such as the 40 of the
 * third pixel, left as it was.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P138Trix400Tests
    {
        [Fact]
        public void GreyThenContrastThenBrightenClampedAlphaKept()
        {
            ColorBgra[] px = { ColorBgra.FromBgra(0, 0, 0, 255), ColorBgra.FromBgra(200, 150, 100, 255), ColorBgra.FromBgra(128, 128, 128, 40), ColorBgra.FromBgra(255, 255, 255, 255) };
            Surface dst = TestHost.Run("Tri-x 400", TestHost.Image(4, 1, (x, y) => px[x]));
            Assert.Equal(ColorBgra.FromBgra(0, 0, 0, 255), dst[0, 0]);         // -56 + 50 clamps to 0
            Assert.Equal(ColorBgra.FromBgra(219, 219, 219, 255), dst[1, 0]);   // grey 157
            Assert.Equal(ColorBgra.FromBgra(178, 178, 178, 40), dst[2, 0]);
            Assert.Equal(ColorBgra.FromBgra(255, 255, 255, 255), dst[3, 0]);   // clamps to 255
        }
    }
}
