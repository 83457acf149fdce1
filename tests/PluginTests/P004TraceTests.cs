/*
 * Checks the Trace effect on tiny synthetic images: which pixels get a black mark beside a colour
 * step, which become white or transparent under the option flags, and that a weak step is left
 * unmarked.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P004TraceTests
    {
        /// <summary>
        /// Columns 0-3 are black and 4-7 white, so the one colour step lies between columns 3 and
        /// 4, and only those two columns should be marked.
        /// </summary>
        private static Surface HalfBlackHalfWhite() =>
            TestHost.Image(8, 4, (x, y) => x < 4 ? ColorBgra.Black : ColorBgra.White);

        [Fact]
        public void PixelsBesideTheEdgeTurnBlackTheRestWhite()
        {
            Surface dst = TestHost.Run("Trace", HalfBlackHalfWhite());
            for (int x = 0; x < 8; x++)
                Assert.Equal(x == 3 || x == 4 ? ColorBgra.Black : ColorBgra.White, dst[x, 1]);
        }

        [Fact]
        public void BlackOnAlphaMakesNonEdgesTransparentAndPreserveOriginalKeepsThem()
        {
            Surface onAlpha = TestHost.Run("Trace", HalfBlackHalfWhite(), "Amount4=true");
            // With Amount4 set, column 0, away from the step, comes out with alpha 0, while the
            // edge at column 4 stays opaque black.
            Assert.Equal(0, onAlpha[0, 1].A);
            Assert.Equal(ColorBgra.Black, onAlpha[4, 1]);
            // Amount5 instead keeps the source colours off the edge: black at column 0 and white
            // at column 7.
            Surface kept = TestHost.Run("Trace", HalfBlackHalfWhite(), "Amount5=true");
            Assert.Equal(ColorBgra.Black, kept[0, 1]);
            Assert.Equal(ColorBgra.White, kept[7, 1]);
        }

        [Fact]
        public void ContrastBelowTheThresholdIsNoEdge()
        {
            // Grey 100 against grey 120 is a step of only 20 per channel, which the default
            // settings do not mark, so column 1 stays white.
            Surface src = TestHost.Image(4, 4, (x, y) => x < 2 ? ColorBgra.FromBgr(100, 100, 100) : ColorBgra.FromBgr(120, 120, 120));
            Surface dst = TestHost.Run("Trace", src);
            Assert.Equal(ColorBgra.White, dst[1, 1]);
        }
    }
}
