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

        [Fact]
        public void RemoveColourMeetsThePictureAtTheRangeEdge()
        {
            // White to red keyed on white: G = B = 127 is just inside the range (61 * 128² <= 25 * 40000), 126 just outside.
            Surface src = TestHost.Image(2, 1, (x, y) => ColorBgra.FromBgra((byte)(127 - x), (byte)(127 - x), 255, 255));
            Surface dst = TestHost.Run("Вырезать цвет (PrivaVex)", src, "Amount1=#FFFFFF", "Amount3=Amount3Option3");
            Assert.Equal(ColorBgra.FromBgra(126, 126, 255, 254), dst[0, 0]); // (127 - 255 * (1 - a)) / a, a = 0.99942
            Assert.Equal(src[1, 0], dst[1, 0]);
        }
    }
}
