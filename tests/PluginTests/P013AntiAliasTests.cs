using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P013AntiAliasTests
    {
        // An opaque 4x4 square at (2,2) on a transparent 8x8 canvas.
        private static readonly Surface Square = TestHost.Image(8, 8, (x, y) =>
            x >= 2 && x < 6 && y >= 2 && y < 6 ? ColorBgra.FromBgra(40, 100, 200, 255) : ColorBgra.TransparentBlack);

        [Fact]
        public void EdgePixelsAverageOpaqueNeighboursAndGetSoftAlpha()
        {
            Surface dst = TestHost.Run("Anti-Alias by dorvotro", Square);
            // Corner: 3 opaque neighbours, divided by 3 + 1; alpha (4 - 2) / 4 * 255.
            Assert.Equal(ColorBgra.FromBgra(30, 75, 150, 127), dst[2, 2]);
            // Outside: 2 opaque neighbours -> counts 3, alpha 1/4 of 255.
            Assert.Equal(ColorBgra.FromBgra(26, 66, 133, 63), dst[1, 2]);
            Assert.Equal(Square[3, 3], dst[3, 3]);
        }

        [Fact]
        public void SoftOutlineDropsTheExtraCountAndStrengthScalesAlpha()
        {
            Assert.Equal(ColorBgra.FromBgra(40, 100, 200, 63), TestHost.Run("Anti-Alias by dorvotro", Square, "Amount3=1")[2, 2]);
            // Strength 0: alpha (4 - 2) / 200 * 255.
            Assert.Equal(2, TestHost.Run("Anti-Alias by dorvotro", Square, "Amount2=0")[2, 2].A);
        }

        [Fact]
        public void AWindowWiderThanTheImageSamplesInsideIt()
        {
            // Amount 50 gives a 49-pixel window on the 8x8 canvas; its samples stay inside the selection.
            Surface dst = TestHost.Run("Anti-Alias by dorvotro", Square, "Amount1=50");
            Assert.Equal(Square[3, 3], dst[3, 3]);
            Assert.Equal(Square[0, 0], dst[0, 0]);
        }
    }
}
