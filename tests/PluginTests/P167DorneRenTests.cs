/*
 * Renders "Контуры (PrivaVex)" on a 40x4 image that is white for x below 20 and black from x 20,
 * with red primary and green secondary. The tests check which side of the edge takes each colour,
 * and that Amount2 = 0 turns every pixel secondary.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P167DorneRenTests
    {
        private static readonly ColorBgra Red = ColorBgra.FromBgra(0, 0, 255, 255), Green = ColorBgra.FromBgra(0, 255, 0, 255);

        private static Surface Contours(params string[] values)
        {
            // The only edge lies between columns 19 and 20.
            Surface src = TestHost.Image(40, 4, (x, y) => x < 20 ? ColorBgra.White : ColorBgra.Black);
            return TestHost.Run("Контуры (PrivaVex)", src, null, Red, Green, values);
        }

        [Fact]
        public void TheLightSideOfAnEdgeTakesThePrimaryColourAndTheRestTheSecondary()
        {
            Surface dst = Contours("Amount1=3");
            // With Amount1 3, columns 18 and 19 on the white side turn primary.
            Assert.Equal(Red, dst[18, 2]);
            Assert.Equal(Red, dst[19, 2]);
            Assert.Equal(Green, dst[5, 2]);   // flat: blur changes nothing, the inverted difference is white
            Assert.Equal(Green, dst[20, 2]);  // dark side: darken keeps the source, difference 0
        }

        [Fact]
        public void ThresholdZeroGivesTheSecondaryColourEverywhere()
        {
            Surface dst = Contours("Amount1=3", "Amount2=0");
            // dst[19, 2], red in the first test, turns green with Amount2 at 0.
            Assert.Equal(Green, dst[19, 2]);
        }
    }
}
