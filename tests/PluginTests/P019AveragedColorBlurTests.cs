using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P019AveragedColorBlurTests
    {
        // Black left half, white right half: at radius 2 the circle holds 10 points.
        private static Surface Half() => TestHost.Image(16, 6, (x, y) => x >= 8 ? ColorBgra.White : ColorBgra.Black);

        [Fact]
        public void NormalModeAveragesTheCirclePoints()
        {
            Surface dst = TestHost.Run("Averaged Color Blur", Half(), "Radius=2");
            Assert.Equal(ColorBgra.FromBgr(128, 128, 128), dst[7, 3]); // 5 of 10 points white
            Assert.Equal(ColorBgra.FromBgr(153, 153, 153), dst[8, 3]); // 6 of 10
            Assert.Equal(ColorBgra.Black, dst[2, 3]);
            Assert.Equal(ColorBgra.White, dst[13, 3]);
        }

        [Theory]
        [InlineData("Multiply", 8, 153)]
        [InlineData("LinearBurn", 7, 0)]
        [InlineData("Subtract", 8, 102)]
        [InlineData("HardMix", 7, 0)]
        [InlineData("Divide", 8, 255)]
        public void BlendModesMixSourceWithBlur(string mode, int x, int expected)
        {
            Surface dst = TestHost.Run("Averaged Color Blur", Half(), "Radius=2", "Blend=" + mode);
            Assert.Equal(ColorBgra.FromBgr((byte)expected, (byte)expected, (byte)expected), dst[x, 3]);
        }

        [Fact]
        public void UnselectedChannelsKeepTheCentre()
        {
            Surface dst = TestHost.Run("Averaged Color Blur", Half(), "Radius=2", "Green=false", "Blue=false");
            Assert.Equal(ColorBgra.FromBgr(0, 0, 128), dst[7, 3]);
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
