/*
 * Runs "Sierpinski triangle" on a 32x32 white image. Pattern pixels take the primary colour (black
 * here) and the rest take the secondary (white). Amount2 moves the origin, Amount3 reflects the
 * pattern and Amount4 colours it.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P116SierpinskiTests
    {
        private const string Name = "Sierpinski triangle";
        private static Surface White() => TestHost.Image(32, 32, (x, y) => ColorBgra.White);

        [Fact]
        public void PixelsOfThePatternTakeThePrimaryColourTheRestTheSecondary()
        {
            // Origin at the top left, zoom 10 (one unit a pixel): the bit test ((x - y/2) & 2(y/2)) == 0.
            Surface dst = TestHost.Run(Name, White(), "Amount2=-1,-1");
            for (int y = 0; y < 32; y++)
                for (int x = 0; x < 32; x++)
                    Assert.Equal(((x - y / 2) & (2 * (y / 2))) == 0 ? ColorBgra.Black : ColorBgra.White, dst[x, y]);
        }

        [Fact]
        public void ReflectMirrorsThePatternAboutTheOrigin()
        {
            Surface dst = TestHost.Run(Name, White(), "Amount3=true");
            for (int k = 1; k < 16; k++)
                for (int x = 0; x < 32; x++)
                    Assert.Equal(dst[x, 16 + k], dst[x, 16 - k]);
        }

        [Fact]
        public void UseColorPaintsThePatternFromOneSineWithRedAndBlueOpposite()
        {
            Surface dst = TestHost.Run(Name, White(), "Amount2=-1,-1", "Amount4=true");
            Assert.Equal(ColorBgra.White, dst[3, 2]);   // (3 - 1) & 2 != 0: outside
            for (int x = 0; x < 32; x++)
            {
                ColorBgra c = dst[x, 0];   // row 0 lies wholly in the pattern
                // In colour mode, red plus blue stays at 255 or 256 for pattern pixels, and none
                // of them is black.
                Assert.InRange(c.R + c.B, 255, 256);
                Assert.NotEqual(ColorBgra.Black, c);
            }
        }
    }
}
