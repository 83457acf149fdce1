using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P126TextureObjectRounderTests
    {
        // Row 0: an object at x = 1..5; row 1: an object from x = 4 to the right edge.
        private static Surface Objects() => TestHost.Image(8, 2, (x, y) =>
            (y == 0 ? x >= 1 && x <= 5 : x >= 4) ? ColorBgra.FromBgra(9, 9, 9, 255) : ColorBgra.TransparentBlack);

        [Fact]
        public void RowsGetSemicircularHeights()
        {
            Surface dst = TestHost.Run("Texture Object Rounder", Objects());
            // Radius 2 about x = 3: height 2 at the middle, 0x10101 per unit, 0 at the ends.
            Assert.Equal(ColorBgra.FromUInt32(0xff020202), dst[3, 0]);
            Assert.Equal(dst[2, 0], dst[4, 0]);
            Assert.Equal(ColorBgra.FromBgra(0, 0, 0, 255), dst[1, 0]);
            Assert.Equal(ColorBgra.TransparentBlack, dst[0, 0]);
            // A run reaching the right edge is rounded too, symmetric about x = 5.5.
            Assert.NotEqual(ColorBgra.FromBgra(0, 0, 0, 255), dst[5, 1]);
            Assert.Equal(dst[5, 1], dst[6, 1]);
        }

        [Fact]
        public void EightBitOutputIsGray()
        {
            // Height Map Scale 10 gives 20 * 0x10101 at the middle, 20 as a byte.
            Assert.Equal(ColorBgra.FromBgr(20, 20, 20), TestHost.Run("Texture Object Rounder", Objects(), "0=10", "1=false")[3, 0]);
        }

        [Fact]
        public void ShadingLightsFlatTopsWhiteAndLeavesTransparentClear()
        {
            Surface dst = TestHost.Run("Texture Object Rounder", TestHost.Image(3, 1, (x, y) => x == 0 ? ColorBgra.TransparentBlack : ColorBgra.White), "2=true");
            Assert.Equal(ColorBgra.White, dst[2, 0]);
            Assert.Equal(ColorBgra.Transparent, dst[0, 0]);
        }
    }
}
