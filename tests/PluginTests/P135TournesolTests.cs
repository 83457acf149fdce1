/*
 * Draws spiral seed patterns on a white 40x40 image, with red as the primary colour and blue as
 * the secondary. Squares without antialiasing are used so that edges fall on exact pixels. The
 * tests locate a single seed's square, its offset and its alpha blend, then a two-seed spiral
 * drawn in alternating colours or in a palette counted down from the first entry.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P135TournesolTests
    {
        private static readonly ColorBgra Red = ColorBgra.FromBgr(0, 0, 255), Blue = ColorBgra.FromBgr(255, 0, 0);
        private static Surface Run(params string[] values) =>
            TestHost.Run("Tournesol", TestHost.Image(40, 40, (x, y) => ColorBgra.White), null, Red, Blue, values);

        [Fact]
        public void OneSeedIsASquareOfItsSizeOnTheOffsetCentre()
        {
            Surface dst = Run("Quantity=1", "SeedRadius=10", "Squares=true", "AntiAlias=false");
            // Seed radius 10 gives a square over 15..24 on each axis around the centre at 20; the
            // pixel one past either edge stays white.
            Assert.Equal(Red, dst[15, 15]);
            Assert.Equal(Red, dst[24, 24]);
            Assert.Equal(ColorBgra.White, dst[14, 15]);
            Assert.Equal(ColorBgra.White, dst[25, 24]);
            // A quarter width right, at alpha 128 over white.
            dst = Run("Quantity=1", "SeedRadius=10", "Squares=true", "AntiAlias=false", "Offset=0.25,0", "Alpha=128");
            // An offset of 0.25 of the 40-pixel width moves the square 10 to the right, to 25..34.
            // Red at alpha 128 over white leaves 127 in blue and in green.
            Assert.Equal(ColorBgra.FromBgr(127, 127, 255), dst[25, 20]);
            Assert.Equal(ColorBgra.White, dst[24, 20]);
        }

        [Fact]
        public void SeedsSpiralOutInAlternatingOrPaletteColours()
        {
            // Seed 1 lies at radius 10 and angle 2 pi phi, up and left, 9 px wide.
            Surface dst = Run("Quantity=2", "Radius=20", "SeedRadius=4", "Squares=true", "AntiAlias=false", "SecColor=true");
            Assert.Equal(Red, dst[18, 18]);
            Assert.Equal(Blue, dst[8, 8]);
            Assert.Equal(Blue, dst[16, 16]);
            Assert.Equal(ColorBgra.White, dst[17, 17]);
            // Three palette entries from the first, counting down: 2, then 1.
            dst = Run("Quantity=2", "Radius=20", "SeedRadius=4", "Squares=true", "AntiAlias=false", "NumberOfColors=3");
            Assert.Equal(ColorBgra.FromBgr(34, 34, 34), dst[20, 20]);
            Assert.Equal(ColorBgra.FromBgr(17, 17, 17), dst[12, 12]);
        }
    }
}
