/*
 * Runs "Generate 96 distinct colors" on small gradients and reads the result as 96 slots, 16
 * across and 6 down, spread over the selection. One test uses a linear ramp with a step inside a
 * 32 by 12 selection at (4, 1), where each slot is 2 pixels square. The other tests check that
 * random colours stay within range and that an HSV ramp from black keeps red's hue.
 */
using System.Drawing;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P056Gen96ColorsTests
    {
        [Fact]
        public void LinearRampFillsSlotsStepApartIntoA16By6GridOverTheSelection()
        {
            // Colour i = (2i, 0, i), alpha i; with step 16 colour 1 goes to slot 16 and colour 6 to slot 1.
            Surface src = TestHost.Gradient(40, 14);
            Surface dst = TestHost.Run("Generate 96 distinct colors", src, new Rectangle(4, 1, 32, 12), ColorBgra.Black, ColorBgra.White,
                "GenMode=GenModeLinear", "StrColor=#000000", "EndColor=#C00060", "Step=16", "RndAlpha=RndAlphaLinear", "StrAlpha=0", "EndAlpha=96");
            // A 32 by 12 selection split into 16 by 6 slots gives cells 2 pixels square, so slot
            // 17 is read at (4 + 2 * 1, 1 + 2 * 1) = (6, 3).
            ColorBgra Slot(int index) => dst[4 + 2 * (index % 16), 1 + 2 * (index / 16)];
            Assert.Equal(ColorBgra.FromBgra(0, 0, 0, 0), Slot(0));
            Assert.Equal(ColorBgra.FromBgra(1, 0, 2, 1), Slot(16));
            Assert.Equal(ColorBgra.FromBgra(6, 0, 12, 6), Slot(1));
            // Colour 95 must land in the last slot, so the ramp fills every slot without wrapping.
            Assert.Equal(ColorBgra.FromBgra(95, 0, 190, 95), Slot(95));
            // Pixels at the image corners lie outside the selection and must keep the source
            // colours.
            Assert.Equal(src[0, 0], dst[0, 0]);
            Assert.Equal(src[39, 13], dst[39, 13]);
        }

        [Fact]
        public void RandomColoursStayBetweenTheTwoColoursWithTheUpperBoundLeftOut()
        {
            Surface dst = TestHost.Run("Generate 96 distinct colors", TestHost.Gradient(32, 12), "StrColor=#0A141E", "EndColor=#28323C", "Reseed=7");
            for (int y = 0; y < 12; y++)
                for (int x = 0; x < 32; x++)
                {
                    ColorBgra c = dst[x, y];
                    // The bounds come from the two colours' hex pairs: 0A to 28 is 10 to 40, and
                    // with the top excluded 39 is the highest red allowed.
                    Assert.InRange(c.R, 10, 39);
                    Assert.InRange(c.G, 20, 49);
                    Assert.InRange(c.B, 30, 59);
                    Assert.Equal(255, c.A);
                }
        }

        [Fact]
        public void HsvRampFromBlackTakesTheHueOfTheOtherEnd()
        {
            // Black has no hue: the ramp keeps red's hue, so entry 48 is half saturated, half bright red.
            Surface dst = TestHost.Run("Generate 96 distinct colors", TestHost.Gradient(32, 12), "GenMode=GenModeHSV", "StrColor=#000000", "EndColor=#FF0000");
            // With no selection the 32 by 12 image gives 2 by 2 cells, so (0, 6) is the first
            // pixel of slot row 3, which is entry 48.
            Assert.Equal(ColorBgra.FromBgr(63, 63, 127), dst[0, 6]);
        }
    }
}
