using System;
using System.IO;
using System.Linq;
using System.Text;
using PaintDotNet;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P034DicomFileTypeTests
    {
        // One element: tag, then (explicit VR) the VR and a 2-byte length (OW: 2 zero bytes and a 4-byte one),
        // or (vr null, implicit VR) a 4-byte length.
        private static byte[] El(int group, int element, string vr, byte[] value, uint? length = null)
        {
            var head = BitConverter.GetBytes((ushort)group).Concat(BitConverter.GetBytes((ushort)element));
            head = vr == null ? head.Concat(BitConverter.GetBytes(length ?? (uint)value.Length))
                : head.Concat(Encoding.ASCII.GetBytes(vr)).Concat(vr == "OW" ? new byte[2].Concat(BitConverter.GetBytes(value.Length)) : BitConverter.GetBytes((ushort)value.Length));
            return head.Concat(value).ToArray();
        }

        private static byte[] US(int v) => BitConverter.GetBytes((ushort)v);

        private static Surface Open(byte[] file)
        {
            string path = Path.GetTempFileName() + ".dcm";
            File.WriteAllBytes(path, file);
            try { return EffectHost.Open(TestHost.Loader.FindFileType(path, false), path); }
            finally { File.Delete(path); }
        }

        [Fact]
        public void ExplicitSixteenBitImageIsWindowedFromZeroToItsMaximum()
        {
            // Preamble, "DICM", group 2 naming explicit VR little endian, then a 3x1 CT image of 16-bit values.
            byte[] file = new byte[128].Concat(Encoding.ASCII.GetBytes("DICM"))
                .Concat(El(2, 0x10, "UI", Encoding.ASCII.GetBytes("1.2.840.10008.1.2.1\0")))
                .Concat(El(8, 0x60, "CS", Encoding.ASCII.GetBytes("CT"))).Concat(El(0x28, 0x10, "US", US(1)))
                .Concat(El(0x28, 0x11, "US", US(3))).Concat(El(0x28, 0x100, "US", US(16)))
                .Concat(El(0x7FE0, 0x10, "OW", US(1000).Concat(US(4000)).Concat(US(2000)).ToArray())).ToArray();
            Surface s = Open(file);
            Assert.Equal(new[] { 64, 255, 128 }, Enumerable.Range(0, 3).Select(x => (int)s[x, 0].R));
            Assert.Equal(ColorBgra.FromBgr(64, 64, 64), s[0, 0]);
        }

        [Fact]
        public void ImplicitDataSetWithoutHeaderSkipsSequencesAndScalesEightBits()
        {
            // No preamble: the data set starts at byte 0 in implicit VR; a sequence of undefined length comes first.
            byte[] item = El(0xFFFE, 0xE000, null, new byte[0], 0xFFFFFFFF).Concat(El(8, 0x1150, null, new byte[4]))
                .Concat(El(0xFFFE, 0xE00D, null, new byte[0])).ToArray();
            byte[] file = El(8, 0x60, null, Encoding.ASCII.GetBytes("MR"))
                .Concat(El(8, 0x1140, null, new byte[0], 0xFFFFFFFF)).Concat(item).Concat(El(0xFFFE, 0xE0DD, null, new byte[0]))
                .Concat(El(0x28, 0x10, null, US(1))).Concat(El(0x28, 0x11, null, US(2))).Concat(El(0x28, 0x100, null, US(8)))
                .Concat(El(0x7FE0, 0x10, null, new byte[] { 100, 200 })).ToArray();
            Surface s = Open(file);
            Assert.Equal(new[] { 128, 255 }, new[] { (int)s[0, 0].G, (int)s[1, 0].G });
        }
    }
}
