/*
 * Runs HSV Eraser over a row of five colours, matching against red. Pixels within the hue
 * tolerance are erased, while green and low-saturation grey stay. Amount7 keeps a share of
 * matching pixels, with red unmixed out of them. With Amount1=2 and Amount9 set, matching pixels
 * are kept and the rest are turned into the secondary colour at a reduced alpha.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P065HsvEraserTests
    {
        // Red, orange (hue 0.084), green, dark red, grey.
        private static readonly ColorBgra[] Row =
        {
            ColorBgra.FromBgr(0, 0, 255), ColorBgra.FromBgr(0, 128, 255), ColorBgra.FromBgr(0, 255, 0),
            ColorBgra.FromBgr(0, 0, 200), ColorBgra.FromBgr(128, 128, 128),
        };

        private static Surface Src() => TestHost.Image(5, 1, (x, y) => Row[x]);

        [Fact]
        public void PixelsWithinTheHueToleranceOfTheMatchColourAreErased()
        {
            Surface dst = TestHost.Run("HSV Eraser", Src(), "Amount2=#FF0000");
            // Red, orange and dark red all fall within the hue tolerance of red and become
            // transparent.
            Assert.Equal(ColorBgra.Transparent, dst[0, 0]);
            Assert.Equal(ColorBgra.Transparent, dst[1, 0]);
            Assert.Equal(ColorBgra.Transparent, dst[3, 0]);
            Assert.Equal(Row[2], dst[2, 0]);
            Assert.Equal(Row[4], dst[4, 0]); // grey: below the minimum saturation, its hue does not match
        }

        [Fact]
        public void PreserveUnmixesTheMatchColourOutOfMatchingPixels()
        {
            Surface dst = TestHost.Run("HSV Eraser", Src(), "Amount2=#FF0000", "Amount7=0.5");
            // Pure red is all match colour, so nothing is left after unmixing.
            Assert.Equal(ColorBgra.TransparentBlack, dst[0, 0]);
            // Orange = yellow over red at alpha 128/255; kept at half that.
            Assert.Equal(ColorBgra.FromBgra(0, 255, 255, 64), dst[1, 0]);
            // Dark red (200, 0, 0) equals black at alpha 55 over red, since 255 - 200 = 55; half
            // of 55 rounds to 28.
            Assert.Equal(ColorBgra.FromBgra(0, 0, 0, 28), dst[3, 0]);
        }

        [Fact]
        public void InvertKeepsOnlyTheMatchingShareOfNonMatchingPixelsInTheSecondaryColour()
        {
            Surface dst = TestHost.Run("HSV Eraser", Src(), null, ColorBgra.Black, ColorBgra.Red, "Amount1=2", "Amount9=true", "Amount7=0.5");
            // Red and orange match and come back unchanged in this mode.
            Assert.Equal(Row[0], dst[0, 0]);
            Assert.Equal(Row[1], dst[1, 0]);
            // Green shares nothing with red, so it becomes the secondary red at alpha 0.
            Assert.Equal(ColorBgra.FromBgra(0, 0, 255, 0), dst[2, 0]);
            // Grey keeps alpha 64 in the secondary colour.
            Assert.Equal(ColorBgra.FromBgra(0, 0, 255, 64), dst[4, 0]);
        }
    }
}
