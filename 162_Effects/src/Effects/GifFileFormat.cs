/*
 * Distinguishes two GIF versions by a six-byte exact prefix. The pattern order follows the order
 * of the ShortName, LongName and MimeType entries.
 */
namespace Effects
{
    class GifFileFormat : FileFormat
    {
        public override string[] ShortName => new string[] { "GIF-87A", "GIF-89A" };
        public override string[] LongName  => new string[] { "GIF - Graphics Interchange Format (87A)", "GIF - Graphics Interchange Format (89A)" };
        public override string[] MimeType  => new string[] { "image/gif", "image/gif" };
        public override string[] Extension => new string[] { ".gif", ".gif" };

        /// <summary>
        /// The patterns differ only in the fifth byte, so neither can shadow the other.
        /// </summary>
        public override byte[][] Signatures => new byte[][]
        {
            new byte[] { 6, 0x47, 0x49, 0x46, 0x38, 0x37, 0x61 },
            new byte[] { 6, 0x47, 0x49, 0x46, 0x38, 0x39, 0x61 }
        };
    }
}
