/*
 * Matches an icon header like CurFileFormat's, differing only in the third byte, so the two never
 * both match.
 */
namespace Effects
{
    class IcoFileFormat : FileFormat
    {
        public override string[] ShortName => new string[] { "ICO" };
        public override string[] LongName  => new string[] { "ICO - MS Windows Icon image format" };
        public override string[] MimeType  => new string[] { "image/x-icon" };
        public override string[] Extension => new string[] { ".ico" };

        /// <summary>
        /// The non-zero checks cover bytes 4-5 and 18-21.
        /// </summary>
        public override byte[][] Signatures => new byte[][]
        {
            new byte[] { 4, 0, 0, 1, 0, 0x42, 0x2C, 0x44 }
        };
    }
}
