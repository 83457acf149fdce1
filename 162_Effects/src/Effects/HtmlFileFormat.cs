/*
 * Detects HTML only when it starts with a fixed nine-byte sequence, compared byte for byte.
 */
namespace Effects
{
    class HtmlFileFormat : FileFormat
    {
        public override string[] ShortName => new string[] { "HTML" };
        public override string[] LongName  => new string[] { "HTML - HyperText Markup Language text format" };
        public override string[] MimeType  => new string[] { "text/html" };
        public override string[] Extension => new string[] { ".html" };

        /// <summary>
        /// Comparison is exact, so any leading whitespace or different letter case fails the test.
        /// </summary>
        public override byte[][] Signatures => new byte[][]
        {
            new byte[] { 9, 0x3C, 0x21, 0x44, 0x4F, 0x43, 0x54, 0x59, 0x50, 0x45 }
        };
    }
}
