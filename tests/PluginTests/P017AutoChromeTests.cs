/*
 * Runs the Auto chrome effect on a plain white 40x30 image and checks the grains it scatters. The
 * three fixed colours all appear, one seed reproduces its layout while another changes it, a
 * colour with a zero share never shows, and grid lines take the primary colour.
 */
using System.Linq;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P017AutoChromeTests
    {
        /// <summary>
        /// Opaque colours built from 24-bit integers; the outputs are searched for these exact
        /// values.
        /// </summary>
        private static readonly ColorBgra Orange = ColorBgra.FromOpaqueInt32(0xff6633), Green = ColorBgra.FromOpaqueInt32(0x66dd55), Purple = ColorBgra.FromOpaqueInt32(0x8800aa);

        /// <summary>
        /// Flattens a surface row by row into one array, so whole outputs can be compared with
        /// Assert.Equal.
        /// </summary>
        private static ColorBgra[] Pixels(Surface s) =>
            Enumerable.Range(0, s.Width * s.Height).Select(i => s[i % s.Width, i / s.Width]).ToArray();

        [Fact]
        public void GrainsTakeTheThreeColoursAndTheSeedRepeatsTheLayout()
        {
            Surface white = TestHost.Image(40, 30, (x, y) => ColorBgra.White);
            ColorBgra[] a = Pixels(TestHost.Run("Auto chrome", white, "Reseed=7"));
            Assert.Equal(a, Pixels(TestHost.Run("Auto chrome", white, "Reseed=7")));
            Assert.Contains(Orange, a);
            Assert.Contains(Green, a);
            Assert.Contains(Purple, a);
            Assert.NotEqual(a, Pixels(TestHost.Run("Auto chrome", white, "Reseed=8")));
        }

        [Fact]
        public void OnlyColourWithAShareIsUsed()
        {
            Surface white = TestHost.Image(40, 30, (x, y) => ColorBgra.White);
            // Only OrangeAmount is non-zero, so every pixel must be either orange or the untouched
            // white.
            ColorBgra[] p = Pixels(TestHost.Run("Auto chrome", white, "Square=true", "Distance=0", "OrangeAmount=100", "GreenAmount=0", "PurpleAmount=0"));
            Assert.Contains(Orange, p);
            Assert.All(p, c => Assert.True(c == Orange || c == ColorBgra.White));
        }

        [Fact]
        public void GridLinesTakeThePrimaryColour()
        {
            // One 2x2 grain on a crossing hides at most 4 of the 228 line pixels of a 10-pixel grid.
            Surface white = TestHost.Image(40, 30, (x, y) => ColorBgra.White);
            Surface dst = TestHost.Run("Auto chrome", white, null, ColorBgra.Blue, ColorBgra.White,
                "GDistance=true", "Distance=10", "Quantity=1", "RadiusMin=1", "RadiusMax=1", "Square=true");
            int onLines = 0;
            for (int y = 0; y < 30; y++)
                for (int x = 0; x < 40; x++)
                    if (dst[x, y] == ColorBgra.Blue)
                    {
                        Assert.True(x % 10 == 0 || y % 10 == 0);
                        onLines++;
                    }
            // The grid has rows 0, 10 and 20 (3 x 40 = 120 pixels) and columns 0, 10, 20 and 30 (4
            // x 30 = 120 pixels), which share 12 crossings, giving 228 pixels. One grain can hide
            // up to 4 of them.
            Assert.InRange(onLines, 224, 228);
        }
    }
}
