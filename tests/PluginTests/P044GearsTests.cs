/*
 * Tests the "Gears" effect on an 80x80 white image, with red as primary and green as secondary. It
 * checks the secondary-filled body with its shaft hole, and that with the object off only the
 * primary outline remains near the tooth tip.
 */
using System.Drawing;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P044GearsTests
    {
        private static readonly ColorBgra White = ColorBgra.White, Red = ColorBgra.FromBgr(0, 0, 255), Green = ColorBgra.FromBgr(0, 255, 0);

        /// <summary>
        /// Runs with no selection, so the gear is centred at (40,40).
        /// </summary>
        private static Surface Gear(params string[] values) =>
            TestHost.Run("Gears", TestHost.Image(80, 80, (x, y) => White), null, Red, Green, values);

        [Fact]
        public void BodyIsFilledWithSecondaryAroundAShaftHoleWithinTheTipCircle()
        {
            // 20 teeth of width 20: tip radius 20*20/(2 pi)/2 = 31.8 around (40, 40); shaft hole radius 6.4; no spokes.
            Surface dst = Gear("Amount2=20", "Amount8=4");
            // The centre is inside the 6.4 px shaft hole, so it stays white.
            Assert.Equal(White, dst[40, 40]);
            // This point is 20 px from the centre, between the hole and the 31.8 px tip circle.
            Assert.Equal(Green, dst[60, 40]);
            Assert.Equal(Green, dst[20, 40]);
            Assert.Equal(Green, dst[40, 60]);
            // The corner is about 56.6 px from the centre, outside the gear.
            Assert.Equal(White, dst[0, 0]);
        }

        [Fact]
        public void WithoutObjectOnlyThePrimaryOutlineIsDrawnAtTheToothTip()
        {
            Surface dst = Gear("Amount2=20", "Amount8=4", "Amount13=false");
            Assert.Equal(White, dst[60, 40]);
            // This scans row 40 leftward from the right edge to the first non-white pixel. The tip
            // radius of 31.8 puts it near x = 71.8.
            int x = 79;
            while (dst[x, 40] == White) x--;
            Assert.InRange(x, 70, 73);
            Assert.Equal(255, dst[x, 40].R);
            // Full red with equal, lower green and blue is red blended partly over white.
            Assert.True(dst[x, 40].G == dst[x, 40].B && dst[x, 40].G < 255);
        }
    }
}
