/*
 * Matches six leading bytes that differ from PsbFileFormat's only in the last one, so any stream
 * matches at most one of the two.
 */
namespace Effects
{
    class PsdFileFormat : FileFormat
    {
        public override string[] ShortName => new string[] { "PSD" };
        public override string[] LongName  => new string[] { "PSD - Photoshop native image format V1" };
        public override string[] MimeType  => null;
        public override string[] Extension => new string[] { ".psd" };

        public override byte[][] Signatures => new byte[][]
        {
            new byte[] { 6, 0x38, 0x42, 0x50, 0x53, 0x0, 0x1 }
        };
    }
}
