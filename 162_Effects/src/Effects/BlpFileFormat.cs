/*
 * Supplies the names, extension and a four-byte leading signature for this texture format to the
 * shared signature test.
 */
namespace Effects
{
    class BlpFileFormat : FileFormat
    {
        public override string[] ShortName => new string[] { "BLP" };
        public override string[] LongName  => new string[] { "BLP - Texture format" };
        public override string[] MimeType  => null;
        public override string[] Extension => new string[] { ".blp" };

        /// <summary>
        /// Exact match on bytes 0-3.
        /// </summary>
        public override byte[][] Signatures => new byte[][]
        {
            new byte[] { 4, 0x42, 0x4C, 0x50, 0x32 }
        };
    }
}
