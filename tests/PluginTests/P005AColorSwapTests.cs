/*
 * Runs the Color Magic effect and checks hue results: Amount1=1 turns a translucent green and an
 * opaque blue pixel into pure red and keeps each pixel's alpha, and Amount4=120 turns red into
 * green.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P005AColorSwapTests
    {
        [Fact]
        public void SaturationModeGivesFullySaturatedColoursHue0AndKeepsAlpha()
        {
            // Saturation 100 gives hue 360, which the filter of 360 keeps and the final modulo turns into 0 (red).
            Surface src = TestHost.Image(2, 1, (x, y) => x == 0 ? ColorBgra.FromBgra(0, 255, 0, 100) : ColorBgra.FromBgra(255, 0, 0, 255));
            Surface dst = TestHost.Run("Color Magic", src, "Amount1=1");
            Assert.Equal(ColorBgra.FromBgra(0, 0, 255, 100), dst[0, 0]);
            Assert.Equal(ColorBgra.FromBgra(0, 0, 255, 255), dst[1, 0]);
        }

        [Fact]
        public void FinalHueOffsetTurnsTheWheel()
        {
            Surface src = TestHost.Image(1, 1, (x, y) => ColorBgra.FromBgr(0, 0, 255));
            // Red sits at hue 0, so a 120-degree turn lands on green, which is (0, 255, 0) in BGR
            // order.
            Assert.Equal(ColorBgra.FromBgr(0, 255, 0), TestHost.Run("Color Magic", src, "Amount4=120")[0, 0]);
        }
    }
}
