using System;
using System.IO;
using System.Linq;
using PaintDotNet;
using PdnHost;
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

        // Export Frames (the button's count changed) asks for a file name in the save dialog, answered
        // here with walk.png in a new temporary folder; Export count 4 writes walk0..walk3.png, frame k
        // the layer alone where Time k/4 puts it on the path.
        [Fact]
        public void ExportFramesWritesOneNumberedPngATimeStep()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            try
            {
                Surface src = Corner();
                TestHost.AnswerSaveDialog(Path.Combine(dir, "walk.png"), () => TestHost.Run(Name, src, "Amount2=0.5,0", "Amount3=0.5,0.5", "Amount7=4", "Amount8=1"));
                Assert.Equal(new[] { "walk0.png", "walk1.png", "walk2.png", "walk3.png" }, Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n));
                for (int k = 0; k < 4; k++)
                {
                    Surface frame = EffectHost.LoadImage(Path.Combine(dir, "walk" + k + ".png"));
                    Surface atTime = TestHost.Run(Name, src, "Amount2=0.5,0", "Amount3=0.5,0.5", "Amount4=" + k / 4.0);
                    for (int y = 0; y < 20; y++)
                        for (int x = 0; x < 20; x++)
                            Assert.Equal(atTime[x, y].A == 0 ? 0 : atTime[x, y].Bgra, frame[x, y].A == 0 ? 0 : frame[x, y].Bgra);
                    if (k == 0) Assert.Equal(src[3, 3], frame[3, 3]);
                    if (k == 3) Assert.Equal(0, frame[0, 0].A);
                }
            }
            finally { Directory.Delete(dir, true); }
        }
    }
}
