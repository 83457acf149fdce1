using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P012AnimalTests
    {
        [Fact]
        public void TextureDependsOnPositionOnlyAndKeepsAlpha()
        {
            // Values from the effect's ODE at the defaults (6x4 selection); G and B wrap past 255 (265 -> 9).
            Surface a = TestHost.Run("Animal", TestHost.Image(6, 4, (x, y) => ColorBgra.FromBgra(0, 0, 0, 100)));
            Surface b = TestHost.Run("Animal", TestHost.Gradient(6, 4));
            Assert.Equal(ColorBgra.FromBgra(173, 9, 129, 100), a[0, 0]);
            Assert.Equal(ColorBgra.FromBgra(196, 21, 129, 100), a[3, 0]);
            Assert.Equal(ColorBgra.FromBgra(173, 9, 129, 255), b[0, 0]);
        }

        [Fact]
        public void BlackAndWhiteUsesTheMeanChannelFactor()
        {
            // Factors 0, 1, 2 average to 1, the green factor, so the grey equals Normal mode's green.
            Surface src = TestHost.Gradient(6, 4);
            Surface normal = TestHost.Run("Animal", src);
            Surface bw = TestHost.Run("Animal", src, "Amount3=Amount3Option4");
            for (int x = 0; x < 6; x++)
                Assert.Equal(ColorBgra.FromBgra(normal[x, 1].G, normal[x, 1].G, normal[x, 1].G, 255), bw[x, 1]);
        }
    }
}
