/*
 * Tests run Regular Texture Noise on a 16 x 16 white image. They check that the noise is mirrored
 * about the centre, that the grid option draws lines in the primary colour on cell borders, that
 * linked weights match the same weights set by hand, and that zero weights give one flat colour.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P110RegularNoiseTests
    {
        private const string Name = "Regular Texture Noise";
        private static readonly Surface White = TestHost.Image(16, 16, (x, y) => ColorBgra.White);

        [Fact]
        public void CenteredNoiseIsMirroredAboutTheSelectionCentre()
        {
            Surface dst = TestHost.Run(Name, White);
            for (int y = 0; y < 16; y++)
                for (int x = 0; x < 16; x++)
                {
                    // Pixel x mirrors to 15 - x, so the centre lies between 7 and 8 on both axes.
                    Assert.Equal(dst[x, y], dst[15 - x, y]);
                    Assert.Equal(dst[x, y], dst[x, 15 - y]);
                }
            Assert.NotEqual(dst[8, 8], dst[0, 0]);
        }

        [Fact]
        public void GridDrawsPrimaryLinesBetweenZoomedCells()
        {
            // Zoom 4 from the centre 8: lines at 0, 4, 8, then 11 and 15 past the middle.
            Surface dst = TestHost.Run(Name, White, null, ColorBgra.Red, ColorBgra.White, "Amount5=4", "Amount10=true");
            foreach (int i in new[] { 0, 4, 8, 11, 15 })
            {
                Assert.Equal(ColorBgra.Red, dst[i, 5]);
                Assert.Equal(ColorBgra.Red, dst[5, i]);
            }
            Assert.NotEqual(ColorBgra.Red, dst[2, 2]);
            // (1, 1) and (3, 3) lie in the same cell, between the lines at 0 and 4, so they must
            // share a colour.
            Assert.Equal(dst[1, 1], dst[3, 3]);
        }

        [Fact]
        public void LinkedMatrixTakesHalfTheCornersForTheSidesAndAQuarterForTheCentre()
        {
            Surface linked = TestHost.Run(Name, White, "Amount1=20", "Amount2=-50");
            // Linked, the corner weight 20 gives sides of 10 and a centre of 5, and Amount2's -50
            // has no effect; set by hand, 20, 10 and 5 must give the same pixels.
            Surface set = TestHost.Run(Name, White, "Amount6=false", "Amount1=20", "Amount2=10", "Amount3=5");
            for (int y = 0; y < 16; y++)
                for (int x = 0; x < 16; x++) Assert.Equal(linked[x, y], set[x, y]);
        }

        [Fact]
        public void ZeroCornersLeaveNoNoiseRatherThanDividingByZero()
        {
            // Linked, all three weights are 0: every term drops out and only the angle's sine colour is left.
            Surface dst = TestHost.Run(Name, White, "Amount1=0");
            for (int y = 0; y < 16; y++)
                for (int x = 0; x < 16; x++) Assert.Equal(ColorBgra.FromBgr(127, 254, 128), dst[x, y]);
        }
    }
}
