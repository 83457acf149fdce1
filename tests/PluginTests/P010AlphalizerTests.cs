/*
 * Checks how the Alphalizer effect turns a pixel's brightness into alpha under different colour
 * and measure options. The source has three pixels: white, black, and a half-transparent pixel
 * with red 200, green 100 and blue 50.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P010AlphalizerTests
    {
        private static readonly Surface Source = TestHost.Image(3, 1, (x, y) =>
            x == 0 ? ColorBgra.White : x == 1 ? ColorBgra.Black : ColorBgra.FromBgra(50, 100, 200, 128));

        [Fact]
        public void BrightnessBecomesTransparencyInPrimaryColor()
        {
            // The primary colour red becomes the output colour; white turns fully transparent and
            // black fully opaque.
            Surface dst = TestHost.Run("Alphalizer", Source, null, ColorBgra.Red, ColorBgra.White);
            Assert.Equal(ColorBgra.FromBgra(0, 0, 255, 0), dst[0, 0]);
            Assert.Equal(ColorBgra.FromBgra(0, 0, 255, 255), dst[1, 0]);
            // Desaturate: intensity 124, original alpha ignored.
            Assert.Equal(255 - 124, dst[2, 0].A);
        }

        [Fact]
        public void RetainedColorKeepsOriginalAlphaAndIsRescaled()
        {
            // Average 116 -> 139, times 128/255 -> 69, onto 40..200 -> 83.
            Surface dst = TestHost.Run("Alphalizer", Source, "Amount1=Amount1Option4", "Amount3=false", "Amount6=Amount6Option3", "Amount4=40", "Amount5=200");
            // With these options the pixel keeps its own colour and its alpha is rescaled: white
            // lands on the low end, 40, and black on the high end, 200.
            Assert.Equal(ColorBgra.FromBgra(50, 100, 200, 83), dst[2, 0]);
            Assert.Equal(40, dst[0, 0].A);
            Assert.Equal(200, dst[1, 0].A);
        }

        [Fact]
        public void ArbitraryColorWithHsvValueInverted()
        {
            // HSV value of (200,100,50) is 78 -> 198; inverted leaves it as it is.
            Surface dst = TestHost.Run("Alphalizer", Source, "Amount1=Amount1Option3", "Amount2=#00FF00", "Amount6=Amount6Option2", "Amount7=true");
            // Amount2 supplies green as the output colour; with these options white ends at alpha
            // 255.
            Assert.Equal(ColorBgra.FromBgra(0, 255, 0, 198), dst[2, 0]);
            Assert.Equal(255, dst[0, 0].A);
        }
    }
}
