using System.Drawing;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P024CellMakerRevTests
    {
        private static readonly ColorBgra Red = ColorBgra.FromBgr(0, 0, 255);

        // A white 36x36 image with the selection 2,2 30x30; cells of pitch 5 (inner 4) unless set otherwise.
        private static Surface Cells(params string[] values) =>
            TestHost.Run("CellMaker Rev", TestHost.Image(36, 36, (x, y) => ColorBgra.White), new Rectangle(2, 2, 30, 30), Red, ColorBgra.Black, values);

        [Fact]
        public void WholeCellsFromTheSelectionCorner()
        {
            Surface dst = Cells("Amount1=4", "Amount2=4");
            Assert.Equal(Red, dst[2, 4]);
            Assert.Equal(Red, dst[27, 4]);
            Assert.Equal(Red, dst[4, 7]);
            Assert.Equal(ColorBgra.White, dst[29, 2]); // the cell 27..32 is not whole
            Assert.Equal(ColorBgra.White, dst[4, 4]);
        }

        [Fact]
        public void ShiftMovesTheGridAndPartCellsAreDrawnWhenAllowed()
        {
            Surface dst = Cells("Amount1=6", "Amount2=6", "Amount5=false", "Amount7=3");
            Assert.Equal(Red, dst[5, 4]);   // lines at 7k - 2
            Assert.Equal(ColorBgra.White, dst[2, 4]);
            Assert.Equal(Red, dst[30, 2]);  // part cell at the right edge
            Assert.Equal(ColorBgra.White, dst[33, 2]); // outside the selection
        }

        [Fact]
        public void SoftCornersAndCentreTicks()
        {
            Surface dst = Cells("Amount1=6", "Amount2=6", "Amount3=1", "Amount4=true");
            Assert.Equal(ColorBgra.White, dst[9, 9]); // corner where two lines meet
            Assert.Equal(Red, dst[10, 9]);
            Assert.Equal(Red, dst[10, 13]);         // tick: x = left + 1, y = top + 4
            Assert.Equal(ColorBgra.White, dst[10, 11]);
        }
    }
}
