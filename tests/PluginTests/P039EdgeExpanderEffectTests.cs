/*
 * Tests the "Edge Expander" effect on a 7x5 transparent image with one red and one blue pixel.
 * Each transparent pixel should take the nearest opaque colour. Optional fading falls linearly to
 * a maximum distance, and a selection can limit which opaque pixels are seen.
 */
using System.Drawing;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P039EdgeExpanderEffectTests
    {
        private static readonly ColorBgra Red = ColorBgra.FromBgr(0, 0, 255), Blue = ColorBgra.FromBgr(255, 0, 0);

        // 7x5, transparent but for a red pixel at (1,2) and a blue one at (5,2).
        private static Surface Src() => TestHost.Image(7, 5, (x, y) =>
            x == 1 && y == 2 ? Red : x == 5 && y == 2 ? Blue : ColorBgra.TransparentBlack);

        [Fact]
        public void TransparentPixelsTakeTheNearestOpaqueColour()
        {
            // (0,0) is sqrt(5) ≈ 2.24 from red but sqrt(29) from blue. (2,4) is sqrt(5) from red
            // against sqrt(13) from blue. (4,2) is 1 from blue. (6,0) is sqrt(5) from blue.
            Surface dst = TestHost.Run("Edge Expander", Src());
            Assert.Equal(Red, dst[0, 0]);
            Assert.Equal(Red, dst[2, 4]);
            Assert.Equal(Blue, dst[4, 2]);
            Assert.Equal(Blue, dst[6, 0]);
        }

        [Fact]
        public void FadeFallsLinearlyToMaximumDistanceAndBeyondIsTransparent()
        {
            Surface dst = TestHost.Run("Edge Expander", Src(), "FadeRate=1", "MaximumDistance=4");
            Assert.Equal(Red, dst[1, 2]);
            // 255 * (4 - 2) / 4 = 127.5, and the asserted alpha is 128.
            Assert.Equal(128, dst[3, 2].A);   // distance 2 of 4
            Assert.Equal(112, dst[0, 4].A);   // distance sqrt(5): 255 * (4 - 2.236) / 4
            // (3,0) is sqrt(8) ≈ 2.83 from both opaque pixels, which is past a maximum of 1.
            Assert.Equal(ColorBgra.Transparent, TestHost.Run("Edge Expander", Src(), "MaximumDistance=1")[3, 0]);
        }

        [Fact]
        public void LimitToSelectionSeesOnlyPixelsInsideIt()
        {
            // The selection covers columns 3-6, so the red pixel at column 1 lies outside it.
            Rectangle right = new Rectangle(3, 0, 4, 5);
            // (3,2) is 2 px from both red and blue; without the limit this expects red.
            Assert.Equal(Red, TestHost.Run("Edge Expander", Src(), right, ColorBgra.Black, ColorBgra.White)[3, 2]);
            Surface limited = TestHost.Run("Edge Expander", Src(), right, ColorBgra.Black, ColorBgra.White, "LimitToSelection=true");
            // Limited to the selection, only blue is visible, so blue fills (3,2).
            Assert.Equal(Blue, limited[3, 2]);
            // (2,2) is outside the selection, so it keeps the source's transparent black.
            Assert.Equal(ColorBgra.TransparentBlack, limited[2, 2]);
        }
    }
}
