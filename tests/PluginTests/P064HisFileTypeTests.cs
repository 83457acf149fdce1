/*
 * Exercises the HIS file type, found by the ".his" extension. Saving greys writes 16-bit values
 * after a 154-byte header. Loading stretches the data between 0 and its maximum and stores that
 * window in the document metadata, and saving again reuses the stored window. Hand-built headers
 * check 32-bit data, a file shorter than its header, and a window wide enough to reach past 65535.
 */
using System;
using System.IO;
using System.Linq;
using PaintDotNet;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P064HisFileTypeTests
    {
        private static FileType His => TestHost.Loader.FindFileType("x.his", true);

        private static Surface Greys(params int[] g) => TestHost.Image(g.Length, 1, (x, y) => ColorBgra.FromBgr((byte)g[x], (byte)g[x], (byte)g[x]));

        /// <summary>
        /// Reads every 16-bit value after the 154-byte header; for example, a 162-byte file gives 4
        /// values.
        /// </summary>
        private static ushort[] Data(byte[] file) => Enumerable.Range(0, (file.Length - 154) / 2).Select(i => BitConverter.ToUInt16(file, 154 + 2 * i)).ToArray();

        private static Document Load(byte[] file) => His.Load(new MemoryStream(file));

        [Fact]
        public void SaveThenLoadWindowsTheGreysAndKeepsTheWindowToSaveThemBack()
        {
            // No window in the document: 229 wide about 127 maps grey g to 229g/255 + 13.
            string path = Path.GetTempFileName() + ".his";
            EffectHost.Save(His, Greys(0, 100, 200, 255), path);
            byte[] file = File.ReadAllBytes(path);
            File.Delete(path);
            // 100 gives 229 * 100 / 255 + 13 = 102.8, stored as 103, and 255 gives 229 + 13 = 242.
            Assert.Equal(new ushort[] { 13, 103, 193, 242 }, Data(file));
            Assert.Equal(4, BitConverter.ToUInt16(file, 16)); // Brx: the width

            // Loading windows from 0 to the maximum (242) and stores that window.
            Document doc = Load(file);
            // The stored width equals the largest value in the file, 242, since the window starts
            // at 0.
            Assert.Equal("242", doc.Metadata.GetUserValue("WindowWidth"));
            // The level is the middle of the window 0 to 242, that is 121.
            Assert.Equal("121", doc.Metadata.GetUserValue("WindowLevel"));
            Surface s = ((BitmapLayer)doc.Layers[0]).Surface;
            // Stretching 0 to 242 onto 0 to 255 gives 13 * 255 / 242 = 13.7, read as 14; 103 gives
            // 108.5, read as 109; 242 gives 255.
            Assert.Equal(new[] { 14, 109, 203, 255 }, Enumerable.Range(0, 4).Select(x => (int)s[x, 0].G));

            // Saved again, the stored window gives back the same values.
            MemoryStream again = new MemoryStream();
            His.Save(doc, again, null, new Surface(4, 1), null, false);
            Assert.Equal(new ushort[] { 13, 103, 193, 242 }, Data(again.ToArray()));
        }

        // A 68-byte header (type 0x7000, sizes 68 and 86, corners 1,1..cols,1, one frame, number type) and 86 bytes of image header.
        private static byte[] Header(int cols, int typeOfNumbers)
        {
            byte[] h = new byte[154];
            // The eleven values are written as 16-bit words from offset 0, so cols lands at offset
            // 16 and the frame count at 20.
            new[] { 0x7000, 68, 0, 0, 0, 86, 1, 1, cols, 1, 1 }.Select((v, i) => BitConverter.GetBytes((ushort)v)).SelectMany(b => b).ToArray().CopyTo(h, 0);
            // Offset 32 holds the number type; it is 4 in one test and 32 in another.
            BitConverter.GetBytes((ushort)typeOfNumbers).CopyTo(h, 32);
            return h;
        }

        [Fact]
        public void ThirtyTwoBitDataIsStretchedToSixteenBits()
        {
            // Appends three 32-bit values after the header, one per column.
            byte[] file = Header(3, 32).Concat(new uint[] { 1000, 3000, 5000 }.SelectMany(BitConverter.GetBytes)).ToArray();
            Surface s = ((BitmapLayer)Load(file).Layers[0]).Surface;
            // 1000, 3000 and 5000 stretched between their minimum and maximum give 0, about half
            // of 255, and 255.
            Assert.Equal(new[] { 0, 128, 255 }, Enumerable.Range(0, 3).Select(x => (int)s[x, 0].R));
        }

        [Fact]
        public void AFileShorterThanItsHeaderSaysIsRefused()
        {
            // The header declares 3 columns but only 4 data bytes follow, so reading runs past the
            // end.
            Assert.Throws<EndOfStreamException>(() => Load(Header(3, 4).Concat(new byte[4]).ToArray()));
        }

        [Fact]
        public void AWindowPastSixteenBitsSavesWhiteAsTheTopValue()
        {
            // Window 65536 wide about 32768 runs 0..65536: white is held at 65535 instead of wrapping to 0.
            string path = Path.GetTempFileName() + ".his";
            EffectHost.Save(His, Greys(0, 255), path);
            Document doc = Load(File.ReadAllBytes(path));
            File.Delete(path);
            // The window from 32768 - 32768 = 0 to 65536 maps white to 65536, which does not fit
            // in 16 bits.
            doc.Metadata.SetUserValue("WindowWidth", "65536");
            doc.Metadata.SetUserValue("WindowLevel", "32768");
            MemoryStream again = new MemoryStream();
            His.Save(doc, again, null, new Surface(2, 1), null, false);
            // Entry 1 is the white pixel, which must be held at 65535.
            Assert.Equal(65535, Data(again.ToArray())[1]);
        }
    }
}
