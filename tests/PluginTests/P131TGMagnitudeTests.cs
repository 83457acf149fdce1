/*
 * Checks an edge-outline effect on small test images, each run through the host with single pixels
 * compared. Flat input keeps only the white background at the requested opacity. A 20-step grey
 * ramp darkens with edge strength times intensity, clamping to black at the default gain. Fully
 * transparent input pixels keep alpha 0.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P131TGMagnitudeTests
    {
        // Grey ramp 20x: an edge strength of 240 / 1530 inside.
        private static Surface Ramp() => TestHost.Image(8, 4, (x, y) => { byte v = (byte)(20 * x); return ColorBgra.FromBgra(v, v, v, 255); });

        [Fact]
        public void FlatAreasAreWhiteAtTheBackgroundOpacity()
        {
            Surface src = TestHost.Image(4, 4, (x, y) => ColorBgra.FromBgra(100, 150, 200, 255));
            // A single flat colour has no edge, so only the background is left: white, with its
            // alpha taken straight from BackOpacity.
            Assert.Equal(ColorBgra.FromBgra(255, 255, 255, 40), TestHost.Run("TGMagnitude", src, "BackOpacity=40")[1, 1]);
        }

        [Fact]
        public void OutlineDarkensWithEdgeStrengthTimesIntensity()
        {
            // Gain 10: 1.57 clamps grey and colour to black.
            Assert.Equal(ColorBgra.FromBgra(0, 0, 0, 255), TestHost.Run("TGMagnitude", Ramp())[3, 1]);
            // Gain 1: grey 255 - 40 at the edge alpha 40 under the colour 255 - 0.157 * 195 at 50% (Normal).
            Surface dst = TestHost.Run("TGMagnitude", Ramp(), "Intensity=0.05", "BackOpacity=0");
            // With BackOpacity at 0, the alpha of 40 here comes from the edge alone.
            Assert.Equal(ColorBgra.FromBgra(224, 224, 224, 40), dst[3, 1]);
            Assert.Equal(ColorBgra.FromBgra(203, 203, 203, 255), TestHost.Run("TGMagnitude", Ramp(), "Intensity=0.05", "Blendtype=Multiply")[3, 1]);
        }

        [Fact]
        public void TransparentPixelsStayTransparent()
        {
            // The left half is an opaque flat grey and the right half is transparent black, so the
            // only change in the image lies between x = 1 and x = 2.
            Surface src = TestHost.Image(4, 4, (x, y) => x < 2 ? ColorBgra.FromBgra(50, 50, 50, 255) : ColorBgra.TransparentBlack);
            Surface dst = TestHost.Run("TGMagnitude", src);
            Assert.Equal(0, dst[3, 1].A);
            // Pixel (1,1) borders the transparent side, yet it comes out as opaque white like a
            // flat area.
            Assert.Equal(ColorBgra.FromBgra(255, 255, 255, 255), dst[1, 1]);
        }
    }
}
