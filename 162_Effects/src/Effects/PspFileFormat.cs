/*
 * Detects this native format by 32 exact leading bytes.
 */
namespace Effects
{
    class PspFileFormat : FileFormat
    {
        public override string[] ShortName => new string[] { "PSP" };
        public override string[] LongName  => new string[] { "PSP - Paint Shop Pro native image format" };
        public override string[] MimeType  => null;
        public override string[] Extension => new string[] { ".psp" };

        /// <summary>
        /// A count lives in the low five bits, so 32 bytes need two runs: 16 here, then 0x10 for
        /// the next 16.
        /// </summary>
        public override byte[][] Signatures => new byte[][]
        {
            new byte[] { 16, 0x50, 0x61, 0x69, 0x6E, 0x74, 0x20, 0x53, 0x68, 0x6F, 0x70, 0x20, 0x50, 0x72, 0x6F, 0x20, 0x49, 0x10, 0x6D, 0x61, 0x67, 0x65, 0x20, 0x46, 0x69, 0x6C, 0x65, 0x0A, 0x1A, 0x0, 0x0, 0x0, 0x0, 0x0 }
        };
    }
}
