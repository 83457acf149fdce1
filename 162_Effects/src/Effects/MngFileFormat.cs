/*
 * Signature entry for MNG: an exact eight-byte prefix that differs from the PNG and JNG ones in
 * its first two bytes, so none of the three shadows another.
 */
namespace Effects
{
    class MngFileFormat : FileFormat
    {
        public override string[] ShortName => new string[] { "MNG" };
        public override string[] LongName  => new string[] { "MNG - Multiple-image Network Graphics format" };
        public override string[] MimeType  => new string[] { "video/x-mng" };
        public override string[] Extension => new string[] { ".mng" };

        public override byte[][] Signatures => new byte[][]
        {
            new byte[] { 8, 0x8A, 0x4D, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }
        };
    }
}
