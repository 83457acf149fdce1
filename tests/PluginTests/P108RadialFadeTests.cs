/*
 * Runs "Radial Fade" on a 20x20 opaque red image and reads alpha at known distances from the
 * centre (10, 10). Amount5 inverts the fade. Amount2 and Amount3 pan the centre, so each test can
 * predict alpha from one distance.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P108RadialFadeTests
    {
        // 20x20: centre (10, 10), radius 10; the centre pixel itself half transparent.
        private static readonly Surface Source = TestHost.Image(20, 20, (x, y) => ColorBgra.FromBgra(0, 0, 255, (byte)(x == 10 && y == 10 ? 100 : 255)));

        [Fact]
        public void AlphaFallsWithTheFadeRatePowerOfDistanceAndIsZeroOutside()
        {
            // 255 - (5/10)^3 * 255 = 223.1; the fade never raises alpha; colour is kept outside.
            Surface dst = TestHost.Run("Radial Fade", Source);
            // At distance 0 the fade leaves 255, but the pixel keeps its own lower alpha of 100.
            Assert.Equal(100, dst[10, 10].A);
            foreach (var p in new[] { (15, 10), (5, 10), (10, 15), (10, 5) }) Assert.Equal(223, dst[p.Item1, p.Item2].A);
            // (19, 10) is 9 px from the centre: 255 - (9/10)^3 * 255 = 69.1 -> 69.
            Assert.Equal(69, dst[19, 10].A);
            // The corner (0, 0) is outside the radius, so alpha is 0 while blue, green and red
            // stay as they were.
            Assert.Equal(ColorBgra.FromBgra(0, 0, 255, 0), dst[0, 0]);
        }

        [Fact]
        public void InvertedFadesInFromTheCentreAndKeepsThePixelsOutside()
        {
            Surface dst = TestHost.Run("Radial Fade", Source, "Amount5=true");
            Assert.Equal(0, dst[10, 10].A);
            // When inverted, alpha grows with the same power: (5/10)^3 * 255 = 31.9 -> 31. At the
            // centre it is 0.
            Assert.Equal(31, dst[15, 10].A);
            Assert.Equal(255, dst[0, 0].A);
        }

        [Fact]
        public void PositiveXPanMovesTheCentreLeftAndPositiveYPanDown()
        {
            // A pan of 50 on both axes moves the centre 5 px, to (5, 15). That pixel stays opaque,
            // and (10, 15), 5 px away, gets 223 as at the default centre.
            Surface dst = TestHost.Run("Radial Fade", Source, "Amount2=50", "Amount3=50");
            Assert.Equal(255, dst[5, 15].A);
            Assert.Equal(223, dst[10, 15].A);
        }
    }
}
