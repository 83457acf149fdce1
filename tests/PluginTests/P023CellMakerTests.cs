/*
 * Runs CellMaker on a white 30x30 image, with red as primary and black as secondary colour, and
 * samples single pixels. The checks cover where grid lines fall, how a selection limits the cells
 * and how the corner setting changes pixels at line crossings.
 */
using System.Drawing;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P023CellMakerTests
    {
        private static readonly ColorBgra Red = ColorBgra.FromBgr(0, 0, 255);

        private static Surface Cells(Rectangle? selection, params string[] values) =>
            TestHost.Run("CellMaker", TestHost.Image(30, 30, (x, y) => ColorBgra.White), selection, Red, ColorBgra.Black, values);

        [Fact]
        public void DrawsOutlinesEveryInnerSizePlusOne()
        {
            // With inner sizes 4 and 6, vertical lines fall at multiples of 5 and horizontal ones
            // at multiples of 7.
            Surface dst = Cells(null, "Amount1=4", "Amount2=6");
            Assert.Equal(Red, dst[5, 3]);   // vertical line at x = 5
            Assert.Equal(Red, dst[3, 7]);   // horizontal line at y = 7
            Assert.Equal(ColorBgra.White, dst[2, 3]);
            Assert.Equal(ColorBgra.White, dst[6, 8]);
        }

        [Fact]
        public void OnlyWholeCellsInsideTheSelectionFromItsCorner()
        {
            Surface dst = Cells(new Rectangle(3, 3, 20, 20), "Amount1=4", "Amount2=4");
            Assert.Equal(Red, dst[3, 5]);
            // Cells start at the selection corner 3,3 with pitch 5, so lines fall at 3, 8, 13 and
            // 18, and the next cell would run past the selection's last column 22.
            Assert.Equal(Red, dst[18, 5]);
            Assert.Equal(ColorBgra.White, dst[23, 5]); // that cell would reach x = 23, outside
            Assert.Equal(ColorBgra.White, dst[0, 5]);
        }

        [Theory]
        [InlineData(1, false, true, false)]
        [InlineData(2, false, false, true)]
        public void CornerStyles(int corners, bool corner, bool nextToCorner, bool diagonal)
        {
            // Style 1 clears the crossing at 5,5 but keeps its neighbour 6,5. Style 2 clears both
            // and sets the diagonal pixel 6,6. The line pixel 7,5 stays red in both.
            Surface dst = Cells(null, "Amount1=4", "Amount2=4", "Amount3=" + corners);
            Assert.Equal(corner, dst[5, 5] == Red);
            Assert.Equal(nextToCorner, dst[6, 5] == Red);
            Assert.Equal(diagonal, dst[6, 6] == Red);
            Assert.Equal(Red, dst[7, 5]);
        }
    }
}
