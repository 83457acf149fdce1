/*
 * Runs the "Paper Kaleidocycles" effect on a layer of one colour and checks where that colour is
 * copied in each mode. Draw uses a 400x300 image and puts pixel units, a 30 px model radius and a
 * paper border of 5 before the test's own values. The tests sample single pixels in the Design,
 * Output and Visualization modes, and a run with default values on a 60x40 image checks the yellow
 * warning.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P096PaperKaleidocyclesTests
    {
        /// <summary>
        /// A distinctive colour, so a pixel copied from the layer can be told apart from the grey,
        /// white, transparent and yellow that the effect draws itself.
        /// </summary>
        private static readonly ColorBgra Layer = ColorBgra.FromBgra(10, 40, 200, 255);

        // A 30 px hexagonal ring on a 400 x 300 layer of one colour.
        private static Surface Draw(params string[] values)
        {
            string[] all = new string[values.Length + 3];
            new[] { "UnitChoice=Pixel", "ModelRadiusU=30", "PaperBorder=5" }.CopyTo(all, 0);
            values.CopyTo(all, 3);
            return TestHost.Run("Paper Kaleidocycles", TestHost.Image(400, 300, (x, y) => Layer), all);
        }

        [Fact]
        public void DesignFillsTheTopViewsFromTheLayerOverTheGreyBackground()
        {
            Surface dst = Draw("ModeChoice=Design");
            Assert.Equal(Layer, dst[55, 100]);
            // Design mode draws two greys: 64 near the bottom-left corner and 128 at the top-left
            // corner, away from the filled views.
            Assert.Equal(ColorBgra.FromBgra(64, 64, 64, 255), dst[10, 290]);
            Assert.Equal(ColorBgra.FromBgra(128, 128, 128, 255), dst[5, 5]);
        }

        [Fact]
        public void OutputDrawsTheNetFromTheLayerOnTransparentPaper()
        {
            Surface dst = Draw("ModeChoice=Output");
            Assert.Equal(Layer, dst[60, 100]);
            Assert.Equal(ColorBgra.Transparent, dst[350, 140]);
        }

        [Fact]
        public void VisualizationTopViewIsAHexagonTurnedByRotateZ()
        {
            // View centre (75, 75): the flat side lies at x = 101 and the corner after 90 degrees at x = 105.
            Surface upright = Draw("ModeChoice=Visualization"), turned = Draw("ModeChoice=Visualization", "RotateZDeg=90");
            Assert.Equal(Layer, upright[99, 78]);
            Assert.Equal(ColorBgra.White, upright[103, 78]);
            Assert.Equal(Layer, turned[101, 78]);
            // The turned run also leaves (30, 10), outside the hexagon, white.
            Assert.Equal(ColorBgra.White, turned[30, 10]);
        }

        [Fact]
        public void ImageTooSmallForTheNetShowsTheWarningOnYellow()
        {
            // The run passes no values, so the effect's own defaults have to fit a 60x40 image,
            // and here they don't.
            Surface dst = TestHost.Run("Paper Kaleidocycles", TestHost.Image(60, 40, (x, y) => Layer));
            Assert.Equal(ColorBgra.Yellow, dst[59, 39]);
        }
    }
}
