/*
 * Runs the effect named by Name through TestHost. It checks that a grey step gains contrast only
 * next to the edge, and that a flat colour keeps its value unless the tint option scales its
 * saturation.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P037DraganEffectTests
    {
        private const string Name = "Эффект Драгана";

        [Fact]
        public void EdgesGainContrastWhileFlatAreasStay()
        {
            // Grey 64 | 192 step: the blur/invert/overlay passes push each side of the edge apart.
            Surface dst = TestHost.Run(Name, TestHost.Image(16, 8, (x, y) => x < 8 ? ColorBgra.FromBgr(64, 64, 64) : ColorBgra.FromBgr(192, 192, 192)));
            Assert.Equal(ColorBgra.FromBgr(64, 64, 64), dst[0, 4]);
            Assert.Equal(ColorBgra.FromBgr(192, 192, 192), dst[15, 4]);
            // The two pixels beside the step each move 27 away from their side: 64 drops to 37 and
            // 192 rises to 219.
            Assert.Equal(ColorBgra.FromBgr(37, 37, 37), dst[7, 4]);
            Assert.Equal(ColorBgra.FromBgr(219, 219, 219), dst[8, 4]);
        }

        [Fact]
        public void TintScalesSaturationAroundTheLightness()
        {
            // A flat colour passes the blend passes unchanged; tint ±20 scales saturation by 1.4 / 0.6.
            Surface flat = TestHost.Image(6, 6, (x, y) => ColorBgra.FromBgr(50, 100, 200));
            Assert.Equal(ColorBgra.FromBgr(50, 100, 200), TestHost.Run(Name, flat)[3, 3]);
            // Lightness is (200+50)/2 = 125. At tint 20 each channel's distance from 125 grows by
            // 1.4: red 75 becomes 105, giving 230; green -25 becomes -35, giving 90; blue -75
            // becomes -105, giving 20.
            Assert.Equal(ColorBgra.FromBgr(20, 90, 230), TestHost.Run(Name, flat, "Amount2=20")[3, 3]);
            // At tint -20 the factor is 0.6: 75 becomes 45 (red 170), -25 becomes -15 (green 110),
            // -75 becomes -45 (blue 80).
            Assert.Equal(ColorBgra.FromBgr(80, 110, 170), TestHost.Run(Name, flat, "Amount2=-20")[3, 3]);
        }
    }
}
