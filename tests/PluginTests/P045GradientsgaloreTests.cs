/*
 * Tests "Gradients galore" on a shared 20x20 green image. It checks a default linear gradient
 * between two colours, and a small-circle gradient that uses the image, with an opacity, as colour
 * 1.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P045GradientsgaloreTests
    {
        private static readonly Surface Green = TestHost.Image(20, 20, (x, y) => ColorBgra.FromBgr(0, 200, 0));

        [Fact]
        public void LinearGradientRunsFromColour1AtTheTopToColour2AtTheBottom()
        {
            // w = (y0 - y + 10) / 20: 1 on row 0, 0.5 on row 10, 0.05 on row 19; channels truncate.
            Surface dst = TestHost.Run("Gradients galore", Green, "PrimaryC=#FF0000", "SecondaryC=#0000FF");
            for (int x = 0; x < 20; x += 7)
            {
                // Row 0 has w = 1: pure colour 1, red.
                Assert.Equal(ColorBgra.FromBgra(0, 0, 255, 255), dst[x, 0]);
                Assert.Equal(ColorBgra.FromBgra(127, 0, 127, 255), dst[x, 10]);
                // Row 19: blue 255 * 0.95 = 242.25 truncates to 242, and red 255 * 0.05 = 12.75
                // truncates to 12.
                Assert.Equal(ColorBgra.FromBgra(242, 0, 12, 255), dst[x, 19]);
            }
        }

        [Fact]
        public void SmallCircleMixesTheImageAsColour1WithItsOpacity()
        {
            // w = dist / 10: colour2 at the centre, half-and-half at 5 px, the image (opacity 128) beyond 10 px.
            Surface dst = TestHost.Run("Gradients galore", Green, "SecondaryC=#0000FF", "GradShape=SmallC", "ColChoice=Col1FromSrc", "PrimaryA=128");
            Assert.Equal(ColorBgra.FromBgra(255, 0, 0, 255), dst[10, 10]);
            // 5 px from the centre, w = 0.5: blue 127, green 100 from the image, and alpha (255 +
            // 128) / 2 = 191.5, which truncates to 191.
            Assert.Equal(ColorBgra.FromBgra(127, 100, 0, 191), dst[15, 10]);
            // (0,0) is about 14.1 px from the centre, past 10, so it shows the image at opacity
            // 128.
            Assert.Equal(ColorBgra.FromBgra(0, 200, 0, 128), dst[0, 0]);
        }
    }
}
