/*
 * Checks the Averaged Color Blur effect on a 16x6 image that is black on the left and white on the
 * right. Normal mode averages points on a circle, the blend modes combine that blur with the
 * source, unticked channels keep the source value, and radius 0 returns the source.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P019AveragedColorBlurTests
    {
        // Black left half, white right half: at radius 2 the circle holds 12 points.
        private static Surface Half() => TestHost.Image(16, 6, (x, y) => x >= 8 ? ColorBgra.White : ColorBgra.Black);

        [Fact]
        public void NormalModeAveragesTheCirclePoints()
        {
            Surface dst = TestHost.Run("Averaged Color Blur", Half(), "Radius=2");
            // 5 / 12 of 255 is 106.25 and 7 / 12 is 148.75, which come out as 106 and 149.
            Assert.Equal(ColorBgra.FromBgr(106, 106, 106), dst[7, 3]); // 5 of 12 points white
            Assert.Equal(ColorBgra.FromBgr(149, 149, 149), dst[8, 3]); // 7 of 12
            Assert.Equal(ColorBgra.Black, dst[2, 3]);
            Assert.Equal(ColorBgra.White, dst[13, 3]);
        }

        [Theory]
        [InlineData("Multiply", 8, 149)]
        [InlineData("LinearBurn", 7, 0)]
        [InlineData("Subtract", 8, 106)]
        [InlineData("HardMix", 7, 0)]
        [InlineData("Divide", 8, 255)]
        public void BlendModesMixSourceWithBlur(string mode, int x, int expected)
        {
            // At x = 8 the source is white and the blur is 149; at x = 7 the source is black and
            // the blur is 106. Each case expects the mode's result for that pair, for example
            // Multiply gives 255 * 149 / 255 = 149 and Subtract gives 255 - 149 = 106.
            Surface dst = TestHost.Run("Averaged Color Blur", Half(), "Radius=2", "Blend=" + mode);
            Assert.Equal(ColorBgra.FromBgr((byte)expected, (byte)expected, (byte)expected), dst[x, 3]);
        }

        [Fact]
        public void UnselectedChannelsKeepTheCentre()
        {
            Surface dst = TestHost.Run("Averaged Color Blur", Half(), "Radius=2", "Green=false", "Blue=false");
            // Only red is blurred, so the black source keeps 0 in green and blue.
            Assert.Equal(ColorBgra.FromBgr(0, 0, 106), dst[7, 3]);
        }

        [Fact]
        public void RadiusZeroCopiesTheSource()
        {
            Surface src = TestHost.Gradient();
            Surface dst = TestHost.Run("Averaged Color Blur", src, "Radius=0", "Blend=Divide");
            Assert.Equal(src[3, 5], dst[3, 5]);
        }
    }
}
