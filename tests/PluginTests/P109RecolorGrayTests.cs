/*
 * Tests "RecolorGray", which turns a weighted sum of a pixel's channels into a new opaque colour.
 * Amount5 selects the mode: the default reads the sum as a rainbow angle, 1 packs it into bytes,
 * and 2 and 3 give a colour and its gray. Amount1 and Amount4 change the inputs to that sum and
 * colour.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P109RecolorGrayTests
    {
        // Weighted sums at 100 %: 0, 765 and 3.
        private static readonly Surface Source = TestHost.Image(3, 1, (x, y) =>
            new[] { ColorBgra.FromBgra(0, 0, 0, 100), ColorBgra.White, ColorBgra.FromBgr(0, 0, 3) }[x]);

        [Fact]
        public void RainbowReadsTheSumAsDegreesAndTheResultIsOpaque()
        {
            Surface dst = TestHost.Run("RecolorGray", Source);
            // The input is transparent black with a sum of 0, yet the result is fully opaque.
            Assert.Equal(ColorBgra.FromBgr(128, 255, 128), dst[0, 0]);
            Assert.Equal(ColorBgra.FromBgr(38, 217, 217), dst[1, 0]); // 765 degrees = 45
            // Amount4=90 changes the colour given to a sum of 0.
            Assert.Equal(ColorBgra.FromBgr(1, 128, 255), TestHost.Run("RecolorGray", Source, "Amount4=90")[0, 0]);
        }

        [Fact]
        public void RgbPacksTheWholeAndFractionBytesOfTheSumIntoRedGreenBlue()
        {
            // Red at 50 %: 1.5 -> 0x018000; white 637.5 -> 0x27D8000, red byte 0x7D.
            Surface dst = TestHost.Run("RecolorGray", Source, "Amount5=1", "Amount1=50");
            // The sum 1.5 puts its whole part 1 in red, its fraction 0.5 as 0x80 = 128 in green,
            // and 0 in blue.
            Assert.Equal(ColorBgra.FromBgr(0, 128, 1), dst[2, 0]);
            Assert.Equal(ColorBgra.FromBgr(0, 128, 125), dst[1, 0]);
        }

        [Fact]
        public void GrayIsTheAverageOfTheGreenPurpleColour()
        {
            Surface tan = TestHost.Run("RecolorGray", Source, "Amount5=2"), grey = TestHost.Run("RecolorGray", Source, "Amount5=3");
            for (int x = 0; x < 3; x++)
            {
                // The expected gray is the integer mean of the colour mode's three channels, so
                // any remainder is dropped.
                byte d = (byte)((tan[x, 0].R + tan[x, 0].G + tan[x, 0].B) / 3);
                Assert.Equal(ColorBgra.FromBgr(d, d, d), grey[x, 0]);
            }
            // In the colour mode, a sum of 3 gives equal blue and red of 134 and no green.
            Assert.Equal(ColorBgra.FromBgr(134, 0, 134), tan[2, 0]);
        }
    }
}
