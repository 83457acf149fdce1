/*
 * Round-trips images through the file type found for the .bmpx extension, using the host's save
 * and open calls on temporary files. One test saves a 5x3 image, checks header fields and the
 * first stored pixel in the raw bytes, and reloads it. The other builds a minimal 32-bit file with
 * a 40-byte info header by hand and opens it.
 */
using System;
using System.IO;
using PaintDotNet;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P022Bmp32FileTypeTests
    {
        private static FileType Bmpx => TestHost.Loader.FindFileType("x.bmpx", true);

        [Fact]
        public void SaveThenLoadKeepsEveryBgraValue()
        {
            // Each pixel gets distinct channel values, with alpha running from 1 to 247, so a
            // swapped or dropped channel would show in the comparison.
            Surface src = TestHost.Image(5, 3, (x, y) => ColorBgra.FromBgra((byte)(50 * x), (byte)(90 * y), 7, (byte)(1 + 60 * x + 3 * y)));
            string path = Path.GetTempFileName() + ".bmpx";
            EffectHost.Save(Bmpx, src, path);
            byte[] file = File.ReadAllBytes(path);
            Surface back = EffectHost.Open(Bmpx, path);
            File.Delete(path);

            Assert.Equal(new byte[] { 0x42, 0x4D }, new[] { file[0], file[1] });
            // The size field at offset 2 holds 122 header bytes plus 4 bytes for each of the 15
            // pixels, 182 in all.
            Assert.Equal(122 + 5 * 3 * 4, BitConverter.ToInt32(file, 2));
            Assert.Equal(3, BitConverter.ToInt32(file, 30)); // BI_BITFIELDS
            Assert.Equal(src[0, 2].Bgra, BitConverter.ToUInt32(file, 122)); // bottom row first
            for (int y = 0; y < 3; y++)
                for (int x = 0; x < 5; x++) Assert.Equal(src[x, y], back[x, y]);
        }

        [Fact]
        public void LoadsABottomUp32BitFileWithTheBasicHeader()
        {
            byte[] f = new byte[54 + 8];
            f[0] = 0x42; f[1] = 0x4D;
            BitConverter.GetBytes(54).CopyTo(f, 10);
            BitConverter.GetBytes(40).CopyTo(f, 14);
            BitConverter.GetBytes(2).CopyTo(f, 18);  // width
            BitConverter.GetBytes(1).CopyTo(f, 22);  // height
            BitConverter.GetBytes((short)32).CopyTo(f, 28);
            // The offset field at 10 points the pixel data to byte 54; the single row is stored as
            // B, G, R, A for each pixel.
            new byte[] { 1, 2, 3, 200, 9, 8, 7, 100 }.CopyTo(f, 54);
            string path = Path.GetTempFileName() + ".bmpx";
            File.WriteAllBytes(path, f);
            Surface s = EffectHost.Open(Bmpx, path);
            File.Delete(path);
            Assert.Equal(ColorBgra.FromBgra(1, 2, 3, 200), s[0, 0]);
            Assert.Equal(ColorBgra.FromBgra(9, 8, 7, 100), s[1, 0]);
        }
    }
}
