/*
 * Tests Level Horizon/Plumb Bob on a 64 x 64 picture with a dark line, 3 pixels thick, sloping one
 * in two through the centre. Amount1 and Amount2 mark the two points (-1, -0.5) and (1, 0.5). By
 * default the effect only draws guide markers over the picture; Amount3=false makes it rotate the
 * picture.
 */
using System;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P075LevelHorizonTests
    {
        private const string Name = "Level Horizon/Plumb Bob";
        private static readonly ColorBgra Ink = ColorBgra.FromBgr(20, 20, 20), Paper = ColorBgra.FromBgr(250, 250, 250);

        /// <summary>A dark line falling one pixel in two, through the centre: from (0, 16) to (64, 48).</summary>
        private static Surface Tilted() => TestHost.Image(64, 64, (x, y) => Math.Abs(y + 0.5 - (32 + (x + 0.5 - 32) / 2)) < 1.5 ? Ink : Paper);

        [Fact]
        public void GuideModeMarksBothEndsOverTheUnturnedPicture()
        {
            Surface src = Tilted(), dst = TestHost.Run(Name, src, "Amount1=-1,-0.5", "Amount2=1,0.5");
            Assert.Equal(ColorBgra.Red, dst[0, 24]);   // red cross at the start point (its lower arm, clear of the label)
            Assert.Equal(ColorBgra.Red, dst[56, 48]);  // and at the end point
            Assert.Equal(src[40, 60], dst[40, 60]);
        }

        [Fact]
        public void LevellingTurnsTheMarkedLineHorizontalLeavingTheCornersBare()
        {
            Surface dst = TestHost.Run(Name, Tilted(), "Amount1=-1,-0.5", "Amount2=1,0.5", "Amount3=false");
            // After levelling, the line lies along row 32, and the rows 6 above and 6 below it are
            // paper. The corner at (0, 0) becomes transparent, unless Amount6 is true, in which
            // case it reads as paper.
            foreach (int x in new[] { 10, 20, 44 }) Assert.Equal(Ink, dst[x, 32]);
            Assert.Equal(Paper, dst[32, 26]);
            Assert.Equal(Paper, dst[32, 38]);
            Assert.Equal(ColorBgra.TransparentBlack, dst[0, 0]);
            Assert.Equal(Paper, TestHost.Run(Name, Tilted(), "Amount1=-1,-0.5", "Amount2=1,0.5", "Amount3=false", "Amount6=true")[0, 0]);
        }

        [Fact]
        public void AHorizonMarkedRightToLeftTurnsThePictureHalfWayRound()
        {
            Surface src = TestHost.Image(64, 64, (x, y) => ColorBgra.FromBgr((byte)(3 * x), (byte)(4 * y), 90));
            Surface dst = TestHost.Run(Name, src, "Amount1=0.5,0", "Amount2=-0.5,0", "Amount3=false");
            // Points marked right to left give a 180-degree turn: each output (x, y) comes from
            // (63 - x, 63 - y). For example, (10, 20) comes from (53, 43) and (0, 63) from (63,
            // 0).
            Assert.Equal(src[53, 43], dst[10, 20]);
            Assert.Equal(src[63, 0], dst[0, 63]);
        }
    }
}
