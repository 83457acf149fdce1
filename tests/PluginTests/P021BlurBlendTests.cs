/*
 * Runs the Blur Blend effect through the test host and checks its output in two ways: a
 * black-to-white step blurred in the normal mode, and several blend modes applied at radius 0,
 * where the blur equals the source.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P021BlurBlendTests
    {
        [Fact]
        public void NormalBlendShowsTheBlurSymmetricAboutTheEdge()
        {
            Surface src = TestHost.Image(16, 4, (x, y) => x >= 8 ? ColorBgra.White : ColorBgra.Black);
            Surface dst = TestHost.Run("Blur Blend", src, "Amount1=2");
            // Column 7 is the last black one; at radius 2 it must take in some white but stay at
            // or below 127.
            Assert.InRange(dst[7, 1].R, 1, 127);
            // The red values on either side of the step must add up to 255, so the two sides
            // mirror each other about the boundary between columns 7 and 8.
            Assert.Equal(255, dst[7, 1].R + dst[8, 1].R);
            // Columns 2 and 13 lie farther than the radius of 2 from the step and stay pure.
            Assert.Equal(ColorBgra.Black, dst[2, 1]);
            Assert.Equal(ColorBgra.White, dst[13, 1]);
        }

        // Radius 0 leaves the blur equal to the source, so each mode combines a channel of 200 with itself.
        [Theory]
        [InlineData("Amount2Option2", 157)]  // Multiply
        [InlineData("Amount2Option14", 145)] // Linear Burn: 200 + 200 - 255
        [InlineData("Amount2Option20", 255)] // Hard Mix
        [InlineData("Amount2Option21", 88)]  // Exclusion: 400 - (40000 >> 7)
        [InlineData("Amount2Option22", 0)]   // Subtract
        [InlineData("Amount2Option23", 253)] // Divide: 200 * 255 / 201
        public void BlendModesOfAChannelWithItself(string mode, int expected)
        {
            Surface src = TestHost.Image(2, 2, (x, y) => ColorBgra.FromBgr(200, 200, 200));
            Surface dst = TestHost.Run("Blur Blend", src, "Amount1=0", "Amount2=" + mode);
            Assert.Equal(ColorBgra.FromBgr((byte)expected, (byte)expected, (byte)expected), dst[1, 1]);
        }
    }
}
