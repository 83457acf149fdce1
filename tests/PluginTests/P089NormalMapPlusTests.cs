/*
 * Runs NormalMapPlus on an 8 x 4 image that is black on the left and white on the right. Flat
 * areas get the colour B 255, G 127, R 127, while the columns beside the edge tilt only in red.
 * Other tests check zero channel weights and the effect's help wiring.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using Xunit;

namespace PluginTests
{
    public class P089NormalMapPlusTests
    {
        // Black left half, white right half.
        private static Surface Edge() => TestHost.Image(8, 4, (x, y) => x < 4 ? ColorBgra.Black : ColorBgra.White);

        [Fact]
        public void FlatAreasPointUpAndAVerticalEdgeTiltsXOnly()
        {
            Surface dst = TestHost.Run("NormalMapPlus", Edge());
            Assert.Equal(ColorBgra.FromBgra(255, 127, 127, 255), dst[0, 0]);
            Assert.Equal(ColorBgra.FromBgra(255, 127, 127, 255), dst[7, 3]);
            // Sobel x = -4 per channel, weighted 0.3 + 0.5 + 0.11: normal (-3.64, 0, 1) normalised.
            Assert.Equal(ColorBgra.FromBgra(161, 127, 4, 255), dst[3, 1]);
            // Pixels in columns 3 and 4 straddle the edge and get the same tilt, and rows play no
            // part because the edge is vertical.
            Assert.Equal(dst[3, 1], dst[4, 2]);
        }

        [Fact]
        public void ZeroWeightsGiveAFlatMap()
        {
            // Setting all three weights to 0 makes every gradient zero, so even the edge comes out
            // flat.
            Surface dst = TestHost.Run("NormalMapPlus", Edge(), "Amount1=0", "Amount2=0", "Amount3=0");
            Assert.Equal(ColorBgra.FromBgra(255, 127, 127, 255), dst[3, 1]);
        }

        [Fact]
        public void HelpGoesToTheEffectsOwnHandlerWithItsCompressedRtf()
        {
            PropertyBasedEffect effect = (PropertyBasedEffect)TestHost.Loader.CreateEffect("NormalMapPlus");
            PaintDotNet.PropertySystem.PropertyCollection props = effect.CreateWindowProperties();
            Assert.Equal(WindowHelpContentType.CustomViaCallback, props[ControlInfoPropertyNames.WindowHelpContentType].Value);
            // With a callback help type, WindowHelpContent holds the resource name that HelpRtf
            // decodes, not the help text itself.
            string rtf = TestHost.HelpRtf(effect, (string)props[ControlInfoPropertyNames.WindowHelpContent].Value);
            Assert.StartsWith(@"{\rtf1", rtf);
            Assert.EndsWith("}", rtf);
        }
    }
}
