using System.Drawing;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P041FibonacciFillTests
    {
        [Fact]
        public void ColourWheelPaletteFollowsTheFibonacciWalk()
        {
            // Centre (4,4) on 8x8, black base, offset 30, contrast 0.5.
            Surface dst = TestHost.Run("Fibonacci Fill", TestHost.Gradient());
            Assert.Equal(ColorBgra.FromBgr(158, 158, 158), dst[4, 4]); // Fib[3]*64 = 192: 192/2+30 = 126, contrasted
            Assert.Equal(ColorBgra.FromBgr(110, 110, 110), dst[5, 4]); // x walk 3 steps past: Fib[7]*64 wraps to 64
            Assert.Equal(ColorBgra.FromBgr(86, 86, 86), dst[3, 4]);    // negative x starts at 1: Fib[5]*64 wraps to 0
        }

        [Fact]
        public void ThreeFoldHippyMixThenFullGreyness()
        {
            // R,G,B = 0,128,192 contrasted to 63,159,207, then replaced by their luma 135.
            Surface dst = TestHost.Run("Fibonacci Fill", TestHost.Gradient(), "Amount8=true", "Amount5=Amount5Option4", "Amount7=1");
            Assert.Equal(ColorBgra.FromBgr(135, 135, 135), dst[4, 4]);
        }

        [Fact]
        public void TheCentreIsMeasuredFromTheSelectionsCorner()
        {
            // An 8x8 selection at (8,8) of 16x16 puts the default centre at (12,12).
            Surface dst = TestHost.Run("Fibonacci Fill", TestHost.Gradient(16, 16), new Rectangle(8, 8, 8, 8), ColorBgra.Black, ColorBgra.White);
            Assert.Equal(ColorBgra.FromBgr(158, 158, 158), dst[12, 12]);
        }
    }
}
