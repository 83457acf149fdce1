using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Xunit;

namespace PluginTests
{
    public class P099PDNPaletteTests
    {
        private const string Current = "PDN Current Image";

        // A PaletteHandler whose settings (beside its DLL, removed afterwards) name a fresh folder.
        private static void WithHandler(Action<object, string> body)
        {
            Type t = TestHost.Loader.Assemblies.First(a => a.GetName().Name == "099_PDNPalette").GetType("PDNPalette.PaletteHandler");
            string folder = Path.Combine(Path.GetTempPath(), "p099-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            object h = Activator.CreateInstance(t);
            try
            {
                t.GetProperty("PaletteFolder").SetValue(h, folder);
                body(h, folder);
            }
            finally
            {
                File.Delete(Path.Combine(Path.GetDirectoryName(t.Assembly.Location), "PDNPalette.xml"));
                Directory.Delete(folder, true);
            }
        }

        private static object Call(object h, string name, params object[] args) =>
            h.GetType().GetMethod(name, args.Select(a => a.GetType()).ToArray()).Invoke(h, args);

        // A 256-entry palette: the given colours, then the first one repeated.
        private static ColorPalette Palette(params Color[] colors)
        {
            ColorPalette p = new Bitmap(1, 1, PixelFormat.Format8bppIndexed).Palette;
            for (int i = 0; i < p.Entries.Length; i++) p.Entries[i] = colors[i < colors.Length ? i : 0];
            return p;
        }

        private static string[] Lines(string folder, string name) =>
            File.ReadAllLines(Path.Combine(folder, name + ".txt")).Where(l => !l.StartsWith(";")).ToArray();

        [Fact]
        public void SaveSortsByHueDropsDuplicatesAndLoadReadsItBack()
        {
            WithHandler((h, folder) =>
            {
                Call(h, "SavePalette", Palette(Color.Blue, Color.Red, Color.FromArgb(0, 0, 255, 0), Color.Lime, Color.Red), "Mine");
                Assert.Equal(new[] { "FFFF0000", "0000FF00", "FF00FF00", "FF0000FF" }, Lines(folder, "Mine"));
                Assert.Equal(new[] { "Mine" }, (string[])Call(h, "PaletteFiles"));
                ColorPalette p = (ColorPalette)Call(h, "LoadPalette", "Mine");
                Assert.Equal(Color.FromArgb(0, 0, 255, 0).ToArgb(), p.Entries[1].ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), p.Entries[3].ToArgb());
                Assert.Equal(Color.Black.ToArgb(), p.Entries[4].ToArgb());
            });
        }

        [Fact]
        public void OpaqueColourAndTransparentNextBrightnessAreBothKept()
        {
            // Grey 128 has value 50, grey 130 value 51: with a key step of 255 their keys met.
            WithHandler((h, folder) =>
            {
                Call(h, "SavePalette", Palette(Color.FromArgb(255, 128, 128, 128), Color.FromArgb(0, 130, 130, 130)), "Greys");
                Assert.Equal(new[] { "FF808080", "00828282" }, Lines(folder, "Greys"));
            });
        }

        [Fact]
        public void LoadSkipsCommentsAndBadLinesAndStopsAt96()
        {
            WithHandler((h, folder) =>
            {
                File.WriteAllLines(Path.Combine(folder, "Hand.txt"), new[] { "; note", "zz", "123456789", "ff102030", "80FFFFFF" }.Concat(Enumerable.Repeat("FF0000FF", 100)));
                ColorPalette p = (ColorPalette)Call(h, "LoadPalette", "Hand");
                Assert.Equal(unchecked((int)0xFF102030), p.Entries[0].ToArgb());
                Assert.Equal(unchecked((int)0x80FFFFFF), p.Entries[1].ToArgb());
                Assert.Equal(unchecked((int)0xFF0000FF), p.Entries[95].ToArgb());
                Assert.Equal(Color.Black.ToArgb(), p.Entries[96].ToArgb());
            });
        }

        [Fact]
        public void CurrentImagePaletteIsOverwrittenWithoutAsking()
        {
            WithHandler((h, folder) =>
            {
                Call(h, "SavePalette", Palette(Color.Red), Current);
                Call(h, "SavePalette", Palette(Color.Blue), Current);
                Assert.Equal(new[] { "FF0000FF" }, Lines(folder, Current));
            });
        }
    }
}
