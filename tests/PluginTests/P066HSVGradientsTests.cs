/*
 * Runs the Gradient effect over a 10 by 10 grey image. It checks the top and middle rows of the
 * default gradient, and the midpoint colour of a horizontal red-to-blue gradient for each
 * colour-space type. It also checks an alpha-only mode that keeps the source colour and grades its
 * alpha, and that the help resource decompresses to RTF.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P066HSVGradientsTests
    {
        private static Surface Grey() => TestHost.Image(10, 10, (x, y) => ColorBgra.FromBgr(100, 100, 100));

        [Fact]
        public void DefaultIsAVerticalRgbGradientFromThePrimaryToTheSecondaryColour()
        {
            Surface dst = TestHost.Run("Gradient", Grey());
            // Row 0 takes the primary colour, black here.
            Assert.Equal(ColorBgra.Black, dst[3, 0]);
            Assert.Equal(ColorBgra.FromBgr(127, 127, 127), dst[0, 5]); // 255 * 5/10, truncated
            // Columns 0 and 9 match, so the colour varies only down the rows.
            Assert.Equal(dst[0, 5], dst[9, 5]);
        }

        [Theory]
        [InlineData(0, 127, 0, 127)] // RGB: the channel average
        [InlineData(1, 255, 0, 255)] // HSV short: red (0) to blue (240) the short way, through magenta (300)
        [InlineData(2, 0, 255, 0)]   // HSV long: through green (120)
        public void HorizontalRedToBlueMidpointDependsOnTheColourSpace(int type, int r, int g, int b)
        {
            // Amount6=1 selects the horizontal direction, so the column decides the colour;
            // Amount7 picks the colour space.
            Surface dst = TestHost.Run("Gradient", Grey(), "Amount1=#FF0000", "Amount3=#0000FF", "Amount6=1", "Amount7=" + type);
            Assert.Equal(ColorBgra.Red, dst[0, 3]);
            // FromBgr takes blue first, so the (r, g, b) data is passed in reverse order.
            Assert.Equal(ColorBgra.FromBgr((byte)b, (byte)g, (byte)r), dst[5, 3]);
        }

        [Fact]
        public void AlphaOnlyKeepsTheSourceColourAndGradesItsAlpha()
        {
            Surface dst = TestHost.Run("Gradient", Grey(), "Amount5=true", "Amount2=0", "Amount6=1");
            Assert.Equal(ColorBgra.FromBgra(100, 100, 100, 0), dst[0, 0]);
            // At column 5, alpha is 255 * 5 / 10 truncated to 127, whatever the row, since the
            // gradient runs along x.
            Assert.Equal(ColorBgra.FromBgra(100, 100, 100, 127), dst[5, 9]);
        }

        [Fact]
        public void HelpResourceDecompressesToRtf()
        {
            Assert.StartsWith(@"{\rtf1", TestHost.HelpRtf(TestHost.Loader.CreateEffect("Gradient"), "HSVGradientsEffect.GradientHelp.rtz"));
        }
    }
}
