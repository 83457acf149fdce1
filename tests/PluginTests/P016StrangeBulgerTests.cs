/*
 * Checks the Strange Bulger effect's sampling offsets on a 10x10 ramp where red is 25 * x and
 * green is 25 * y, so each expected source pixel names the position that was sampled.
 */
using System.Drawing;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P016StrangeBulgerTests
    {
        private static readonly Surface Src = TestHost.Image(10, 10, (x, y) => ColorBgra.FromBgra(0, (byte)(25 * y), (byte)(25 * x), 255));

        [Fact]
        public void AngleZeroPushesOutwardAndWrapsIntoTheSelection()
        {
            // Centre (5,5): (7,2) -> x 7 + 7 = 14, wrapped to 4; y 2 + 2 = 4.
            Surface dst = TestHost.Run("Strange Bulger", Src, "Amount1=0");
            Assert.Equal(Src[4, 4], dst[7, 2]);
            // At angle 0 the centre pixel samples column 0 of its own row.
            Assert.Equal(Src[0, 5], dst[5, 5]);
            Assert.Equal(Src[3, 5], dst[2, 3]);
        }

        [Fact]
        public void QuarterTurnSwapsTheTerms()
        {
            // (7,2): x 7 + 2 = 9, then y 2 + (7 - 9) = 0 from the x just computed.
            Surface dst = TestHost.Run("Strange Bulger", Src, "Amount1=90");
            Assert.Equal(Src[9, 0], dst[7, 2]);
            // At 90 degrees the centre pixel samples itself.
            Assert.Equal(Src[5, 5], dst[5, 5]);
        }

        [Fact]
        public void AOnePixelWideSelectionAtTheLeftEdgeReadsItsOwnColumn()
        {
            // Centre x 0: every sample wraps into column 0.
            Surface dst = TestHost.Run("Strange Bulger", Src, new Rectangle(0, 0, 1, 10), ColorBgra.Black, ColorBgra.White);
            for (int y = 0; y < 10; y++)
                Assert.Equal(0, dst[0, y].R);
        }
    }
}
