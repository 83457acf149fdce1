using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P031ColorModuloTests
    {
        [Fact]
        public void WideSpectrumStretchesEachRangeOverTheScale()
        {
            // Range 0..100 stretched by 2.56: red follows x, green y, blue x+y.
            Surface dst = TestHost.Run("Color Modulo", TestHost.Gradient(16, 16));
            Assert.Equal(ColorBgra.FromBgra(20, 7, 12, 255), dst[5, 3]);
        }

        [Fact]
        public void StepsBandTheDistanceAndDarkenSetsAlpha()
        {
            Surface dst = TestHost.Run("Color Modulo", TestHost.Gradient(16, 16), "Wspectre=false", "Steps=4", "Alpha=AlphaOptionsDark1");
            Assert.Equal(ColorBgra.FromBgra(4, 0, 4, (768 - 8) / 3), dst[5, 3]);
            // Lighten uses the plain average (20 + 7 + 12) / 3 = 13; mode 2 drops anything under 128.
            Assert.Equal(13, TestHost.Run("Color Modulo", TestHost.Gradient(16, 16), "Alpha=AlphaOptionsLight1")[5, 3].A);
            Assert.Equal(0, TestHost.Run("Color Modulo", TestHost.Gradient(16, 16), "Alpha=AlphaOptionsLight2")[5, 3].A);
        }

        [Fact]
        public void LinkCopiesTheRedRangeAndCentredMirrors()
        {
            Surface dst = TestHost.Run("Color Modulo", TestHost.Gradient(16, 16), "Wspectre=false", "MaxRed=10", "CLink=true", "Centered=true");
            // Centre 7.5: x 13 is 5.5 away (floor 5), y 2 is 5.5 away, so r = 5, g = 5, b = 10 % 10 = 0.
            Assert.Equal(ColorBgra.FromBgra(0, 5, 5, 255), dst[13, 2]);
            Assert.Equal(dst[13, 2], dst[2, 13]);
            Assert.Equal(dst[13, 2], dst[2, 2]);
        }

        [Fact]
        public void DarkenKeepsABlackPixelOpaque()
        {
            // At the origin all three channels are 0: (768 - 0) / 3 = 256 is held at 255 instead of wrapping to 0.
            Assert.Equal(255, TestHost.Run("Color Modulo", TestHost.Gradient(16, 16), "Alpha=AlphaOptionsDark1")[0, 0].A);
        }
    }
}
