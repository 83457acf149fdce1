/*
 * Runs Gradual Stripes with black as primary and white as secondary, and checks stripe greys by
 * position. The cases are five equal stripes stepping by 255 / 4 = 63, a variant with Amount5,
 * Amount6 and Amount2 set where stripes start from white and shift by half the width, and stripes
 * counted from the left edge of a selection.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P058GradualStripesTests
    {
        private static Surface Run(params string[] values) =>
            TestHost.Run("Gradual Stripes", TestHost.Gradient(50, 4), null, ColorBgra.Black, ColorBgra.White, values);

        /// <summary>
        /// Builds an opaque grey with all three channels equal to v. The cast to byte wraps values
        /// above 255.
        /// </summary>
        private static ColorBgra Grey(int v) => ColorBgra.FromBgr((byte)v, (byte)v, (byte)v);

        [Fact]
        public void FiveStripesStepFromPrimaryToSecondaryInTruncatedSteps()
        {
            // 50 px / 5 stripes = 10 px each; step 255 / 4 = 63, so the last stripe is 252.
            Surface dst = Run();
            // Index x / 10 picks the stripe; for example, x = 37 falls in stripe 3, grey 189.
            int[] levels = { 0, 63, 126, 189, 252 };
            for (int x = 0; x < 50; x++)
                for (int y = 0; y < 4; y++) Assert.Equal(Grey(levels[x / 10]), dst[x, y]);
        }

        [Fact]
        public void InvertedCentredAndRepeatedStripesShiftByHalfTheWidth()
        {
            // Stripes 5 px wide, stripe index (x + 25) / 5 % 5, from white down in steps of 63.
            Surface dst = Run("Amount5=true", "Amount6=true", "Amount2=2");
            Assert.Equal(Grey(255), dst[0, 0]);
            // At x = 5 the index is (5 + 25) / 5 % 5 = 6 % 5 = 1, so the grey is 255 - 63 = 192.
            Assert.Equal(Grey(192), dst[5, 0]);
            Assert.Equal(Grey(129), dst[10, 0]);
            // At x = 49 the index is (49 + 25) / 5 % 5 = 14 % 5 = 4, so the grey is 255 - 4 * 63 =
            // 3.
            Assert.Equal(Grey(3), dst[49, 3]);
        }

        [Fact]
        public void StripesCountFromTheSelectionsLeftEdge()
        {
            // Selection 100 px wide from x = 40: stripes of 20 px, the first (0) starting at x = 40.
            Surface dst = TestHost.Run("Gradual Stripes", TestHost.Gradient(140, 4), new System.Drawing.Rectangle(40, 0, 100, 4), ColorBgra.Black, ColorBgra.White);
            Assert.Equal(Grey(0), dst[40, 0]);
            Assert.Equal(Grey(63), dst[60, 0]);
            // The last selected column, 139, is in stripe (139 - 40) / 20 = 4, grey 252.
            Assert.Equal(Grey(252), dst[139, 3]);
            Surface centred = TestHost.Run("Gradual Stripes", TestHost.Gradient(140, 4), new System.Drawing.Rectangle(40, 0, 100, 4), ColorBgra.Black, ColorBgra.White, "Amount6=true");
            // With Amount6 set, the pixel at the selection's left edge reads as stripe 2, grey
            // 126.
            Assert.Equal(Grey(126), centred[40, 0]);
        }
    }
}
