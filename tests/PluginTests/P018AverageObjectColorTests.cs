/*
 * Checks Average Object Color: each object's colour is replaced by its alpha-weighted average
 * while every pixel keeps its own alpha, a transparent pixel passes through unchanged, and the "0"
 * option switches to a root-mean-square average.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P018AverageObjectColorTests
    {
        // Column 0: red over faint blue (one object); column 1: transparent; columns 2-3: plain green.
        private static Surface Objects() => TestHost.Image(4, 2, (x, y) =>
            x == 0 ? (y == 0 ? ColorBgra.FromBgra(0, 0, 255, 255) : ColorBgra.FromBgra(255, 0, 0, 85)) :
            x == 1 ? ColorBgra.FromBgra(30, 20, 10, 0) : ColorBgra.FromBgra(0, 200, 0, 255));

        [Fact]
        public void EachObjectTakesItsAlphaWeightedAverageAndKeepsAlpha()
        {
            // Column 0 is one object with alpha weights 255 and 85; columns 2-3 are another,
            // already uniform, so they stay plain green.
            Surface dst = TestHost.Run("Average Object Color", Objects());
            // R = 255*255/340 = 191.25, B = 85*255/340 = 63.75.
            Assert.Equal(ColorBgra.FromBgra(64, 0, 191, 255), dst[0, 0]);
            Assert.Equal(ColorBgra.FromBgra(64, 0, 191, 85), dst[0, 1]);
            // The fully transparent pixel comes back unchanged, colour bytes included.
            Assert.Equal(ColorBgra.FromBgra(30, 20, 10, 0), dst[1, 1]);
            Assert.Equal(ColorBgra.FromBgra(0, 200, 0, 255), dst[3, 1]);
        }

        [Fact]
        public void GammaAdjustmentTakesTheRootOfTheMeanSquare()
        {
            // Red 0 and red 255 side by side, both opaque.
            Surface src = TestHost.Image(2, 1, (x, y) => ColorBgra.FromBgra(0, 0, (byte)(x * 255), 255));
            // sqrt(255^2 / 2) = 180.3, where the plain mean gives 128.
            Assert.Equal(180, TestHost.Run("Average Object Color", src, "0=true")[0, 0].R);
        }
    }
}
