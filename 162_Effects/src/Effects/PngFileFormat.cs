/*
 * Signature entry for PNG: one exact eight-byte prefix that shares its last four bytes with MNG
 * and JNG but differs in the first two.
 */
namespace Effects
{
    class PngFileFormat : FileFormat
    {
        public override string[] ShortName => new string[] { "PNG" };
        public override string[] LongName  => new string[] { "PNG - Portable Network Graphics format" };
        public override string[] MimeType  => new string[] { "image/png" };
        public override string[] Extension => new string[] { ".png" };

        public override byte[][] Signatures => new byte[][]
        {
            new byte[] { 8, 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }
        };
    }
}
