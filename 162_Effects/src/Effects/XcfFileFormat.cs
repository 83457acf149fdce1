/*
 * Identifies XCF versions by a fourteen-byte leading sequence. The first nine bytes, which all
 * five patterns share, serve as the last fallback.
 */
namespace Effects
{
    class XcfFileFormat : FileFormat
    {
        public override string[] ShortName => new string[] { "XCF-V0", "XCF-V1", "XCF-V2", "XCF-V3", "XCF-?" };
        public override string[] LongName  => new string[] { "XCF - Gimp native image format V0", "XCF - Gimp native image format V1", "XCF - Gimp native image format V2", "XCF - Gimp native image format V3", "XCF - Gimp native image format V?" };
        public override string[] MimeType  => null;
        public override string[] Extension => new string[] { ".xcf", ".xcf", ".xcf", ".xcf", ".xcf" };

        /// <summary>
        /// Patterns 0-3 differ only in bytes 9-12. Since CheckSignature stops at the first matching
        /// index, the nine-byte prefix must stay last or it would hide the versioned patterns.
        /// </summary>
        public override byte[][] Signatures => new byte[][]
        {
            new byte[] { 14, 0x67, 0x69, 0x6D, 0x70, 0x20, 0x78, 0x63, 0x66, 0x20, 0x66, 0x69, 0x6C, 0x65, 0x00 },
            new byte[] { 14, 0x67, 0x69, 0x6D, 0x70, 0x20, 0x78, 0x63, 0x66, 0x20, 0x76, 0x30, 0x30, 0x31, 0x00 },
            new byte[] { 14, 0x67, 0x69, 0x6D, 0x70, 0x20, 0x78, 0x63, 0x66, 0x20, 0x76, 0x30, 0x30, 0x32, 0x00 },
            new byte[] { 14, 0x67, 0x69, 0x6D, 0x70, 0x20, 0x78, 0x63, 0x66, 0x20, 0x76, 0x30, 0x30, 0x33, 0x00 },
            new byte[] { 9, 0x67, 0x69, 0x6D, 0x70, 0x20, 0x78, 0x63, 0x66, 0x20 }
        };
    }
}
