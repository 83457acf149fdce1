/*
 * Checks a cloud effect on a 24x24 gradient. With Alpha Transparency off, every pixel becomes an
 * opaque grey that is not black. Drawn over the source, the clouds may only lighten each channel,
 * and the same settings must give the same output.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P140LansaLiaTests
    {
        private const string Name = "Cloud Control";

        [Fact]
        public void WhiteCloudsOverBlackAreGrey()
        {
            // Alpha Transparency off: the selection is filled black first, then the puffs fade
            // from white to transparent white.
            Surface dst = TestHost.Run(Name, TestHost.Gradient(24, 24), "Amount3=1000", "Amount4=0", "Amount6=false", "Amount7=16777215");
            for (int i = 0; i < 576; i++)
            {
                ColorBgra c = dst[i % 24, i / 24];
                Assert.True(c.R == c.G && c.G == c.B && c.R > 0 && c.A == 255);
            }
        }

        [Fact]
        public void CloudsOverTheSourceOnlyLightenAndRepeatForTheSameSeed()
        {
            Surface src = TestHost.Gradient(24, 24);
            string[] values = { "Amount3=1000", "Amount4=0", "Amount7=16777215" };
            // Two separate runs with the same values, and so the same seed, must match pixel for
            // pixel.
            Surface a = TestHost.Run(Name, src, values), b = TestHost.Run(Name, src, values);
            for (int i = 0; i < 576; i++)
            {
                ColorBgra s = src[i % 24, i / 24], c = a[i % 24, i / 24];
                Assert.True(c.R >= s.R && c.G >= s.G && c.B >= s.B);
                Assert.Equal(c, b[i % 24, i / 24]);
            }
        }
    }
}
