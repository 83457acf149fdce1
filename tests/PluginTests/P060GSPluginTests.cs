/*
 * Runs Simple Green Screen on one row of five colours and checks the alpha each one gets. In green
 * mode, alpha fades in proportion to how far green exceeds the other channels, measured against
 * the tolerance. The Amount1/Amount2 variant cuts only the pixel where blue dominates.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P060GSPluginTests
    {
        private static readonly ColorBgra[] Row =
        {
            ColorBgra.FromBgr(50, 200, 50), ColorBgra.FromBgr(100, 120, 100), ColorBgra.FromBgr(50, 100, 200),
            ColorBgra.FromBgr(200, 50, 50), ColorBgra.FromBgr(100, 110, 100),
        };

        [Fact]
        public void GreenAboveTheOtherChannelsFadesAlphaLinearlyToTheTolerance()
        {
            // Each pixel takes the matching entry of Row, so column x holds Row[x].
            Surface dst = TestHost.Run("Simple Green Screen", TestHost.Image(5, 1, (x, y) => Row[x]));
            // Differences 150, 20, -, -, 10 against tolerance 40: 0, 255*(1-20/40), opaque, opaque, 255*(1-10/40).
            Assert.Equal(new byte[] { 0, 127, 255, 255, 191 }, new[] { dst[0, 0].A, dst[1, 0].A, dst[2, 0].A, dst[3, 0].A, dst[4, 0].A });
            // Only alpha changes; the colour channels stay those of the source pixel.
            Assert.Equal(Row[1].NewAlpha(127), dst[1, 0]);
        }

        [Fact]
        public void BlueScreenWithToleranceZeroCutsOnlyBlueDominantPixels()
        {
            Surface dst = TestHost.Run("Simple Green Screen", TestHost.Image(5, 1, (x, y) => Row[x]), "Amount1=Amount1Option2", "Amount2=0");
            // Only pixel 3 has blue (200) above red and green (50 each), so it alone becomes
            // transparent with tolerance 0.
            Assert.Equal(new byte[] { 255, 255, 255, 0, 255 }, new[] { dst[0, 0].A, dst[1, 0].A, dst[2, 0].A, dst[3, 0].A, dst[4, 0].A });
        }
    }
}
