using System.Drawing;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P006AKaleidoTests
    {
        [Fact]
        public void EveryWedgeFoldsOntoTheFirst()
        {
            // 20x20: centre (10, 10); six pieces make 30-degree wedges. The diagonals at 135 and 315 degrees
            // both fold to 15: radius sqrt 18 gives source (10 + (int)4.1, 10 + (int)1.1). The row's 0 and 180
            // both fold to 0. On a linear gradient the 3x3 box average of quality 2 is the centre pixel.
            Surface src = TestHost.Image(20, 20, (x, y) => ColorBgra.FromBgra(0, (byte)(10 * y), (byte)(10 * x), 255));
            Surface dst = TestHost.Run("Advanced Kaleidoscope", src);
            Assert.Equal(src[14, 11], dst[13, 13]);
            Assert.Equal(src[14, 11], dst[7, 7]);
            Assert.Equal(src[13, 10], dst[7, 10]);
        }

        [Fact]
        public void ARightHandSelectionSamplesInsideTheImage()
        {
            // Selection 10..20 of 20: centre (15, 10), working size capped at 20; the row's 0 and 180 fold to 0.
            Surface src = TestHost.Image(20, 20, (x, y) => ColorBgra.FromBgra(0, (byte)(10 * y), (byte)(10 * x), 255));
            Surface dst = TestHost.Run("Advanced Kaleidoscope", src, new Rectangle(10, 0, 10, 20), ColorBgra.Black, ColorBgra.White);
            Assert.Equal(src[18, 10], dst[12, 10]);
            Assert.Equal(src[18, 10], dst[18, 10]);
        }

        [Fact]
        public void TheSmallestReflectSizeFoldsIntoTheCorner()
        {
            // 19 * 0.01 truncates to 0; the reflect span stays 1, so every sample lies in the 3x3 corner box.
            Surface src = TestHost.Image(20, 20, (x, y) => ColorBgra.FromBgra(0, (byte)(10 * y), (byte)(10 * x), 255));
            Surface dst = TestHost.Run("Advanced Kaleidoscope", src, "Amount6=0.01", "Amount7=0.01");
            for (int y = 0; y < 20; y++)
                for (int x = 0; x < 20; x++)
                    Assert.True(dst[x, y].R <= 20 && dst[x, y].G <= 20);
        }
    }
}
