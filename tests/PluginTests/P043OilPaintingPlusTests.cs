/*
 * Tests "Oil Painting+" on banded images. Flat areas should take a pastel of their hue snapped to
 * ten degrees. A shadow should be multiplied onto the red side of a red/grey edge, deepening as
 * Amount1 grows.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P043OilPaintingPlusTests
    {
        /// <summary>
        /// Takes r, g, b and builds an opaque colour in FromBgra order.
        /// </summary>
        private static ColorBgra Rgb(byte r, byte g, byte b) => ColorBgra.FromBgra(b, g, r, 255);

        [Fact]
        public void FlatAreasTakeThePastelOfTheirHueSnappedToTenDegrees()
        {
            // Bands of red, grey 128 and hue 47 (snapped to 50); the middle of each band is flat, so no shadow.
            ColorBgra[] bands = { Rgb(255, 0, 0), Rgb(128, 128, 128), Rgb(255, 200, 0) };
            // The bands are 25 px wide and x/25 picks the band, so x 12, 37 and 62 are each a
            // band's middle.
            Surface dst = TestHost.Run("Oil Painting+", TestHost.Image(75, 4, (x, y) => bands[x / 25]));
            Assert.Equal(Rgb(255, 0, 0), dst[12, 2]);
            Assert.Equal(Rgb(246, 246, 246), dst[37, 2]);
            // Hue 60 * 200/255 ≈ 47 is snapped to 50, which gives green 212 with red 255.
            Assert.Equal(Rgb(255, 212, 0), dst[62, 2]);
        }

        [Fact]
        public void ShadowIsMultipliedOnTheDarkSideOfAnEdgeOncePerShadowAmount()
        {
            Surface src = TestHost.Image(24, 12, (x, y) => x < 12 ? Rgb(255, 0, 0) : Rgb(128, 128, 128));
            Surface one = TestHost.Run("Oil Painting+", src, "Amount1=1"), five = TestHost.Run("Oil Painting+", src, "Amount1=5");
            // Column 11 is the red pixel next to the edge; one shadow pass already lowers its red.
            Assert.True(one[11, 5].R < 255);
            Assert.True(five[11, 5].R < one[11, 5].R);
            // The grey side of the edge keeps the flat pastel 246 even at five passes.
            Assert.Equal(Rgb(246, 246, 246), five[12, 5]);
        }
    }
}
