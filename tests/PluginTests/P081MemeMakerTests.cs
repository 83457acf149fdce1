/*
 * Renders the Meme Maker effect on a flat grey 200 x 120 image and checks which colours turn up in
 * the upper and lower halves. A caption's band is located by asserting that the other half still
 * holds only the original grey.
 */
using System.Drawing;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P081MemeMakerTests
    {
        private static readonly ColorBgra Grey = ColorBgra.FromBgr(140, 120, 100);

        private static Surface Run(ColorBgra primary, ColorBgra secondary, params string[] values) =>
            TestHost.Run("Meme Maker", TestHost.Image(200, 120, (x, y) => Grey), null, primary, secondary, values);

        /// <summary>
        /// Scans rows top up to but not including bottom across the full width, and stops at the
        /// first pixel for which f holds.
        /// </summary>
        private static bool Any(Surface s, int top, int bottom, System.Func<ColorBgra, bool> f)
        {
            for (int y = top; y < bottom; y++)
                for (int x = 0; x < s.Width; x++)
                    if (f(s[x, y])) return true;
            return false;
        }

        [Fact]
        public void TopCaptionIsWhiteOutlinedInBlackAndLeavesTheLowerHalf()
        {
            Surface dst = Run(ColorBgra.Black, ColorBgra.White, "Amount1=ab");
            Assert.True(Any(dst, 0, 60, c => c == ColorBgra.White));
            Assert.True(Any(dst, 0, 60, c => c == ColorBgra.Black));
            Assert.False(Any(dst, 60, 120, c => c != Grey));
        }

        [Fact]
        public void PaletteSwapFillsWithPrimaryOutlinesWithSecondaryOverAShadowOfAtMost40Percent()
        {
            ColorBgra red = ColorBgra.FromBgr(0, 0, 255), blue = ColorBgra.FromBgr(255, 0, 0);
            Surface dst = Run(red, blue, "Amount3=ab", "Amount7=true", "Amount8=true", "Amount9=true");
            Assert.True(Any(dst, 60, 120, c => c == red));
            Assert.True(Any(dst, 60, 120, c => c == blue));
            Assert.False(Any(dst, 0, 120, c => c == ColorBgra.White));
            Assert.False(Any(dst, 0, 60, c => c != Grey));
            // Shadow pixels (grey, darkened): black at 40 % at most keeps 60 % of each channel.
            System.Func<ColorBgra, bool> shade = c => c.R < c.G && c.G < c.B && System.Math.Abs(c.G - c.R - (c.B - c.G)) <= 2;
            // At 60 % red falls to 100 × 0.6 = 60, so no shadow may go below 59. The next check
            // shows that a shadow is drawn at all.
            Assert.False(Any(dst, 60, 120, c => shade(c) && c.R < 59));
            Assert.True(Any(dst, 60, 120, c => shade(c) && c.R < 70));
        }

        [Fact]
        public void EmptyCaptionsWithShadowLeaveTheImage()
        {
            Surface dst = Run(ColorBgra.Black, ColorBgra.White, "Amount9=true");
            Assert.False(Any(dst, 0, 120, c => c != Grey));
        }
    }
}
