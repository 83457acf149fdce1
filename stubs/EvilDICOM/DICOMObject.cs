// Stand-in for EvilDICOM's DICOMObject: reads a DICOM file (preamble, "DICM", the explicit little endian
// group 2, then the data set in implicit or explicit VR little endian) and keeps its top-level elements.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using EvilDICOM.Core.Enums;
using EvilDICOM.Core.Selection;

namespace EvilDICOM.Core
{
    public class DICOMObject
    {
        private const uint PixelDataTag = 0x7FE00010;
        private const uint TransferSyntaxTag = 0x00020010;
        private const uint ItemTag = 0xFFFEE000, ItemDelimitationTag = 0xFFFEE00D, SequenceDelimitationTag = 0xFFFEE0DD;
        private const uint Undefined = 0xFFFFFFFF;

        // VRs whose length is a 4-byte field after 2 reserved bytes in explicit VR.
        private static readonly string[] LongVRs = { "OB", "OD", "OF", "OL", "OV", "OW", "SQ", "SV", "UC", "UN", "UR", "UT", "UV" };

        private readonly Dictionary<uint, byte[]> elements = new Dictionary<uint, byte[]>();

        public DICOMObject() { }

        /// <summary>The pixel data (7FE0,0010) as it lies in the file.</summary>
        public Stream PixelStream => new MemoryStream(Find(PixelDataTag) ?? new byte[0], false);

        public DICOMSelector GetSelector() => new DICOMSelector(this);

        /// <summary>The value of a top-level element (tag = group &lt;&lt; 16 | element), or null.</summary>
        public byte[] Find(uint tag) => elements.TryGetValue(tag, out byte[] v) ? v : null;

        /// <summary>
        /// Reads a DICOM file. With a file meta header the syntax it names is used; without one
        /// (no "DICM" after the 128-byte preamble) the data set starts at byte 0 in trySyntax.
        /// </summary>
        public static DICOMObject Read(byte[] objectBytes, TransferSyntax trySyntax = TransferSyntax.EXPLICIT_VR_LITTLE_ENDIAN)
        {
            DICOMObject dicom = new DICOMObject();
            using (BinaryReader r = new BinaryReader(new MemoryStream(objectBytes, false)))
            {
                TransferSyntax syntax = trySyntax;
                if (objectBytes.Length >= 132 && Encoding.ASCII.GetString(objectBytes, 128, 4) == "DICM")
                {
                    r.BaseStream.Position = 132;
                    while (r.BaseStream.Length - r.BaseStream.Position >= 8 && PeekGroup(r) == 0x0002)
                        dicom.ReadElement(r, true, true);
                    if (dicom.Find(TransferSyntaxTag) is byte[] uid)
                        syntax = FromUid(Encoding.ASCII.GetString(uid).Trim(' ', '\0'));
                }
                if (syntax == TransferSyntax.EXPLICIT_VR_BIG_ENDIAN)
                    throw new NotSupportedException("Explicit VR big endian data sets are not read.");

                bool explicitVr = syntax == TransferSyntax.EXPLICIT_VR_LITTLE_ENDIAN;
                while (r.BaseStream.Length - r.BaseStream.Position >= 8)
                    dicom.ReadElement(r, explicitVr, true);
            }
            return dicom;
        }

        /// <summary>Implicit VR little endian is 1.2.840.10008.1.2, big endian 1.2.840.10008.1.2.2; every other
        /// syntax encodes its data set in explicit VR little endian.</summary>
        private static TransferSyntax FromUid(string uid)
        {
            switch (uid)
            {
                case "1.2.840.10008.1.2": return TransferSyntax.IMPLICIT_VR_LITTLE_ENDIAN;
                case "1.2.840.10008.1.2.2": return TransferSyntax.EXPLICIT_VR_BIG_ENDIAN;
                default: return TransferSyntax.EXPLICIT_VR_LITTLE_ENDIAN;
            }
        }

        private static ushort PeekGroup(BinaryReader r)
        {
            ushort group = r.ReadUInt16();
            r.BaseStream.Position -= 2;
            return group;
        }

        private static uint ReadTag(BinaryReader r) => (uint)r.ReadUInt16() << 16 | r.ReadUInt16();

        /// <summary>Reads one element and keeps it when keep is set; returns its tag. An element of
        /// undefined length (a sequence, or encapsulated pixel data) is read through its items.</summary>
        private uint ReadElement(BinaryReader r, bool explicitVr, bool keep)
        {
            uint tag = ReadTag(r);
            uint length;
            if (tag >> 16 == 0xFFFE)
                length = r.ReadUInt32();
            else if (explicitVr)
            {
                string vr = Encoding.ASCII.GetString(r.ReadBytes(2));
                if (LongVRs.Contains(vr)) { r.ReadUInt16(); length = r.ReadUInt32(); }
                else length = r.ReadUInt16();
            }
            else
                length = r.ReadUInt32();

            if (length == Undefined)
            {
                SkipItems(r, explicitVr);
                return tag;
            }
            byte[] value = r.ReadBytes((int)length);
            if (keep && tag >> 16 != 0xFFFE) elements[tag] = value;
            return tag;
        }

        /// <summary>Items up to the sequence delimitation; an item of undefined length holds a data set up to its delimitation.</summary>
        private void SkipItems(BinaryReader r, bool explicitVr)
        {
            while (r.BaseStream.Position < r.BaseStream.Length)
            {
                uint tag = ReadTag(r);
                uint length = r.ReadUInt32();
                if (tag == SequenceDelimitationTag) return;
                if (tag == ItemTag && length == Undefined)
                {
                    while (r.BaseStream.Position < r.BaseStream.Length && ReadElement(r, explicitVr, false) != ItemDelimitationTag) { }
                }
                else
                    r.BaseStream.Position += length;
            }
        }
    }
}
