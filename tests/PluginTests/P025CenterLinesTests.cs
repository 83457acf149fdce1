/*
 * Runs Center Lines on a white 36x36 image with an 11x21 selection at 10,10. It checks that a
 * cross is drawn only inside the selection, by default in the primary colour, and that the
 * position and colour settings move and recolour it.
 */
using System.Drawing;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P025CenterLinesTests
    {
        private static readonly ColorBgra Red = ColorBgra.FromBgr(0, 0, 255);
        private static readonly Rectangle Selection = new Rectangle(10, 10, 11, 21);

        private static Surface Lines(params string[] values) =>
            TestHost.Run("Center Lines", TestHost.Image(36, 36, (x, y) => ColorBgra.White), Selection, Red, ColorBgra.Black, values);

        [Fact]
        public void CrossThroughTheSelectionCentreInThePrimaryColour()
        {
            Surface dst = Lines();
            Assert.Equal(Red, dst[15, 12]); // x = 10 + round(0.5 * 10)
            Assert.Equal(Red, dst[18, 20]); // y = 10 + round(0.5 * 20)
            Assert.Equal(ColorBgra.White, dst[16, 21]);
            Assert.Equal(ColorBgra.White, dst[9, 20]); // outside the selection
        }

        [Fact]
        public void PositionAtTheCornerAndOtherColours()
        {
            // Position 1,-1 puts the vertical line on the selection's right edge x = 20 and the
            // horizontal one on its top edge y = 10.
            Surface custom = Lines("Position=1,-1", "Color=Custom", "CustomColor=#00FF00");
            Assert.Equal(ColorBgra.FromBgr(0, 255, 0), custom[20, 25]);
            Assert.Equal(ColorBgra.FromBgr(0, 255, 0), custom[12, 10]);
            Assert.Equal(ColorBgra.White, custom[15, 20]);
            Assert.Equal(ColorBgra.Black, Lines("Color=Secondary")[15, 12]);
        }
    }
}
