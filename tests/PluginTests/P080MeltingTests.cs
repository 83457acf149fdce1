using System.Drawing;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P080MeltingTests
    {
        // Rows of one colour each: R = 6y, B = 255 - 6y.
        private static Surface Rows() => TestHost.Image(20, 40, (x, y) => ColorBgra.FromBgra((byte)(255 - 6 * y), 0, (byte)(6 * y), 255));

        [Fact]
        public void FullRandomWithNoPhasesDripsFlatAtRangeWithTheBlackShadowOnTheLine()
        {
            // One level for every column, scaled to Range: the drip line is row 0.5 * 40 = 20.
            Surface src = Rows();
            Surface dst = TestHost.Run("Melting", src, "tkMethod=tkMethodOption2", "tkPhases=0", "tkRange=50",
                "tkSampleLength=0", "tkShadowMode=tkShadowModeOption2", "tkShadowLength=1");
            for (int x = 0; x < 20; x += 19)
            {
                Assert.Equal(src[x, 0], dst[x, 0]);   // above the line: sample length 0 reads row 0
                Assert.Equal(src[x, 0], dst[x, 19]);
                Assert.Equal(ColorBgra.FromBgra(0, 0, 0, 255), dst[x, 20]);   // full strength on the line
                Assert.Equal(src[x, 21], dst[x, 21]);
                Assert.Equal(src[x, 39], dst[x, 39]);
            }
        }

        [Fact]
        public void SineNoiseGivesOneShadowRowPerColumnNoLowerThanRangeAndTheLastColumnWraps()
        {
            Surface dst = TestHost.Run("Melting", Rows(), "tkSoftness=0", "tkRessed=7", "tkSampleLength=0", "tkRange=50",
                "tkShadowMode=tkShadowModeOption2", "tkShadowLength=1");
            int[] line = new int[20];
            int deepest = 0;
            for (int x = 0; x < 20; x++)
            {
                int count = 0;
                for (int y = 0; y < 40; y++)
                    if (dst[x, y].R == 0 && dst[x, y].B == 0) { count++; line[x] = y; }
                Assert.Equal(1, count);
                deepest = System.Math.Max(deepest, line[x]);
            }
            Assert.Equal(20, deepest);   // the table's peak is scaled to Range
            Assert.Equal(line[0], line[19]);
        }

        [Fact]
        public void ASelectionBelowTheTopDripsFromItsOwnTopRow()
        {
            // Rows 20-39 selected: the drip line is row 20 + 0.5 * 20 = 30, and sample length 0 reads the selection's row 20.
            Surface src = Rows();
            Surface dst = TestHost.Run("Melting", src, new Rectangle(0, 20, 20, 20), ColorBgra.Black, ColorBgra.White,
                "tkMethod=tkMethodOption2", "tkPhases=0", "tkRange=50", "tkSampleLength=0", "tkShadowMode=tkShadowModeOption1");
            for (int x = 0; x < 20; x += 19)
            {
                Assert.Equal(src[x, 10], dst[x, 10]);
                Assert.Equal(src[x, 20], dst[x, 25]);
                Assert.Equal(src[x, 35], dst[x, 35]);
            }
        }
    }
}
