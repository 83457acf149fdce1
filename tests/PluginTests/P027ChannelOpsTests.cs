/*
 * Runs Channel Ops on four fixed pixels. Amount1 picks the operation, Amount2 the target channel,
 * Amount3 a source channel and Amount4 the amount. The tests then check single channel values,
 * including for the targets handled in HSV, where hue, saturation or value is changed and
 * converted back.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P027ChannelOpsTests
    {
        // Pixels as (R, G, B, A): (30,90,60), (200,220,250) at alpha 200, (127,127,127), (10,200,100).
        private static Surface Source() => TestHost.Image(4, 1, (x, y) => new[]
        {
            ColorBgra.FromBgr(60, 90, 30), ColorBgra.FromBgra(250, 220, 200, 200), ColorBgra.FromBgr(127, 127, 127), ColorBgra.FromBgr(100, 200, 10)
        }[x]);

        private static Surface Ops(params string[] values) => TestHost.Run("Channel Ops", Source(), values);

        [Fact]
        public void DefaultInvertsRedOnly()
        {
            Surface dst = Ops();
            // The default inverts red, 30 to 225 and 200 to 55, and leaves the other channels and
            // alpha 200 alone.
            Assert.Equal(ColorBgra.FromBgr(60, 90, 225), dst[0, 0]);
            Assert.Equal(ColorBgra.FromBgra(250, 220, 55, 200), dst[1, 0]);
        }

        [Fact]
        public void OverwriteAlphaWithRed()
        {
            Surface dst = Ops("Amount1=Amount1Option2", "Amount2=Amount2Option4", "Amount3=Amount3Option1");
            // Alpha takes red's value 30 while the colour channels are unchanged.
            Assert.Equal(ColorBgra.FromBgra(60, 90, 30, 30), dst[0, 0]);
        }

        [Theory]
        [InlineData("Amount1Option5", 100, 190, 255)] // Add, clamped at 255
        [InlineData("Amount1Option4", 51, 67, 255)]   // Sharpen: 90 * 0.75; 220 * 255/204 clamps
        [InlineData("Amount1Option11", 50, 100, 200)] // Truncate to steps of 50
        [InlineData("Amount1Option9", 100, 90, 100)]  // Make less than
        public void OperationsOnGreen(string op, int amount, int g0, int g1)
        {
            Surface dst = Ops("Amount1=" + op, "Amount2=Amount2Option2", "Amount4=" + amount);
            // g0 and g1 are the results for the source greens 90 and 220.
            Assert.Equal(g0, dst[0, 0].G);
            Assert.Equal(g1, dst[1, 0].G);
            Assert.Equal(30, dst[0, 0].R);
        }

        [Fact]
        public void InvertValueGoesThroughHsv()
        {
            // Amount2Option7 targets HSV value, with the default invert operation.
            Surface dst = Ops("Amount2=Amount2Option7");
            Assert.Equal(ColorBgra.FromBgr(128, 128, 128), dst[2, 0]); // grey: V 127 -> 128
            Assert.Equal(165, dst[0, 0].G); // brightest channel 90 -> 165, hue kept
            // Hue is kept, so the source order green > blue > red of 90, 60, 30 survives.
            Assert.True(dst[0, 0].G > dst[0, 0].B && dst[0, 0].B > dst[0, 0].R);
        }

        [Fact]
        public void InvertHueOfPureRedStaysRed()
        {
            // 360 - 0 = 360 is hue 0 again.
            Surface src = TestHost.Image(1, 1, (x, y) => ColorBgra.FromBgr(0, 0, 255));
            Assert.Equal(ColorBgra.FromBgr(0, 0, 255), TestHost.Run("Channel Ops", src, "Amount2=Amount2Option5")[0, 0]);
        }

        [Fact]
        public void TruncateSaturationKeepsTheColour()
        {
            // S 60/90 = 0.67 in steps of 100/255: 2 steps, 0.78, so min 90 * 0.22 = 19.
            Surface dst = Ops("Amount1=Amount1Option11", "Amount2=Amount2Option6", "Amount4=100");
            Assert.Equal(ColorBgra.FromBgr(54, 90, 19), dst[0, 0]);
        }
    }
}
