/*
 * Runs "Ruler" on a 300x120 gray image and checks single pixels of the default bottom ruler and of
 * a top ruler drawn in the primary and secondary colours. The tick positions and lengths follow
 * from the numbers in the first test's comment.
 */
using System.Linq;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P113RulerTests
    {
        private static readonly ColorBgra Gray = ColorBgra.FromBgra(128, 128, 128, 255);
        private static Surface Src() => TestHost.Image(300, 120, (x, y) => Gray);

        [Fact]
        public void DefaultRulerLiesAlongTheBottomWithEighthTicks()
        {
            // 12 inches over 300 px: a marker every 25 px, 8 sub-units hanging from the top edge
            // of a 50 px ruler (70..119), half mark 13/20 long, quarter marks 1/2, the rest 7/20.
            Surface dst = TestHost.Run("Ruler", Src());
            // (150, 40) lies above the ruler band, so it stays gray.
            Assert.Equal(Gray, dst[150, 40]);
            Assert.Equal(ColorBgra.Black, dst[150, 119]);
            // x = 37 is near the half mark at 37.5, which reaches 13/20 * 50 = 32.5 px below row
            // 70, so row 100 is inked.
            Assert.Equal(ColorBgra.Black, dst[37, 100]);
            // x = 31 is near the quarter mark at 31.25, which is 25 px long (rows 70..95): row 92
            // is black and row 97 is white.
            Assert.Equal(ColorBgra.Black, dst[31, 92]);
            Assert.Equal(ColorBgra.White, dst[31, 97]);
            // x = 28 is near the eighth mark at 28.125, which is 17.5 px long: row 85 is black and
            // row 92 is white.
            Assert.Equal(ColorBgra.Black, dst[28, 85]);
            Assert.Equal(ColorBgra.White, dst[28, 92]);
        }

        [Fact]
        public void TopRulerInColourUsesPrimaryAndSecondary()
        {
            ColorBgra red = ColorBgra.FromBgra(0, 0, 255, 255), blue = ColorBgra.FromBgra(255, 0, 0, 255);
            Surface dst = TestHost.Run("Ruler", Src(), null, red, blue,
                "Amount9=Amount9Option2", "Amount10=false", "Amount11=false", "Amount8=25");
            // Collects every pixel in rows 0..23 across the full width, where the top ruler is
            // expected.
            var ruler = Enumerable.Range(0, 300).SelectMany(x => Enumerable.Range(0, 24).Select(y => dst[x, y])).ToList();
            Assert.Contains(red, ruler);
            Assert.Contains(blue, ruler);
            Assert.DoesNotContain(Gray, ruler);
            // Row 60 lies outside the top ruler, so the image is untouched there.
            Assert.All(Enumerable.Range(0, 300), x => Assert.Equal(Gray, dst[x, 60]));
        }
    }
}
