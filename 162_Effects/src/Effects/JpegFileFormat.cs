/*
 * Recognises JFIF JPEGs by a longer pattern and any other JPEG by the shared three-byte start.
 */
namespace Effects
{
    class JpegFileFormat : FileFormat
    {
        public override string[] ShortName => new string[] { "JPEG-JFIF", "JPEG-Flat" };
        public override string[] LongName  => new string[] { "JPEG - Joint Photographic Experts Group image format (JFIF)", "JPEG - Joint Photographic Experts Group image format (Flat)" };
        public override string[] MimeType  => new string[] { "image/jpeg", "image/jpeg" };
        public override string[] Extension => new string[] { ".jpg" };

        /// <summary>
        /// 0x22 skips bytes 4-5, then five bytes at offsets 6-10 are compared. The general pattern
        /// follows, so it cannot mask this one.
        /// </summary>
        public override byte[][] Signatures => new byte[][]
        {
            new byte[] { 4, 0xFF, 0xD8, 0xFF, 0xE0, 0x22, 5, 0x4A, 0x46, 0x49, 0x46, 0 },
            new byte[] { 3, 0xFF, 0xD8, 0xFF }
        };
    }
}
