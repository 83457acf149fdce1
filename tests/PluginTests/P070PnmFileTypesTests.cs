/*
 * Round-trips small images through the Netpbm file types (PBM, PGM, PPM, PAM) using the host's
 * save and open calls. Save writes a temporary file named by extension with option strings such as
 * "PlainOrRaw=Raw", reads the bytes back and deletes the file; Open does the reverse. Files are
 * compared as Latin-1 text, so header text and binary samples are checked in one string, and pixel
 * values are checked again after reloading. Further tests cover option locking on the PAM save
 * token, header comments, 16-bit samples, and refusal of bad or short files.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using PaintDotNet;
using PaintDotNet.PropertySystem;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P070PnmFileTypesTests
    {
        private static string Latin1(byte[] bytes) => new string(bytes.Select(b => (char)b).ToArray());

        private static byte[] Save(Surface image, string ext, params string[] values)
        {
            string path = Path.GetTempFileName() + "." + ext;
            // The values are option assignments applied to the save token. FindFileType takes true
            // here, while Open passes false.
            EffectHost.Save(TestHost.Loader.FindFileType(path, true), image, path, values);
            byte[] file = File.ReadAllBytes(path);
            File.Delete(path);
            return file;
        }

        private static Surface Open(byte[] file, string ext)
        {
            string path = Path.GetTempFileName() + "." + ext;
            File.WriteAllBytes(path, file);
            try { return EffectHost.Open(TestHost.Loader.FindFileType(path, false), path); }
            finally { File.Delete(path); }
        }

        [Theory]
        [InlineData("pbm", "Plain", "P1\n4 1\n1 0 1 0\n", new[] { 0, 255, 0, 255 })] // 1 is black; greys split at 128
        [InlineData("pbm", "Raw", "P4\n4 1\n\u00a0", new[] { 0, 255, 0, 255 })]
        [InlineData("pgm", "Plain", "P2\n4 1\n255\n0 255 100 200\n", new[] { 0, 255, 100, 200 })]
        [InlineData("pgm", "Raw", "P5\n4 1\n255\n\u0000\u00ff\u0064\u00c8", new[] { 0, 255, 100, 200 })]
        [InlineData("ppm", "Plain", "P3\n4 1\n255\n0 0 0 255 255 255 100 100 100 200 200 200\n", new[] { 0, 255, 100, 200 })]
        [InlineData("ppm", "Raw", "P6\n4 1\n255\n\u0000\u0000\u0000\u00ff\u00ff\u00ff\u0064\u0064\u0064\u00c8\u00c8\u00c8", new[] { 0, 255, 100, 200 })]
        public void SavesPlainOrRawAndLoadsItBack(string ext, string plainOrRaw, string expected, int[] greys)
        {
            // The source greys are 0, 255, 100 and 200. For PBM they split at 128: 0 and 100 are
            // dark and written as 1, giving 1 0 1 0 in plain form. Raw packs these bits high-first
            // as 1010 0000, a single byte 0xA0. Loading reads back 0, 255, 0, 255.
            int[] g = { 0, 255, 100, 200 };
            byte[] file = Save(TestHost.Image(4, 1, (x, y) => ColorBgra.FromBgr((byte)g[x], (byte)g[x], (byte)g[x])), ext, "PlainOrRaw=" + plainOrRaw);
            Assert.Equal(expected, Latin1(file));
            Surface back = Open(file, ext);
            Assert.Equal(greys, Enumerable.Range(0, 4).Select(x => (int)back[x, 0].R));
        }

        [Fact]
        public void PamKeepsColourAndAlphaAtSixteenBits()
        {
            Surface src = TestHost.Image(2, 1, (x, y) => x == 0 ? ColorBgra.FromBgra(30, 20, 10, 128) : ColorBgra.FromBgra(255, 0, 7, 1));
            byte[] file = Save(src, "pam", "MaxChannelValue=65535");
            // Samples are 16-bit big-endian values scaled by 257 (65535 / 255), in R, G, B, A
            // order. R 10 becomes 2570 = 0x0A0A and G 20 becomes 0x1414. Reloading divides back to
            // the original bytes, including alpha 1.
            Assert.StartsWith("P7\nWIDTH 2\nHEIGHT 1\nDEPTH 4\nMAXVAL 65535\nTUPLTYPE RGB_ALPHA\nENDHDR\n\u000a\u000a\u0014\u0014", Latin1(file)); // 10 * 257, 20 * 257
            Surface back = Open(file, "pam");
            Assert.Equal(src[0, 0], back[0, 0]);
            Assert.Equal(src[1, 0], back[1, 0]);
        }

        [Fact]
        public void AModelWithoutAlphaLaysPixelsOverTheBackgroundColour()
        {
            Surface src = TestHost.Image(1, 1, (x, y) => ColorBgra.FromBgra(0, 0, 255, 0));
            // The pixel is red with alpha 0, so laid over #102030 it contributes nothing, and the
            // PPM holds the background's 16 32 48. The black-and-white PAM writes a single sample
            // of 1.
            Assert.EndsWith("\n16 32 48\n", Latin1(Save(src, "ppm", "PlainOrRaw=Plain", "BackgroundColor=#102030")));
            Assert.Equal("P7\nWIDTH 1\nHEIGHT 1\nDEPTH 1\nMAXVAL 1\nTUPLTYPE BLACKANDWHITE\nENDHDR\n\u0001", Latin1(Save(src, "pam", "ColorModel=BlackAndWhite")));
        }

        [Fact]
        public void MaxValueIsLockedForBlackAndWhiteAndBackgroundForAlphaModels()
        {
            // The default PAM token starts with BackgroundColor locked and MaxChannelValue free.
            // Setting ColorModel to the enum's BlackAndWhite member, found by reflection, swaps
            // both locks.
            PropertyCollection props = ((PropertyBasedSaveConfigToken)TestHost.Loader.FindFileType("x.pam", true).CreateDefaultSaveConfigToken()).Properties;
            Assert.True(props["BackgroundColor"].ReadOnly);
            Assert.False(props["MaxChannelValue"].ReadOnly);
            props["ColorModel"].Value = props["ColorModel"].Value.GetType().GetField("BlackAndWhite").GetValue(null);
            Assert.True(props["MaxChannelValue"].ReadOnly);
            Assert.False(props["BackgroundColor"].ReadOnly);
        }

        [Fact]
        public void LoadsCommentsPackedPlainBitsSixteenBitSamplesAndPamWhiteAsOne()
        {
            Surface pbm = Open(Encoding.ASCII.GetBytes("P1\n# a comment\n3 1\n101"), "pbm");
            Assert.Equal(new[] { 0, 255, 0 }, Enumerable.Range(0, 3).Select(x => (int)pbm[x, 0].G));
            // A MAXVAL above 255 means two bytes per sample. Bytes 1, 244 give 500 of 1000, which
            // scales to 127.5 of 255 and reads back as 128. The header here sits on one line,
            // separated by spaces.
            Surface pgm = Open(Encoding.ASCII.GetBytes("P5 1 1 1000\n").Concat(new byte[] { 1, 244 }).ToArray(), "pgm"); // 500 of 1000
            Assert.Equal(128, pgm[0, 0].B);
            Surface pam = Open(Encoding.ASCII.GetBytes("P7\nWIDTH 2\nHEIGHT 1\nDEPTH 1\nMAXVAL 1\nTUPLTYPE BLACKANDWHITE\nENDHDR\n\u0001\u0000"), "pam");
            // In a PAM BLACKANDWHITE tuple 1 is white and 0 is black, the reverse of PBM's 1 for
            // black.
            Assert.Equal(new[] { ColorBgra.White, ColorBgra.Black }, new[] { pam[0, 0], pam[1, 0] });
        }

        [Fact]
        public void NotANetpbmFileOrAShortOneIsRefused()
        {
            // A wrong magic number fails with FormatException. A P6 header for 2 pixels needs 6
            // sample bytes but only 3 follow, so reading fails with EndOfStreamException.
            Assert.Throws<FormatException>(() => Open(Encoding.ASCII.GetBytes("Q5 1 1 255\n\u0000"), "pgm"));
            Assert.Throws<EndOfStreamException>(() => Open(Encoding.ASCII.GetBytes("P6 2 1 255\n\u0000\u0000\u0000"), "ppm"));
        }
    }
}
