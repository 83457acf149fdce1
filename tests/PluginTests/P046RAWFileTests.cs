using System;
using System.Collections.Generic;
using System.IO;
using PaintDotNet;
using PdnHost;
using Xunit;

namespace PluginTests
{
    // The part writes its dcraw.exe to a "\"-joined path: run with MONO_IOMAP=all (as .ci/run does).
    public class P046RAWFileTests
    {
        // A 24x24 DNG of linear 8-bit RGB (one IFD: size, 3x8 bits at 110, LinearRaw, data at 116, 3 samples,
        // data length, DNGVersion 1.4): the left half white, the right half black.
        private static byte[] Dng()
        {
            List<byte> f = new List<byte> { 0x49, 0x49, 42, 0, 8, 0, 0, 0, 8, 0 };
            void Entry(int tag, int type, int count, int value)
            {
                f.AddRange(BitConverter.GetBytes((ushort)tag));
                f.AddRange(BitConverter.GetBytes((ushort)type));
                f.AddRange(BitConverter.GetBytes(count));
                f.AddRange(BitConverter.GetBytes(value));
            }
            Entry(256, 4, 1, 24); Entry(257, 4, 1, 24); Entry(258, 3, 3, 110); Entry(262, 3, 1, 34892);
            Entry(273, 4, 1, 116); Entry(277, 3, 1, 3); Entry(279, 4, 1, 24 * 24 * 3); Entry(50706, 1, 4, 0x401);
            f.AddRange(new byte[] { 0, 0, 0, 0, 8, 0, 8, 0, 8, 0 });
            for (int i = 0; i < 24 * 24 * 3; i++) f.Add((byte)(i / 3 % 24 < 12 ? 255 : 0));
            return f.ToArray();
        }

        private static Surface Open(byte[] file)
        {
            string path = Path.GetTempFileName() + ".dng";
            File.WriteAllBytes(path, file);
            try { return EffectHost.Open(TestHost.Loader.FindFileType(path, false), path); }
            finally { File.Delete(path); }
        }

        [Fact]
        public void DcrawDecodesTheDngIntoTheDocument()
        {
            Surface s = Open(Dng());
            Assert.Equal(24, s.Width);
            Assert.Equal(24, s.Height);
            Assert.Equal(ColorBgra.White, s[11, 5]);
            Assert.Equal(ColorBgra.Black, s[12, 5]);
            Assert.Equal(ColorBgra.Black, s[23, 23]);
        }

        [Fact]
        public void AFileDcrawCannotReadFailsToLoad()
        {
            Assert.ThrowsAny<Exception>(() => Open(new byte[64]));
        }
    }
}
