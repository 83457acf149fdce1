/*
 * Runs Change Extreme Colors on four fixed pixels. Dark pixels are raised by Amount6 and light
 * ones changed by Amount8, with darkness judged on the channel mean, the channel maximum or
 * per-channel limits.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P026ChangeExtremeColorsTests
    {
        // Pixels as (R, G, B, A): (30,90,60), (200,220,250) at alpha 200, (127,127,127), (10,200,100).
        private static Surface Source() => TestHost.Image(4, 1, (x, y) => new[]
        {
            ColorBgra.FromBgr(60, 90, 30), ColorBgra.FromBgra(250, 220, 200, 200), ColorBgra.FromBgr(127, 127, 127), ColorBgra.FromBgr(100, 200, 10)
        }[x]);

        [Fact]
        public void SharedLimitJudgesTheMeanOfTheChannels()
        {
            Surface dst = TestHost.Run("Change Extreme Colors", Source(), "Amount6=50", "Amount8=-20");
            Assert.Equal(ColorBgra.FromBgr(110, 140, 80), dst[0, 0]);          // mean 60: dark
            Assert.Equal(ColorBgra.FromBgra(230, 200, 180, 200), dst[1, 0]);   // mean 223: light, alpha kept
            Assert.Equal(ColorBgra.FromBgr(157, 157, 157), dst[2, 0]);         // 127 is both: +50 - 20
        }

        [Fact]
        public void MaximumOfChannelsAndClamping()
        {
            // Red 10 minus 20 is held at 0, while green 200 falls to 180 and blue 100 to 80.
            Surface dst = TestHost.Run("Change Extreme Colors", Source(), "Amount6=50", "Amount8=-20", "Amount9=true");
            Assert.Equal(ColorBgra.FromBgr(80, 180, 0), dst[3, 0]); // max 200: light only
        }

        [Fact]
        public void PerChannelLimits()
        {
            // Each channel is judged on its own limit: in grey 127 blue only rises by 50, green
            // rises by 50 and falls by 20, and red stays 127.
            Surface dst = TestHost.Run("Change Extreme Colors", Source(), "Amount4=false", "Amount1=100", "Amount2=150", "Amount3=128", "Amount6=50", "Amount8=-20");
            Assert.Equal(ColorBgra.FromBgr(177, 157, 127), dst[2, 0]);
            Assert.Equal(ColorBgra.FromBgr(150, 180, 60), dst[3, 0]);
        }
    }
}
