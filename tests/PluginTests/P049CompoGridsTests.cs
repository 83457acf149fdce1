/*
 * Tests "Compo Grids" drawing composition guides over a copy of the source. The centre cross
 * follows the selection's bounds; thirds are drawn at one and two thirds of each side.
 */
using System.Drawing;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P049CompoGridsTests
    {
        private static readonly ColorBgra SlateGray = ColorBgra.FromBgr(79, 79, 47), SkyBlue = ColorBgra.FromBgr(250, 206, 135);

        [Fact]
        public void CentreCrossFollowsTheSelectionBoundsOverACopyOfTheSource()
        {
            // The 40 px selection at x = 20 puts the cross at x = 40 and y = 20.
            Surface src = TestHost.Gradient(60, 40);
            Surface dst = TestHost.Run("Compo Grids", src, new Rectangle(20, 0, 40, 40), ColorBgra.Black, ColorBgra.White);
            // Lines 5 px wide through (40, y) and (x, 20) of the selection.
            for (int x = 38; x <= 42; x++) Assert.Equal(SlateGray, dst[x, 5]);
            // The horizontal arm at y = 20 passes x = 25 inside the selection.
            Assert.Equal(SlateGray, dst[25, 20]);
            // x = 37 is just outside the 5 px line (38-42), so it keeps the source.
            Assert.Equal(src[37, 5], dst[37, 5]);
            // x = 10 is left of the selection, so the horizontal arm stops before it.
            Assert.Equal(src[10, 20], dst[10, 20]);
        }

        [Fact]
        public void ThirdsAreDrawnAtOneAndTwoThirdsOfEachSide()
        {
            Surface src = TestHost.Image(60, 40, (x, y) => ColorBgra.White);
            Surface dst = TestHost.Run("Compo Grids", src, "QuartVH=false", "Thirds=true", "LineW=2");
            Assert.Equal(SkyBlue, dst[20, 5]);
            Assert.Equal(SkyBlue, dst[40, 5]);
            // 40 / 3 ≈ 13.3 and 26.7, so the horizontal thirds cross rows 13 and 27. The vertical
            // thirds of 60 lie at 20 and 40.
            Assert.Equal(SkyBlue, dst[5, 13]);
            Assert.Equal(SkyBlue, dst[5, 27]);
            // With QuartVH off there is no centre cross, so (30,20) stays white.
            Assert.Equal(ColorBgra.White, dst[30, 20]);
        }
    }
}
