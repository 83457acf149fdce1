/*
 * Two TGA entries: V1 has no pattern, and V2 checks bytes near the stream end.
 */
namespace Effects
{
    /// <summary>
    /// CheckSignature returns -1 at once for null patterns, so FileFormatFromSignature never
    /// returns this entry.
    /// </summary>
    class TgaV1FileFormat : FileFormat
    {
        public override string[] ShortName => new string[] { "TGA-V1" };
        public override string[] LongName  => new string[] { "TGA - Truevision Graphics Adapter V1.0 format" };
        public override string[] MimeType  => null;
        public override string[] Extension => new string[] { ".tga" };

        // TGA V1 has no signature, TGA V2 does.
        public override byte[][] Signatures => null;
    }

    class TgaV2FileFormat : FileFormat
    {
        public override string[] ShortName => new string[] { "TGA-V2" };
        public override string[] LongName  => new string[] { "TGA - Truevision Graphics Adapter V2.0 format" };
        public override string[] MimeType  => null;
        public override string[] Extension => new string[] { ".tga" };

        /// <summary>
        /// 0x72 is CEND with count 18, which moves the stream to 18 bytes before its end. A stream
        /// shorter than 18 bytes gets a negative Position, which throws, and the test yields -1.
        /// </summary>
        public override byte[][] Signatures => new byte[][]
        {
            new byte[] { 0x72, 0x12, 0x54, 0x52, 0x55, 0x45, 0x56, 0x49, 0x53, 0x49, 0x4F, 0x4E, 0x2D, 0x58, 0x46, 0x49, 0x4C, 0x45, 0x2E, 0x00 }
        };
    }
}
