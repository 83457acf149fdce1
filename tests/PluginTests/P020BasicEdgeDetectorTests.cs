/*
 * Checks Basic Edge Detect on a 16x4 image that is black left of column 8 and a chosen colour from
 * column 8 on. The tests cover which side of the step gets marked, the background options, and a
 * case where the per-channel threshold alone decides.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P020BasicEdgeDetectorTests
    {
        private static Surface Half(ColorBgra right) => TestHost.Image(16, 4, (x, y) => x >= 8 ? right : ColorBgra.Black);

        [Fact]
        public void OppositeEdgeMarksWhereSourceIsBrighterThanItsNeighbour()
        {
            // With Amount2 set, only column 8, the bright side of the step, turns white.
            Surface dst = TestHost.Run("Basic Edge Detect", Half(ColorBgra.White), "Amount2=true");
            Assert.Equal(ColorBgra.Black, dst[7, 2]);
            Assert.Equal(ColorBgra.White, dst[8, 2]);
            Assert.Equal(ColorBgra.Black, dst[9, 2]);
        }

        [Fact]
        public void EdgeOnlyFiresTowardsADarkerNeighbour()
        {
            // Without Amount2, the step from black to white marks nothing on this row.
            Surface dst = TestHost.Run("Basic Edge Detect", Half(ColorBgra.White));
            for (int x = 0; x < 16; x++) Assert.Equal(ColorBgra.Black, dst[x, 2]);
        }

        [Fact]
        public void BackgroundChoices()
        {
            // Amount9Option2 leaves non-edges transparent. Amount9Option3 keeps the source there,
            // which is white at column 12.
            Surface none = TestHost.Run("Basic Edge Detect", Half(ColorBgra.White), "Amount2=true", "Amount9=Amount9Option2");
            Assert.Equal(ColorBgra.TransparentBlack, none[7, 2]);
            Assert.Equal(ColorBgra.Black, none[8, 2]); // the white edge turns black here
            Surface image = TestHost.Run("Basic Edge Detect", Half(ColorBgra.White), "Amount2=true", "Amount9=Amount9Option3");
            Assert.Equal(ColorBgra.Black, image[7, 2]);
            Assert.Equal(ColorBgra.White, image[12, 2]);
        }

        [Fact]
        public void ChannelThresholdAloneDecides()
        {
            // Intensity test off; at x = 8 the red step to the sample 0.707 px back is 255 - 75 = 180.
            Surface red = Half(ColorBgra.FromBgr(0, 0, 255));
            // The red step of 180 passes a threshold of 100 but fails a threshold of 200.
            Assert.Equal(ColorBgra.White, TestHost.Run("Basic Edge Detect", red, "Amount2=true", "Amount4=1", "Amount5=100")[8, 2]);
            Assert.Equal(ColorBgra.Black, TestHost.Run("Basic Edge Detect", red, "Amount2=true", "Amount4=1", "Amount5=200")[8, 2]);
        }
    }
}
