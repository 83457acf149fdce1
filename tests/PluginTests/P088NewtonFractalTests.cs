/*
 * Renders Newton Fractal on a 40 x 40 black image, where the centre pixel is (20, 20). The tests
 * pin exact colours, check symmetry under the Amount14 setting, and read the help text from the
 * window properties.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using Xunit;

namespace PluginTests
{
    public class P088NewtonFractalTests
    {
        private static Surface Run(params string[] values) => TestHost.Run("Newton Fractal", TestHost.Image(40, 40, (x, y) => ColorBgra.Black), values);

        [Fact]
        public void TheCentreNeverConvergesAndTakesTheFullDepth()
        {
            // 0/0 in the first step: the count runs to 50; phase 0.5 * (45 degrees + 50).
            Assert.Equal(ColorBgra.FromBgr(160, 251, 95), Run()[20, 20]);
        }

        [Fact]
        public void DepthOneColoursByDistanceAlone()
        {
            Surface dst = Run("Amount10=1");
            Assert.Equal(ColorBgra.FromBgr(227, 208, 28), dst[20, 20]);
            // With a depth of 1 the colour depends on distance alone, so points 5 px from the
            // centre in all four directions must match.
            Assert.Equal(dst[25, 20], dst[20, 25]);
            Assert.Equal(dst[25, 20], dst[15, 20]);
            Assert.Equal(dst[25, 20], dst[20, 15]);
            // Amount13 changes the colouring, as the different expected centre colour shows.
            Assert.Equal(ColorBgra.FromBgr(178, 245, 77), Run("Amount10=1", "Amount13=true")[20, 20]);
        }

        [Fact]
        public void SymmetryMakesThePatternPointSymmetric()
        {
            Surface dst = Run("Amount14=true");
            // Point symmetry about (20, 20) maps x to 40 − x. Row and column 0 are skipped because
            // their partner, 40, lies outside the image.
            for (int y = 1; y < 40; y++)
                for (int x = 1; x < 40; x++) Assert.Equal(dst[40 - x, 40 - y], dst[x, y]);
        }

        [Fact]
        public void SymmetryHoldsInASelectionAwayFromTheOrigin()
        {
            Surface dst = TestHost.Run("Newton Fractal", TestHost.Image(60, 60, (x, y) => ColorBgra.Black),
                new System.Drawing.Rectangle(10, 10, 40, 40), ColorBgra.Black, ColorBgra.White, "Amount14=true");
            // The selection spans 10..49, so symmetry is about its centre (30, 30) and maps 10 + x
            // to 50 − x. The origin of the image plays no part.
            for (int y = 1; y < 40; y++)
                for (int x = 1; x < 40; x++) Assert.Equal(dst[50 - x, 50 - y], dst[10 + x, 10 + y]);
        }

        [Fact]
        public void HelpTextIsTheWindowHelpContent()
        {
            PropertyBasedEffect effect = (PropertyBasedEffect)TestHost.Loader.CreateEffect("Newton Fractal");
            string help = (string)effect.CreateWindowProperties()[ControlInfoPropertyNames.WindowHelpContent].Value;
            Assert.StartsWith("Newton Fractal Texture  V", help);
            Assert.Contains("iteration count", help);
        }
    }
}
