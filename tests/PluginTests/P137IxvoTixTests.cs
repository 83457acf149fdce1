/*
 * Colorizes four greys at alpha 200, with black as the shadow, the secondary colour as the midtone
 * and the green highlight passed as an integer. Each output must blend toward the tone nearest its
 * luminance, and alpha must pass through unchanged.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P137IxvoTixTests
    {
        [Fact]
        public void LuminanceBlendsShadowMidAndHighlightKeepingAlpha()
        {
            // Greys 0, 18, 132, 252; shadow black, mid (200,100,0), highlight green (0x00FF00).
            byte[] greys = { 0, 18, 132, 252 };
            Surface src = TestHost.Image(4, 1, (x, y) => ColorBgra.FromBgra(greys[x], greys[x], greys[x], 200));
            Surface dst = TestHost.Run("TR's ColorizerHMS", src, null, ColorBgra.Black, ColorBgra.FromBgr(0, 100, 200), "Amount3=65280");
            Assert.Equal(ColorBgra.FromBgra(0, 0, 0, 200), dst[0, 0]);
            Assert.Equal(ColorBgra.FromBgra(0, 14, 28, 200), dst[1, 0]);   // 200*(1-0.859375), truncated
            Assert.Equal(ColorBgra.FromBgra(0, 104, 193, 200), dst[2, 0]); // str 0.03125 toward the highlight
            Assert.Equal(ColorBgra.FromBgra(0, 250, 6, 200), dst[3, 0]);
        }
    }
}
