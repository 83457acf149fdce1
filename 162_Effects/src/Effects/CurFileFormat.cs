/*
 * Matches a cursor header by four exact bytes and two non-zero checks.
 */
namespace Effects
{
    class CurFileFormat : FileFormat
    {
        public override string[] ShortName => new string[] { "CUR" };
        public override string[] LongName  => new string[] { "CUR - MS Windows Cursor image format" };
        public override string[] MimeType  => null;
        public override string[] Extension => new string[] { ".cur" };

        /// <summary>
        /// 0x42 requires bytes 4-5 not to be both zero, 0x2C skips 12, and 0x44 requires bytes
        /// 18-21 not to be all zero.
        /// </summary>
        public override byte[][] Signatures => new byte[][]
        {
            new byte[] { 4, 0, 0, 2, 0, 0x42, 0x2C, 0x44 }
        };
    }
}
