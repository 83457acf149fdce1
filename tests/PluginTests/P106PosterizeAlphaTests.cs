/*
 * Runs the "Posterize Alpha" effect through TestHost on a three-pixel row and compares single
 * output pixels with the posterized or kept colours the tests expect. The three pixels differ only
 * in alpha. The property strings TransparencyMode, LinkValues and PosterizeRed change which pixels
 * and channels are posterized.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P106PosterizeAlphaTests
    {
        // 16 levels: 100 -> 102, 50 -> 51, 200 -> 204; threshold 240.
        private static readonly Surface Source = TestHost.Image(3, 1, (x, y) => ColorBgra.FromBgra(200, 50, 100, new byte[] { 100, 255, 0 }[x]));
        private static readonly ColorBgra Semi = ColorBgra.FromBgra(200, 50, 100, 100), Opaque = ColorBgra.FromBgra(200, 50, 100, 255);

        [Fact]
        public void TransparentModePosterizesOnlyPixelsBelowTheThresholdAndClearsAlphaZero()
        {
            Surface dst = TestHost.Run("Posterize Alpha", Source);
            // In the default mode, pixel 0 has alpha 100, which is under the threshold, so all
            // four channels are posterized, alpha included (100 -> 102).
            Assert.Equal(ColorBgra.FromBgra(204, 51, 102, 102), dst[0, 0]);
            Assert.Equal(Opaque, dst[1, 0]);
            // A pixel with alpha 0 is not just posterized; all of its channels come back zero.
            Assert.Equal(ColorBgra.FromBgra(0, 0, 0, 0), dst[2, 0]);
        }

        [Fact]
        public void OpaqueModeTakesTheOtherSideOfTheThresholdAndAllTakesBoth()
        {
            // With TransparencyMode=1 the semi-transparent pixel is left as it was, and the opaque
            // pixel has its colour posterized while alpha stays 255.
            Surface opaque = TestHost.Run("Posterize Alpha", Source, "TransparencyMode=1");
            Assert.Equal(Semi, opaque[0, 0]);
            Assert.Equal(ColorBgra.FromBgra(204, 51, 102, 255), opaque[1, 0]);
            Surface all = TestHost.Run("Posterize Alpha", Source, "TransparencyMode=2");
            Assert.Equal(ColorBgra.FromBgra(204, 51, 102, 102), all[0, 0]);
            Assert.Equal(ColorBgra.FromBgra(204, 51, 102, 255), all[1, 0]);
        }

        [Fact]
        public void LinkedValuesMoveAllChannelsTogether()
        {
            // Two levels: below 128 becomes 0. Linked, alpha 100 drops to 0 and the pixel is cleared.
            Assert.Equal(ColorBgra.FromBgra(204, 51, 0, 102), TestHost.Run("Posterize Alpha", Source, "PosterizeRed=2")[0, 0]);
            Assert.Equal(ColorBgra.FromBgra(0, 0, 0, 0), TestHost.Run("Posterize Alpha", Source, "LinkValues=true", "PosterizeRed=2")[0, 0]);
        }
    }
}
