using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P164WovenPhotoTests
    {
        // Strips 20 wide, gaps 10 (cells of 30), shadow 4 (fade 2), black shadows and red secondary on white.
        private static Surface Weave() =>
            TestHost.Run("Woven Photo", TestHost.Image(60, 60, (x, y) => ColorBgra.White), null, ColorBgra.Black, ColorBgra.Red,
                "Amount1=20", "Amount2=10", "Amount3=4");

        [Fact]
        public void StripEdgesShadeAndEveryOtherCellTurns()
        {
            Surface dst = Weave();
            Assert.Equal(ColorBgra.White, dst[5, 5]);
            Assert.Equal(ColorBgra.FromBgr(55, 55, 55), dst[25, 25]);   // gap at opacity 200
            Assert.Equal(ColorBgra.FromBgr(55, 55, 55), dst[5, 20]);    // strip edge at 200
            Assert.Equal(ColorBgra.FromBgr(155, 155, 155), dst[5, 19]); // one step in: 100
            Assert.Equal(dst[5, 19], dst[49, 5]);                       // the next cell, turned
            Assert.Equal(ColorBgra.FromBgr(222, 222, 255), dst[5, 0]);  // secondary 200 cut to 33
        }

        [Fact]
        public void EqualShadesCutTheSecondaryToAQuarter()
        {
            // Primary 100 and secondary 100 meet at (28, 1): red at 25, then black at 100.
            Assert.Equal(ColorBgra.FromBgr(140, 140, 155), Weave()[28, 1]);
        }
    }
}
