/*
 * Runs Dimensions on a 40x20 light blue image, with red as primary and white as secondary colour,
 * and checks the measuring line, its end ticks and the label's halo.
 */
using System.Linq;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P035DimensionsTests
    {
        private static readonly ColorBgra Back = ColorBgra.FromBgr(255, 200, 200), Red = ColorBgra.FromBgr(0, 0, 255);

        private static Surface Run(params string[] values) =>
            TestHost.Run("Dimensions", TestHost.Image(40, 20, (x, y) => Back), null, Red, ColorBgra.White, values);

        [Fact]
        public void LineBetweenTheEndsWithTicksInTheLineColour()
        {
            // Ends at x = 0.05 * 40 = 2 and 0.95 * 40 = 38 on row 10, 3 px wide, end ticks 3 px wide.
            Surface dst = Run();
            Assert.Equal(Red, dst[20, 10]);
            Assert.Equal(Red, dst[20, 9]);
            Assert.Equal(Back, dst[20, 12]);
            Assert.Equal(Red, dst[1, 5]);
            Assert.Equal(Red, dst[39, 15]);
        }

        [Fact]
        public void NoTicksAndLabelGetsAWhiteHalo()
        {
            Surface dst = Run("Amount7=false", "Amount5=AB");
            Assert.Equal(Back, dst[1, 5]);
            // The halo is found as any white pixel in columns 10 to 29, since the light blue
            // background never holds white.
            Assert.Contains(Enumerable.Range(10, 20).SelectMany(x => Enumerable.Range(0, 20).Select(y => dst[x, y])), c => c == ColorBgra.White);
        }
    }
}
