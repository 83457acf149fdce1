/*
 * Round-trips palette images through three palette file types and checks what each one keeps. Each
 * image is 32 columns wide, with colours on even rows and quantise hints on odd rows. RoundTrip
 * saves to a temporary path, reads the bytes back, opens the file and deletes it. The full format
 * stores 1024 bytes and six bits of alpha, and the mini one 512 bytes, four bits per channel and
 * opaque alpha on load. The text one writes hex lines with full alpha and stops at an end marker.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PaintDotNet;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P134SynoVexTests
    {
        private static FileType Type(string name) => TestHost.Loader.FileTypes.First(f => f.Name == name);
        private static FileType Tpf => Type("Talvenor's Palette Format");
        private static FileType Mpf => Type("Talvenor's Palette Format, Mini");
        private static FileType Txt => Type("Talvenor's Palette Format, as PDN.txt palette");

        // Even rows: colours (alpha a(x)); odd rows: quantise hints 0, 85, 170, 255 in red.
        private static Surface Palette(int rows, System.Func<int, int, ColorBgra> colour) =>
            TestHost.Image(32, rows, (x, y) => y % 2 == 0 ? colour(x, y) : ColorBgra.FromBgr(0, 0, (byte)(85 * ((x + y) % 4))));

        private static Surface RoundTrip(FileType type, Surface image, out byte[] file)
        {
            string path = Path.GetTempFileName() + type.DefaultExtension;
            EffectHost.Save(type, image, path);
            file = File.ReadAllBytes(path);
            Surface back = EffectHost.Open(type, path);
            File.Delete(path);
            return back;
        }

        [Fact]
        public void TpfKeepsColoursAndHintsAndSixBitsOfAlpha()
        {
            // Alphas 200 and 2 in columns 1 and 2 test the rounding of six-bit alpha. Columns from
            // 3 onwards are opaque and must come back exactly.
            Surface src = Palette(16, (x, y) => ColorBgra.FromBgra((byte)(29 * x), (byte)(13 * x + y), (byte)(7 * x + 50 * y), (byte)(x == 1 ? 200 : x == 2 ? 2 : 255)));
            Surface back = RoundTrip(Tpf, src, out byte[] file);
            Assert.Equal(1024, file.Length);
            Assert.Equal(src[3, 2].R, file[35]); // red plane, entry 32 + 3
            Assert.Equal(203, back[1, 0].A); // (200 / 4 + 1) * 4 - 1
            // Alpha 2 reads back as 0, not the 3 that the formula above would give, so the lowest
            // step loads fully transparent.
            Assert.Equal(0, back[2, 0].A);
            for (int y = 0; y < 16; y++)
                for (int x = 3; x < 32; x++) Assert.Equal(src[x, y], back[x, y]);
        }

        [Fact]
        public void MpfKeepsFourBitsPerChannelAndLoadsOpaque()
        {
            // Every channel is a multiple of 17, the four-bit step, except the red of column 0
            // (254) and the alpha of column 1 (100). Only those two columns are left out of the
            // exact comparison; the hints 0, 85, 170 and 255 are multiples of 17 too.
            Surface src = Palette(16, (x, y) => ColorBgra.FromBgra((byte)(17 * (x % 16)), (byte)(17 * (y / 2)), (byte)(x == 0 ? 254 : 17 * (x / 2)), (byte)(x == 1 ? 100 : 255)));
            Surface back = RoundTrip(Mpf, src, out byte[] file);
            Assert.Equal(512, file.Length);
            Assert.Equal(238, back[0, 0].R); // 254 / 17 = 14
            Assert.Equal(255, back[1, 0].A);
            for (int y = 0; y < 16; y++)
                for (int x = 2; x < 32; x++) Assert.Equal(src[x, y], back[x, y]);
        }

        [Fact]
        public void TxtKeepsFullAlphaAndStopsAtTheEndMarker()
        {
            Surface src = Palette(4, (x, y) => ColorBgra.FromBgra((byte)(29 * x), (byte)(13 * x), (byte)(7 * x + y), (byte)(77 + x)));
            src[5, 1] = ColorBgra.FromBgr(255, 255, 0); // the end marker after entry 4
            Surface back = RoundTrip(Txt, src, out byte[] file);
            string[] entries = Encoding.ASCII.GetString(file).Split('\n').Select(l => l.Trim()).Where(l => l.Length == 8 && l[0] != ';').ToArray();
            // Each line is alpha, red, green and blue in hex, for example 4E = 78, 07 = 7 * 1, 0D
            // = 13 and 1D = 29 for column 1. Only columns 0 to 4 of row 0 are written, because the
            // marker at (5, 1) ends the list.
            Assert.Equal(new[] { "4D000000", "4E070D1D", "4F0E1A3A", "50152757", "511C3474" }, entries);
            // The loaded image is only two rows high: one colour row and its hint row.
            Assert.Equal(new System.Drawing.Size(32, 2), back.Size);
            for (int x = 0; x < 5; x++) Assert.Equal(src[x, 0], back[x, 0]);
            Assert.Equal(ColorBgra.FromBgr(255, 255, 0), back[5, 1]);
        }

        [Fact]
        public void TxtReadsHexLinesWithQuantiseCommentsAndSkipsOthers()
        {
            string path = Path.GetTempFileName() + ".txt";
            // Lines that start with ';' are skipped except ';|' lines, which carry a quantise
            // hint. The hint after the first colour shows as 170 below it, the next entry has no
            // hint and shows as 255, and 'short' is not eight characters long, so it is dropped.
            File.WriteAllText(path, "; comment\nFF112233\n;|02\n80AABBCC\nshort\n");
            Surface s = EffectHost.Open(Txt, path);
            File.Delete(path);
            Assert.Equal(ColorBgra.FromBgra(0x33, 0x22, 0x11, 0xFF), s[0, 0]);
            Assert.Equal(ColorBgra.FromBgra(0xCC, 0xBB, 0xAA, 0x80), s[1, 0]);
            Assert.Equal(ColorBgra.FromBgr(0, 0, 170), s[0, 1]);
            Assert.Equal(ColorBgra.FromBgr(0, 0, 255), s[1, 1]);
        }

        [Fact]
        public void SaveWidgetOpensOnTheHelpOfItsFormat()
        {
            // A default save token is made before the widget. The widget then reports the base
            // format's name and holds a single label whose help text is the mini format's own.
            Mpf.CreateDefaultSaveConfigToken();
            using (SaveConfigWidget w = Mpf.CreateSaveConfigWidget())
            {
                w.CreateControl();
                Assert.Equal("Talvenor's Palette Format", w.FileType.Name);
                Assert.StartsWith("Mini Tpf's are half size", w.Controls.OfType<Label>().Single().Text);
            }
        }
    }
}
