/*
 * Matches six leading bytes. The first five equal PsdFileFormat's, and only the sixth byte
 * separates the two versions.
 */
namespace Effects
{
    class PsbFileFormat : FileFormat
    {
        public override string[] ShortName => new string[] { "PSB" };
        public override string[] LongName  => new string[] { "PSB - Photoshop native image format V2" };
        public override string[] MimeType  => null;
        public override string[] Extension => new string[] { ".psb" };

        public override byte[][] Signatures => new byte[][]
        {
            new byte[] { 6, 0x38, 0x42, 0x50, 0x53, 0x0, 0x2 }
        };
    }
}
