using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P148FenlaFenTests
    {
        private static readonly ColorBgra Red = ColorBgra.FromBgra(0, 0, 255, 255);
        private static Surface Grey() => TestHost.Image(16, 16, (x, y) => ColorBgra.FromBgra(128, 128, 128, 255));

        [Fact]
        public void SingleToneBoxesGrowWithDarknessAndOddRowsShiftHalfACell()
        {
            // Cell 8, grey 128: the box is 3 px (dia 3.98 cut down), drawn from the cell centre minus dia.
            Surface dst = TestHost.Run("Half Tone", Grey(), "Amount1=8", "Amount3=Amount3Option2", "Amount4=16711680");
            Assert.Equal(Red, dst[0, 0]);
            Assert.Equal(Red, dst[2, 2]);
            Assert.Equal(ColorBgra.White, dst[3, 3]);
            // Row 1 moves half a cell left: its second box starts at x 4.
            Assert.Equal(Red, dst[4, 8]);
            Assert.Equal(Red, dst[6, 10]);
            Assert.Equal(ColorBgra.White, dst[7, 10]);
        }

        [Fact]
        public void DotsAreRoundWhereBoxesAreSquare()
        {
            // Black: a full-cell dot centred on the cell's corner; (3,3) lies outside its circle.
            Surface black = TestHost.Image(16, 16, (x, y) => ColorBgra.Black);
            Surface dots = TestHost.Run("Half Tone", black, "Amount1=8", "Amount4=16711680");
            Assert.Equal(Red, dots[0, 0]);
            Assert.Equal(ColorBgra.White, dots[3, 3]);
            Assert.Equal(Red, TestHost.Run("Half Tone", black, "Amount1=8", "Amount3=Amount3Option2", "Amount4=16711680")[3, 3]);
        }

        [Fact]
        public void ColorDitherRotatesProcessInksOverTheBackgroundColour()
        {
            Surface dst = TestHost.Run("Half Tone", Grey(), "Amount1=8", "Amount2=true", "Amount3=Amount3Option2", "Amount5=true", "Amount6=65280");
            Assert.Equal(ColorBgra.FromBgra(255, 255, 0, 255), dst[0, 0]);   // cyan, first cell
            Assert.Equal(ColorBgra.FromBgra(255, 0, 255, 255), dst[10, 2]);  // magenta, next cell
            Assert.Equal(ColorBgra.FromBgra(0, 255, 0, 255), dst[3, 3]);     // background between inks
        }
    }
}
