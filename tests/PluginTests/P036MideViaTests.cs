/*
 * Checks the "QUARIZA Kaleidoscope" effect through TestHost on a 20x20 source whose channels come
 * from pixel coordinates. Inside the ellipse, pixels are mirrored into wedges; outside it they are
 * kept. A border ring and a coloured background are set through option strings.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P036MideViaTests
    {
        /// <summary>
        /// Blue is x*y, cast to byte so it wraps past 255; green is y*12 and red is x*12. For
        /// example, (5,10) gives blue 50, green 120, red 60.
        /// </summary>
        private static Surface Source() => TestHost.Image(20, 20, (x, y) => ColorBgra.FromBgr((byte)(x * y), (byte)(y * 12), (byte)(x * 12)));

        [Fact]
        public void ReflectedWedgesMirrorInsideTheEllipseOnly()
        {
            Surface src = Source(), dst = TestHost.Run("QUARIZA Kaleidoscope", src);
            Assert.Equal(src[10, 10], dst[10, 10]); // the centre samples the source centre
            Assert.Equal(src[0, 0], dst[0, 0]);     // outside the ellipse: unchanged
            // These two pixels sit 5 px left and right of the centre on the same row, so mirroring
            // makes them equal.
            Assert.Equal(dst[5, 10], dst[15, 10]);
            // The two points are swapped across the diagonal through the centre.
            Assert.Equal(dst[12, 7], dst[7, 12]);
            // The source at (5,10) is (50,120,60), so this exact value shows that the wedge
            // resamples rather than copying the source.
            Assert.Equal(ColorBgra.FromBgr(169, 156, 156), dst[5, 10]);
        }

        [Fact]
        public void BorderRingAndColouredBackground()
        {
            Surface border = TestHost.Run("QUARIZA Kaleidoscope", Source(), "Amount6=Amount6Option2", "Amount9=3", "Amount11=#FF0000");
            // With these options, row 1 above the centre falls on the ring, which takes the
            // Amount11 colour.
            Assert.Equal(ColorBgra.Red, border[10, 1]);
            Assert.Equal(ColorBgra.FromBgr(160, 120, 192), border[10, 4]);
            // A coloured background turns the border off and fills outside the ellipse instead.
            Surface bg = TestHost.Run("QUARIZA Kaleidoscope", Source(), "Amount9=3", "Amount10=true", "Amount11=#FF0000");
            Assert.Equal(ColorBgra.Red, bg[0, 0]);
            Assert.NotEqual(ColorBgra.Red, bg[10, 1]);
        }
    }
}
