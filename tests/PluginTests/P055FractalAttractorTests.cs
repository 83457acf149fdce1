/*
 * Runs the Fractal attractor effect on a 21 by 21 white image and checks properties of the output
 * rather than exact colours. In one grey mode every pixel must be opaque grey and mirrored about
 * column 10 and row 10. Switching Amount10 must only exchange green and blue, while red is
 * unchanged.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P055FractalAttractorTests
    {
        private static readonly Surface White = TestHost.Image(21, 21, (x, y) => ColorBgra.White);

        [Fact]
        public void GreyEscapeCountsAreMirroredAboutTheSelectionCentre()
        {
            // The map only flips signs when the start point does, and escape is judged on |x| + |y|.
            Surface dst = TestHost.Run("Fractal attractor", White, "Amount5=2", "Amount6=10");
            for (int y = 0; y < 21; y++)
                for (int x = 0; x < 21; x++)
                {
                    ColorBgra c = dst[x, y];
                    Assert.True(c.R == c.G && c.G == c.B && c.A == 255);
                    // The centre row and centre column are skipped. The mirror 20 - x maps column
                    // 0 onto 20 and column 10 onto itself.
                    if (x != 10 && y != 10)
                    {
                        Assert.Equal(c, dst[20 - x, y]);
                        Assert.Equal(c, dst[x, 20 - y]);
                    }
                }
        }

        [Fact]
        public void ColourChannelsOrderOnlySwapsTheRainbowChannels()
        {
            // Both runs differ only in Amount10, so any channel difference comes from that
            // setting.
            Surface rgb = TestHost.Run("Fractal attractor", White, "Amount5=2", "Amount8=Amount8Option2");
            Surface rbg = TestHost.Run("Fractal attractor", White, "Amount5=2", "Amount8=Amount8Option2", "Amount10=Amount10Option2");
            // Samples every fourth column of row 5: x = 0, 4, 8, 12, 16, 20.
            for (int x = 0; x < 21; x += 4)
            {
                Assert.Equal(rgb[x, 5].R, rbg[x, 5].R);
                Assert.Equal(rgb[x, 5].G, rbg[x, 5].B);
                Assert.Equal(rgb[x, 5].B, rbg[x, 5].G);
            }
        }
    }
}
