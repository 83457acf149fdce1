/*
 * Tests the Lines effect. With defaults it overwrites every tenth row with the primary colour,
 * keeping its alpha of 200 rather than blending. With Amount1 4 and Amount2 1 it draws every
 * fourth column, counted from the image edge and clipped to the selection.
 */
using System.Drawing;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P076LinesTests
    {
        private static readonly ColorBgra Orange = ColorBgra.FromBgra(0, 128, 255, 200);

        [Fact]
        public void DefaultsPaintEveryTenthRowInThePrimaryColourAlphaIncluded()
        {
            Surface src = TestHost.Gradient(20, 20);
            Surface dst = TestHost.Run("Lines", src, null, Orange, ColorBgra.White);
            Assert.Equal(Orange, dst[5, 0]);
            Assert.Equal(Orange, dst[19, 10]);
            Assert.Equal(src[5, 5], dst[5, 5]);
            Assert.Equal(src[5, 11], dst[5, 11]);
        }

        [Fact]
        public void VerticalLinesCountColumnsFromTheImageEdgeAndStayInTheSelection()
        {
            Surface src = TestHost.Gradient(20, 20);
            Surface dst = TestHost.Run("Lines", src, new Rectangle(2, 2, 10, 10), ColorBgra.Black, ColorBgra.White, "Amount1=4", "Amount2=1");
            // The selection covers x and y 2..11, so columns 4 and 8 are drawn down to row 11.
            // Column 5, column 0 and row 15 stay as in the source.
            Assert.Equal(ColorBgra.Black, dst[4, 5]);
            Assert.Equal(ColorBgra.Black, dst[8, 11]);
            Assert.Equal(src[5, 5], dst[5, 5]);
            Assert.Equal(src[0, 5], dst[0, 5]);   // column 0 lies outside the selection
            Assert.Equal(src[4, 15], dst[4, 15]);
        }
    }
}
