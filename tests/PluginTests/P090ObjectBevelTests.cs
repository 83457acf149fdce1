/*
 * Applies Object Bevel to opaque shapes on a clear canvas, with black as the primary colour and
 * white as the secondary. The tests check lighting from above, parallel light, selections, thin
 * lines, output of bevel colour only, and the alpha threshold. Run draws a 10 x 10 grey square
 * whose alpha is chosen by the caller.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P090ObjectBevelTests
    {
        /// <summary>
        /// Cleared pixels are expected as transparent white, not as the transparent black of the
        /// input.
        /// </summary>
        private static readonly ColorBgra Clear = ColorBgra.FromBgra(255, 255, 255, 0);

        // A grey 10 x 10 square at (10, 10) on a clear 30 x 30 canvas; light white, dark black.
        private static Surface Run(byte alpha, params string[] values) =>
            TestHost.Run("Object Bevel", TestHost.Image(30, 30, (x, y) => x >= 10 && x < 20 && y >= 10 && y < 20 ? ColorBgra.FromBgra(128, 128, 128, alpha) : ColorBgra.TransparentBlack),
                null, ColorBgra.Black, ColorBgra.White, values);

        [Fact]
        public void LightAboveBrightensTheTopAndDarkensTheBottomOverHalfTheDepthEach()
        {
            Surface dst = Run(255);
            Assert.Equal(ColorBgra.White, dst[15, 10]);
            Assert.Equal(ColorBgra.Black, dst[15, 19]);
            // 9 px through the square: each side 4.5 px; 4 px from the top edge leaves 1/9 of white.
            Assert.Equal(ColorBgra.FromBgr(142, 142, 142), dst[15, 14]);
            // Row 15 lies 4 px from the bottom row 19, so 1/9 of black remains: 128 − 128/9 ≈ 113.
            Assert.Equal(ColorBgra.FromBgr(113, 113, 113), dst[15, 15]);
            Assert.Equal(Clear, dst[0, 0]);
        }

        [Fact]
        public void ParallelLightShadesEveryColumnAlike()
        {
            Surface dst = Run(255, "ParaLight=true");
            // Every column from 11 to 19 must equal column 10 row by row. The shading then depends
            // only on the row.
            for (int y = 10; y < 20; y++)
                for (int x = 11; x < 20; x++) Assert.Equal(dst[10, y], dst[x, y]);
            Assert.Equal(ColorBgra.White, dst[12, 10]);
        }

        [Fact]
        public void ASelectionAwayFromTheOriginIsLitFromAboveToo()
        {
            Surface src = TestHost.Image(40, 40, (x, y) => x >= 20 && x < 30 && y >= 20 && y < 30 ? ColorBgra.FromBgr(128, 128, 128) : ColorBgra.TransparentBlack);
            foreach (string para in new[] { "ParaLight=false", "ParaLight=true" })
            {
                // The selection starts at (15, 15), yet the square's top row (20) is still white
                // and its bottom row (29) black in both light modes.
                Surface dst = TestHost.Run("Object Bevel", src, new System.Drawing.Rectangle(15, 15, 20, 20), ColorBgra.Black, ColorBgra.White, para);
                Assert.Equal(ColorBgra.White, dst[25, 20]);
                Assert.Equal(ColorBgra.Black, dst[25, 29]);
            }
        }

        [Fact]
        public void AOnePixelThinLineUnderTheLightIsNotBlack()
        {
            Surface dst = TestHost.Run("Object Bevel", TestHost.Image(30, 30, (x, y) => x >= 5 && x < 25 && y == 15 ? ColorBgra.FromBgr(128, 128, 128) : ColorBgra.TransparentBlack),
                null, ColorBgra.Black, ColorBgra.White);
            // A line one pixel high has no depth, but its middle must still come out lit white.
            Assert.Equal(ColorBgra.White, dst[15, 15]);
        }

        [Fact]
        public void BevelColoursOnlyKeepTheBevelAsAlpha()
        {
            Surface dst = Run(255, "BevColsOnly=true");
            // The colour is the light or dark colour alone, and alpha holds the bevel strength:
            // 1/9 of 255 ≈ 28.
            Assert.Equal(ColorBgra.FromBgra(255, 255, 255, 28), dst[15, 14]);
            Assert.Equal(ColorBgra.FromBgra(0, 0, 0, 28), dst[15, 15]);
        }

        [Fact]
        public void PixelsAtTheAlphaThresholdAreCleared()
        {
            // With alpha 100 and a threshold of 100, a pixel exactly at the threshold is cleared.
            Assert.Equal(Clear, Run(100, "Athresh=100")[15, 10]);
        }
    }
}
