using System.Diagnostics;
using System.IO;
using PaintDotNet;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P048ListOfPalettesTests
    {
        private static readonly ColorBgra Back = ColorBgra.FromBgr(10, 20, 30);

        [Fact]
        public void WithNoPaletteFolderTheImageIsOnlyTheBackColour()
        {
            // The code looks for the palettes folder under the user files folder, which does not exist here.
            Surface dst = TestHost.Run("List of Palettes", TestHost.Gradient(40, 20), null, ColorBgra.Black, Back);
            for (int y = 0; y < 20; y += 5)
                for (int x = 0; x < 40; x += 7) Assert.Equal(Back, dst[x, y]);
        }

        [Fact]
        public void TheHostDrawsEachPaletteOfTheUserFolderInABorderedBox()
        {
            // The part reads <Personal>\paint.net User Files\Palettes\ (Personal is HOME under Mono): the host is
            // started on a HOME that holds two palettes. 400x250: two boxes a row, at x 15 and 205, y 30,
            // 10 px cells from 10 px in; the border in the primary colour, the rest in the back colour.
            string home = Path.Combine(Path.GetTempPath(), "p048-" + Path.GetRandomFileName());
            string folder = Path.Combine(home, "paint.net User Files", "Palettes");
            string input = Path.Combine(home, "in.png"), output = Path.Combine(home, "out.png");
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllLines(Path.Combine(folder, "Warm.txt"), new[] { "; comment", "FFFF0000", "FF00FF00" });
                File.WriteAllLines(Path.Combine(folder, "Cool.txt"), new[] { "FF0000FF" });
                EffectHost.SavePng(TestHost.Gradient(400, 250), input);
                string exe = Path.Combine(Path.GetDirectoryName(typeof(EffectHost).Assembly.Location), "PdnHost.exe");
                ProcessStartInfo start = new ProcessStartInfo("mono", $"\"{exe}\" run \"List of Palettes\" \"{input}\" \"{output}\" --secondary #1E140A") { UseShellExecute = false };
                start.EnvironmentVariables["HOME"] = home;
                start.EnvironmentVariables["MONO_IOMAP"] = "all";
                using (Process host = Process.Start(start)) { host.WaitForExit(); Assert.Equal(0, host.ExitCode); }
                Surface dst = EffectHost.LoadImage(output);
                int warm = dst[30, 41] == ColorBgra.FromBgr(0, 0, 255) ? 0 : 190; // the folder's order is the file system's
                Assert.Equal(ColorBgra.FromBgr(0, 0, 255), dst[30 + warm, 41]);
                Assert.Equal(ColorBgra.FromBgr(0, 255, 0), dst[40 + warm, 41]);
                Assert.Equal(ColorBgra.FromBgr(255, 0, 0), dst[220 - warm, 41]);
                Assert.Equal(ColorBgra.Black, dst[15, 60]);
                Assert.Equal(ColorBgra.Black, dst[205, 60]);
                Assert.Equal(Back, dst[200, 60]);
            }
            finally { Directory.Delete(home, true); }
        }

        [Fact]
        public void AnImageNarrowerThanOnePaletteSlotDrawsNoBoxAndTheRunEnds()
        {
            // 150 px is under one 190 px slot: no palette fits a row, so none is drawn (the status line asks for a larger canvas).
            string home = Path.Combine(Path.GetTempPath(), "p048-" + Path.GetRandomFileName());
            string folder = Path.Combine(home, "paint.net User Files", "Palettes");
            string input = Path.Combine(home, "in.png"), output = Path.Combine(home, "out.png");
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllLines(Path.Combine(folder, "Warm.txt"), new[] { "FFFF0000" });
                EffectHost.SavePng(TestHost.Gradient(150, 250), input);
                string exe = Path.Combine(Path.GetDirectoryName(typeof(EffectHost).Assembly.Location), "PdnHost.exe");
                ProcessStartInfo start = new ProcessStartInfo("mono", $"\"{exe}\" run \"List of Palettes\" \"{input}\" \"{output}\" --secondary #1E140A") { UseShellExecute = false };
                start.EnvironmentVariables["HOME"] = home;
                start.EnvironmentVariables["MONO_IOMAP"] = "all";
                using (Process host = Process.Start(start)) { host.WaitForExit(); Assert.Equal(0, host.ExitCode); }
                Assert.Equal(Back, EffectHost.LoadImage(output)[75, 41]);
            }
            finally { Directory.Delete(home, true); }
        }
    }
}
