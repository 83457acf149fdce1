/*
 * Runs Circular text on a white 200x200 image. It checks where the text lands by counting strongly
 * red pixels in bands of rows, and whether the guide circles appear.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P028CircularTextTests
    {
        // On a 200x200 selection the text circle has radius 100 * 0.7 = 70 about (100, 100).
        private static Surface White() => TestHost.Image(200, 200, (x, y) => ColorBgra.White);

        /// <summary>
        /// Counts pixels in rows top up to but not including bottom whose red is above 200 and
        /// whose green and blue are below 80, so only near-pure red counts.
        /// </summary>
        private static int RedPixels(Surface s, int top, int bottom)
        {
            int n = 0;
            for (int y = top; y < bottom; y++)
                for (int x = 0; x < s.Width; x++)
                    if (s[x, y].R > 200 && s[x, y].G < 80 && s[x, y].B < 80) n++;
            return n;
        }

        [Fact]
        public void ClockwiseTextStandsOnTopOfTheCircleWithTheGuideCircles()
        {
            Surface dst = TestHost.Run("Circular text", White(), "Amount1=HELLO", "Amount12=true");
            Assert.Equal(ColorBgra.Black, dst[100, 30]);   // inner guide circle, primary colour
            Assert.Equal(ColorBgra.Black, dst[170, 100]);
            Assert.Equal(ColorBgra.White, dst[100, 100]);
            // Clockwise text sits above the circle top at y = 30, within the first 28 rows, and
            // nothing red reaches the lower half.
            Assert.True(RedPixels(dst, 0, 28) > 50);
            Assert.Equal(0, RedPixels(dst, 100, 200));
        }

        [Fact]
        public void AntiClockwiseTextHangsBelowTheCircle()
        {
            Surface dst = TestHost.Run("Circular text", White(), "Amount1=HELLO", "Amount11=true");
            Assert.Equal(0, RedPixels(dst, 0, 100));
            Assert.True(RedPixels(dst, 172, 200) > 50);
            Assert.Equal(ColorBgra.White, dst[100, 30]); // no circles
        }

        [Fact]
        public void EmptyTextLeavesTheImage()
        {
            Surface dst = TestHost.Run("Circular text", White());
            Assert.Equal(0, RedPixels(dst, 0, 200));
            Assert.Equal(ColorBgra.White, dst[100, 30]);
        }
    }
}
