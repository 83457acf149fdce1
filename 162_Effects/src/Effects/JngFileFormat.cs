/*
 * Signature entry for JNG: an exact eight-byte prefix that shares its last four bytes with the PNG
 * and MNG prefixes but differs in the first two.
 */
namespace Effects
{
    class JngFileFormat : FileFormat
    {
        public override string[] ShortName => new string[] { "JNG" };
        public override string[] LongName  => new string[] { "JNG - JPEG Network Graphics format" };
        public override string[] MimeType  => new string[] { "image/x-jng" };
        public override string[] Extension => new string[] { ".jng" };

        public override byte[][] Signatures => new byte[][]
        {
            new byte[] { 8, 0x8B, 0x4A, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }
        };
    }
}
