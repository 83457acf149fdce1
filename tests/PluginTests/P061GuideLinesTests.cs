/*
 * Runs GuideLines on a 40 by 30 white image in two settings. With a selection, the centre lines
 * are anti-aliased grey across two pixels and nothing outside the selection changes. With a grid,
 * the lines fall on multiples of 10 in red.
 */
using System.Drawing;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P061GuideLinesTests
    {
        private static Surface White() => TestHost.Image(40, 30, (x, y) => ColorBgra.White);

        [Fact]
        public void CentreAxesFollowTheSelectionBoundsAndLeaveTheRestAsItWas()
        {
            // The selection covers x 10 to 29 and y 10 to 19.
            Surface dst = TestHost.Run("GuideLines", White(), new Rectangle(10, 10, 20, 10), ColorBgra.Black, ColorBgra.White, "Amount5=3", "Amount4=1");
            // A 1 px line at x = 10 + 9.5 and y = 10 + 4.5 covers half of each neighbouring pixel.
            Assert.Equal(ColorBgra.FromBgr(127, 127, 127), dst[19, 12]);
            Assert.Equal(dst[19, 12], dst[20, 12]);
            // (15, 15) lies on the horizontal centre line, which must have the same grey as the
            // vertical one.
            Assert.Equal(dst[19, 12], dst[15, 15]);
            // Column 21 is past the half-covered pair 19 and 20, so it stays white.
            Assert.Equal(ColorBgra.White, dst[21, 12]);
            // Row 5 lies above the selection, which starts at y = 10, so it stays white.
            Assert.Equal(ColorBgra.White, dst[19, 5]);
        }

        [Fact]
        public void GridDrawsLinesAtMultiplesOfXAndYFromTheImageOriginInTheChosenColour()
        {
            Surface dst = TestHost.Run("GuideLines", White(), "Amount9=7", "Amount10=10", "Amount11=10", "Amount4=1", "Amount3=#FF0000");
            // Points on x = 0, 10 and 30 and on y = 10 and 20 are all on grid lines.
            foreach (Point p in new[] { new Point(0, 5), new Point(10, 5), new Point(30, 25), new Point(5, 10), new Point(5, 20) })
                Assert.Equal(ColorBgra.Red, dst[p.X, p.Y]);
            // Column 9 and row 11 sit next to grid lines yet stay white, so the lines are one
            // pixel wide.
            Assert.Equal(ColorBgra.White, dst[9, 5]);
            Assert.Equal(ColorBgra.White, dst[5, 11]);
        }
    }
}
