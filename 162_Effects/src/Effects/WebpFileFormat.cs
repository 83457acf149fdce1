/*
 * Matches bytes 0-3, skips four with 0x24, then compares bytes 8-11. It is listed before
 * RiffFileFormat, which checks only bytes 0-3.
 */
namespace Effects
{
    class WebpFileFormat : FileFormat
    {
        public override string[] ShortName => new string[] { "WebP" };
        public override string[] LongName  => new string[] { "WebP - Web Picture format" };
        public override string[] MimeType  => new string[] { "image/webp" };
        public override string[] Extension => new string[] { ".webp" };

        public override byte[][] Signatures => new byte[][]
        {
            new byte[] { 4, 0x52, 0x49, 0x46, 0x46, 0x24, 4, 0x57, 0x45, 0x42, 0x50 }
        };
    }
}
