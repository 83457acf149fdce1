using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P054ForCrossMirrorTests
    {
        [Fact]
        public void TheTopLeftOctantIsMirroredIntoAllEight()
        {
            // Renders "Mandala Creator" over an 8 by 8 gradient, so every pixel of the source
            // differs and a wrong copy shows up.
            Surface src = TestHost.Gradient(8, 8), dst = TestHost.Run("Mandala Creator", src);
            for (int y = 0; y < 8; y++)
                for (int x = 0; x < 8; x++)
                {
                    // Equality with the transposed pixel, with the column mirror 7 - x and with
                    // the row mirror 7 - y makes the result symmetric about the diagonal and both
                    // centre lines.
                    Assert.Equal(dst[x, y], dst[y, x]);
                    Assert.Equal(dst[x, y], dst[7 - x, y]);
                    Assert.Equal(dst[x, y], dst[x, 7 - y]);
                    // Pixels with x < 4 and y <= x form the source octant, which must come through
                    // unchanged.
                    if (y <= x && x < 4) Assert.Equal(src[x, y], dst[x, y]);
                }
        }

        [Fact]
        public void ANonSquareImageIsLeftAsItIs()
        {
            // With a width of 8 and a height of 6, every pixel must still equal the source.
            Surface src = TestHost.Gradient(8, 6), dst = TestHost.Run("Mandala Creator", src);
            for (int y = 0; y < 6; y++)
                for (int x = 0; x < 8; x++) Assert.Equal(src[x, y], dst[x, y]);
        }
    }
}
