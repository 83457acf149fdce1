/*
 * Tests the "Edge Detect (fuzzy)" effect on a 16x4 image that is black on the left and a chosen
 * colour from x = 8. Edges are looked for only in columns 7 and 8. The checks cover the default
 * white-on-black output, the background options, and per-channel thresholds that replace the
 * intensity test.
 */
using System.Linq;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P038EdgeDetectFuzzyTests
    {
        /// <summary>
        /// Columns 0-7 are black and columns 8-15 take the given colour, so the step lies between
        /// columns 7 and 8.
        /// </summary>
        private static Surface Half(ColorBgra right) => TestHost.Image(16, 4, (x, y) => x >= 8 ? right : ColorBgra.Black);

        /// <summary>
        /// This passes if either column beside the step shows the edge colour on any of the four
        /// rows.
        /// </summary>
        private static bool AnyEdge(Surface dst, ColorBgra edge) =>
            Enumerable.Range(0, 4).Any(y => dst[7, y] == edge || dst[8, y] == edge);

        [Fact]
        public void EdgesWhiteOnBlackOnlyWithinTheSamplingRange()
        {
            // Samples lie within 1 px, so only columns 7 and 8 can see the step.
            Surface dst = TestHost.Run("Edge Detect (fuzzy)", Half(ColorBgra.White), "Amount2=10");
            Assert.True(AnyEdge(dst, ColorBgra.White));
            // Columns 6 and 9 are two pixels from the step, one column beyond the 1 px sampling
            // reach, so they must stay black.
            for (int y = 0; y < 4; y++)
                foreach (int x in new[] { 0, 6, 9, 15 }) Assert.Equal(ColorBgra.Black, dst[x, y]);
        }

        [Fact]
        public void TransparentBackgroundsDrawBlackEdges()
        {
            // With Amount3Option2, flat areas become transparent and edges are drawn in black.
            Surface none = TestHost.Run("Edge Detect (fuzzy)", Half(ColorBgra.White), "Amount2=10", "Amount3=Amount3Option2");
            Assert.Equal(ColorBgra.Transparent, none[12, 2]);
            Assert.True(AnyEdge(none, ColorBgra.Black));
            // With Amount3Option3, flat areas keep the source image, so (12,2) stays white.
            Surface image = TestHost.Run("Edge Detect (fuzzy)", Half(ColorBgra.White), "Amount3=Amount3Option3");
            Assert.Equal(ColorBgra.White, image[12, 2]);
        }

        [Fact]
        public void ChannelThresholdsReplaceTheIntensityTest()
        {
            // Intensity off: a red step of 255 passes a red threshold of 100; with every test off nothing fires.
            Surface red = TestHost.Run("Edge Detect (fuzzy)", Half(ColorBgra.FromBgr(0, 0, 255)), "Amount2=10", "Amount4=1", "Amount5=100");
            Assert.True(AnyEdge(red, ColorBgra.White));
            // Setting Amount4=1 without any channel threshold turns every test off, so no edge is
            // drawn.
            Surface off = TestHost.Run("Edge Detect (fuzzy)", Half(ColorBgra.White), "Amount2=10", "Amount4=1");
            Assert.False(AnyEdge(off, ColorBgra.White));
        }
    }
}
