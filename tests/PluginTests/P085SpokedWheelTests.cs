using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P085SpokedWheelTests
    {
        private static readonly ColorBgra Red = ColorBgra.FromBgr(0, 0, 255), White = ColorBgra.White;

        // 104 x 104: wheel 100 - 2 = 98 across, centred on (52, 52); hub a third of it.
        private static Surface Run(params string[] values) =>
            TestHost.Run("Spoked Wheel", TestHost.Image(104, 104, (x, y) => White), null, Red, White, values);

        [Fact]
        public void FirstSpokeRunsUpFromTheHubToTheRimInThePrimaryColour()
        {
            Surface dst = Run();
            for (int y = 3; y <= 35; y++) Assert.Equal(Red, dst[52, y]);
            Assert.Equal(Red, dst[52, 101]);   // rim, bottom
            Assert.Equal(Red, dst[3, 52]);     // rim, left
            Assert.Equal(White, dst[52, 52]);  // inside the hub the source stays
            Assert.Equal(White, dst[52, 80]);  // five spokes: none points down
            Assert.Equal(White, dst[1, 1]);
        }

        [Fact]
        public void RotationTurnsTheSpokesAboutTheCentre()
        {
            Surface dst = Run("Amount10=180");
            Assert.Equal(Red, dst[52, 80]);
            Assert.Equal(White, dst[52, 20]);
        }

        [Fact]
        public void DottedSpokesLeaveGaps()
        {
            Surface dst = Run("Amount7=Amount7Option3");
            int white = 0;
            for (int y = 6; y <= 33; y++) if (dst[52, y] == White) white++;
            Assert.InRange(white, 5, 23);
            Assert.Equal(Red, dst[52, 3]);   // the rim stays solid
        }
    }
}
