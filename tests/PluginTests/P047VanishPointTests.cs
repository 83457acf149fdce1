/*
 * Tests "Vanishing Point" on a 40x40 white image, with blue strokes drawn in the primary colour.
 * Points are given in coordinates from -1 to 1 across the selection, measured from its corner. It
 * checks the default wedges, an even stroke with the second line left out, and placement within a
 * selection.
 */
using System.Drawing;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P047VanishPointTests
    {
        private static readonly ColorBgra White = ColorBgra.White, Blue = ColorBgra.FromBgr(255, 0, 0);

        /// <summary>
        /// No selection, so points span the whole 40x40 image.
        /// </summary>
        private static Surface Run(params string[] values) =>
            TestHost.Run("Vanishing Point", TestHost.Image(40, 40, (x, y) => White), null, Blue, White, values);

        [Fact]
        public void DefaultWedgesRunFromBothBottomCornersToTheTopCentre()
        {
            Surface dst = Run();
            Assert.Equal(Blue, dst[3, 36]);
            Assert.Equal(Blue, dst[36, 36]);
            Assert.Equal(White, dst[20, 30]);
            Assert.Equal(White, dst[0, 0]);
        }

        [Fact]
        public void EvenStrokeIsLineWidthWideAndEnd2CanBeLeftOut()
        {
            // From (20, 0) to (20, 40), 5 px wide; no second line.
            Surface dst = Run("Linesthin=false", "End1=0,1", "End2bool=false");
            // A 5 px stroke centred on x = 20 covers columns 18-22. Columns 19-21 are checked as
            // blue, and 16 and 23 as white.
            for (int x = 19; x <= 21; x++) Assert.Equal(Blue, dst[x, 20]);
            Assert.Equal(White, dst[16, 20]);
            Assert.Equal(White, dst[23, 20]);
            // With End2bool off, nothing is drawn near the bottom right.
            Assert.Equal(White, dst[30, 39]);
        }

        [Fact]
        public void PointsAreMeasuredFromTheSelectionsCorner()
        {
            // Right half selected: the stroke from (0, -1) to (0, 1) runs down its middle, x = 30.
            Surface dst = TestHost.Run("Vanishing Point", TestHost.Image(40, 40, (x, y) => White), new Rectangle(20, 0, 20, 40), Blue, White, "Linesthin=false", "End1=0,1", "End2bool=false");
            // The selection spans x = 20 to 39, and x = 0 maps to its middle: 20 + (0 + 1) / 2 *
            // 20 = 30.
            Assert.Equal(Blue, dst[30, 20]);
        }
    }
}
