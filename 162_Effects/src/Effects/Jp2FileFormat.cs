/*
 * Detects JPEG-2000 by a single twelve-byte exact prefix. Control byte 12 is CEQU with count 12,
 * within the 31-byte limit of one instruction.
 */
namespace Effects
{
    class Jp2FileFormat : FileFormat
    {
        public override string[] ShortName => new string[] { "JP2" };
        public override string[] LongName  => new string[] { "JPEG-2000 - Joint Photographic Experts Group image format (V2000)" };
        public override string[] MimeType  => new string[] { "image/jp2" };
        public override string[] Extension => new string[] { ".jp2" };

        public override byte[][] Signatures => new byte[][]
        {
            new byte[] { 12, 0, 0, 0, 0x0C, 0x6A, 0x50, 0x20, 0x20, 0x0D, 0x0A, 0x87, 0x0A }
        };
    }
}
