/*
 * Runs the stipple effect on small synthetic images and checks the output pixels. A lone dark
 * pixel below the lightness threshold must become a single antialiased dot in the primary colour
 * over a secondary-colour background. Multi-coloured dots on a transparent background must keep
 * the source colour and differ from it only in alpha.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P122StippleTests
    {
        private static readonly ColorBgra Red = ColorBgra.FromBgra(0, 0, 255, 255), Green = ColorBgra.FromBgra(0, 255, 0, 255);

        [Fact]
        public void TheOnlyPixelDarkerThanTheThresholdGetsOneRoundDot()
        {
            // One black pixel on white, threshold 0.5: one dot of size 2.5 (radius 1.25) at (20,20).
            Surface src = TestHost.Image(40, 40, (x, y) => x == 20 && y == 20 ? ColorBgra.Black : ColorBgra.White);
            Surface dst = TestHost.Run("Stipple", src, null, Red, Green, "LightnessThreshold=0.5");
            Assert.Equal(Red, dst[20, 20]);
            // The four neighbours one pixel away must all match this edge colour, so the dot is
            // round and centred on (20,20); (23,20) lies past the radius of 1.25 and stays pure
            // background.
            ColorBgra edge = dst[19, 20];
            Assert.True(edge.R > 0 && edge.G > 0 && edge.A == 255);   // antialiased: red partly over green
            Assert.Equal(edge, dst[21, 20]);
            Assert.Equal(edge, dst[20, 19]);
            Assert.Equal(edge, dst[20, 21]);
            Assert.Equal(Green, dst[23, 20]);
            Assert.Equal(Green, dst[0, 0]);
        }

        [Fact]
        public void ColouredDotsOnATransparentBackgroundKeepTheSourceColour()
        {
            ColorBgra navy = ColorBgra.FromBgra(128, 0, 0, 255);
            Surface dst = TestHost.Run("Stipple", TestHost.Image(30, 30, (x, y) => navy), "MultiColoured=true", "TransparentBG=true");
            int opaque = 0, clear = 0;
            for (int y = 0; y < 30; y++)
                for (int x = 0; x < 30; x++)
                {
                    ColorBgra c = dst[x, y];
                    if (c.A == 0) { clear++; continue; }
                    if (c.A == 255) opaque++;
                    Assert.Equal(navy.NewAlpha(c.A), c);
                }
            Assert.True(opaque > 0 && clear > 0);
        }
    }
}
