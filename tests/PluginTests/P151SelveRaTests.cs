using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P151SelveRaTests
    {
        private const string Name = "TR's Keyframe";
        private static readonly ColorBgra Red = ColorBgra.FromBgra(0, 0, 255, 255), Blue = ColorBgra.FromBgra(255, 0, 0, 255);

        // A red 4x4 corner on blue; Start at the centre (10,10), End at 0.5,0.5 = (15,15).
        private static Surface Corner() => TestHost.Image(20, 20, (x, y) => x < 4 && y < 4 ? Red : Blue);

        [Fact]
        public void TimeMovesTheLayerAlongThePathFromStart()
        {
            Surface src = Corner();
            Surface end = TestHost.Run(Name, src, "Amount3=0.5,0.5", "Amount4=1");
            Assert.Equal(Red, end[5, 5]);
            Assert.Equal(Red, end[8, 8]);
            Assert.Equal(Blue, end[9, 9]);
            Assert.Equal(0, end[4, 4].A);   // left behind: transparent
            Assert.Equal(0, end[19, 2].A);
            Surface start = TestHost.Run(Name, src, "Amount3=0.5,0.5");
            Assert.Equal(src[3, 3], start[3, 3]);
            Assert.Equal(src[4, 4], start[4, 4]);
        }

        [Fact]
        public void ShowPathLaysTheMovedLayerAtHalfOpacityOverTheSourceAndDrawsThePath()
        {
            Surface dst = TestHost.Run(Name, Corner(), "Amount3=0.5,0.5", "Amount4=1", "Amount6=true");
            Assert.Equal(Red, dst[0, 0]);
            Assert.Equal(ColorBgra.FromBgra(128, 0, 127, 255), dst[6, 6]);
            Assert.Equal(Red, dst[12, 12]);    // on the straight path from (10,10) to (15,15)
            Assert.Equal(Blue, dst[12, 11]);
        }
    }
}
