using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P168MiviLixTests
    {
        // The key colour (200, 0, 0), one pixel at half the threshold from it (G 100), one far away.
        private static Surface Cut(string mode)
        {
            ColorBgra[] px = { ColorBgra.FromBgra(0, 0, 200, 255), ColorBgra.FromBgra(0, 100, 200, 255), ColorBgra.FromBgra(255, 0, 0, 255) };
            return TestHost.Run("Вырезать цвет (PrivaVex)", TestHost.Image(3, 1, (x, y) => px[x]), "Amount1=#C80000", "Amount3=" + mode);
        }

        [Fact]
        public void KeepColourMakesTheRestTransparent()
        {
            Surface dst = Cut("Amount3Option1");
            Assert.Equal(ColorBgra.FromBgra(0, 100, 200, 255), dst[1, 0]);
            Assert.Equal(ColorBgra.FromBgra(255, 0, 0, 0), dst[2, 0]);
        }

        [Fact]
        public void KeepColourTurnsTheRestGrey()
        {
            Assert.Equal(ColorBgra.FromBgra(85, 85, 85, 255), Cut("Amount3Option2")[2, 0]);
        }

        [Fact]
        public void RemoveColourUnblendsTheKeyByDistanceAsAlpha()
        {
            Surface dst = Cut("Amount3Option3");
            Assert.Equal(0, dst[0, 0].A);
            // Half way: alpha 127 and each channel (c - key * 0.5) / 0.5, so over the key it gives the source back.
            Assert.Equal(ColorBgra.FromBgra(0, 200, 200, 127), dst[1, 0]);
            Assert.Equal(ColorBgra.FromBgra(255, 0, 0, 255), dst[2, 0]);
        }
    }
}
