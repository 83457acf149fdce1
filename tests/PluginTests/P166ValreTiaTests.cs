/*
 * Tests run the effect named in Name on small images and check single kernels against worked
 * numbers: a 3 x 3 smooth, an emboss, two sharpens and a box blur, each picked through an Amount1
 * option.
 */
using System.Drawing;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P166ValreTiaTests
    {
        private const string Name = "Основные размытия (Privavex)";

        private static Surface Dot() => TestHost.Image(8, 8, (x, y) => x == 4 && y == 4 ? ColorBgra.FromBgra(50, 100, 200, 255) : ColorBgra.FromBgra(0, 0, 0, 255));

        [Fact]
        public void SmoothSpreadsADotByItsWeightsOver25()
        {
            // The default smooth weights the centre 9, the sides 3 and the corners 1, 25 in all:
            // red 200 * 9 / 25 = 72, and a pixel two away gets nothing.
            Surface dst = TestHost.Run(Name, Dot());
            Assert.Equal(ColorBgra.FromBgra(18, 36, 72, 255), dst[4, 4]);   // 9/25
            Assert.Equal(ColorBgra.FromBgra(6, 12, 24, 255), dst[3, 4]);    // 3/25
            Assert.Equal(ColorBgra.FromBgra(2, 4, 8, 255), dst[3, 3]);      // 1/25
            Assert.Equal(ColorBgra.FromBgra(0, 0, 0, 255), dst[2, 4]);
        }

        [Fact]
        public void EmbossAdds128ToTheDifferenceAndKeepsAlpha()
        {
            Surface src = TestHost.Image(8, 8, (x, y) => x >= 4 ? ColorBgra.FromBgra(200, 200, 200, 90) : ColorBgra.FromBgra(100, 100, 100, 90));
            Surface dst = TestHost.Run(Name, src, "Amount1=Amount1Option15");
            Assert.Equal(ColorBgra.FromBgra(128, 128, 128, 90), dst[0, 4]);
            Assert.Equal(ColorBgra.FromBgra(28, 28, 28, 90), dst[3, 4]);    // 100 - 200 + 128
        }

        [Theory]
        [InlineData("Amount1Option5", 90, 160)]     // (35 * 100 - 5 * 100 - 5 * 150) / 25
        [InlineData("Amount1Option6", 80, 170)]     // (49 * 100 - 14 * 100 - 10 * 150) / 25
        public void EachSharpenRaisesTheContrastAtAnEdge(string sharpen, byte left, byte right)
        {
            Surface src = TestHost.Image(8, 8, (x, y) => x < 4 ? ColorBgra.FromBgra(100, 100, 100, 255) : ColorBgra.FromBgra(150, 150, 150, 255));
            Surface dst = TestHost.Run(Name, src, "Amount1=" + sharpen);
            Assert.Equal(ColorBgra.FromBgra(left, left, left, 255), dst[3, 4]);
            Assert.Equal(ColorBgra.FromBgra(right, right, right, 255), dst[4, 4]);
            // Each sharpen's weights sum to 25 (35 - 10 and 49 - 24), so a flat area far from the
            // edge keeps its value.
            Assert.Equal(src[0, 4], dst[0, 4]);
        }

        [Fact]
        public void BoxBlurAveragesAlphaAndReadsOnlyInsideTheSelectionBounds()
        {
            Surface src = TestHost.Image(8, 8, (x, y) => x < 4 ? ColorBgra.FromBgra(0, 0, 0, 0) : ColorBgra.FromBgra(250, 250, 250, 250));
            Surface dst = TestHost.Run(Name, src, "Amount1=Amount1Option2");
            // The window at x 4 covers columns 2..6, two transparent and three at 250, so colour
            // and alpha alike average 750 / 5 = 150.
            Assert.Equal(ColorBgra.FromBgra(150, 150, 150, 150), dst[4, 4]); // 2 of 5 columns transparent
            Surface sel = TestHost.Run(Name, src, new Rectangle(4, 0, 4, 8), ColorBgra.Black, ColorBgra.White, "Amount1=Amount1Option2");
            // Limited to columns 4..7, the window at x 4 reads only columns 4..6, all at 250, so
            // the pixel keeps its value.
            Assert.Equal(src[4, 4], sel[4, 4]);
        }
    }
}
