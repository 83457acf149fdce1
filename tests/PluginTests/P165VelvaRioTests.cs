using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P165VelvaRioTests
    {
        [Theory]
        [InlineData(0, 100, 228, 164, 196)] // lighten
        [InlineData(1, 100, 28, 0, 0)]      // darken, clamped at 0
        [InlineData(2, 2, 255, 128, 192)]   // brightness times 2, clamped at 255
        [InlineData(3, 0, 127, 191, 159)]   // invert
        [InlineData(4, 0, 96, 96, 96)]      // grey: (128 + 64 + 96) / 3
        [InlineData(5, 100, 100, 0, 0)]     // coarsen: down to a multiple of 100
        [InlineData(5, 0, 128, 64, 96)]     // coarsen by 0 is skipped
        [InlineData(6, 100, 128, 0, 0)]     // threshold: below 100 to 0
        public void EachModeWorksOnTheColourAndKeepsAlpha(int mode, int strength, int r, int g, int b)
        {
            Surface src = TestHost.Image(2, 2, (x, y) => ColorBgra.FromBgra(96, 64, 128, 200));
            Surface dst = TestHost.Run("Основные цветовые эффекты", src, "Amount1=" + mode, "Amount2=" + strength);
            Assert.Equal(ColorBgra.FromBgra((byte)b, (byte)g, (byte)r, 200), dst[1, 1]);
        }
    }
}
