/*
 * Detects ORA archives by their leading bytes plus fixed runs further in. They are listed before
 * ZipFileFormat, so these files are reported as ORA rather than ZIP.
 */
namespace Effects
{
    class OraFileFormat : FileFormat
    {
        public override string[] ShortName => new string[] { "ORA", "ORA-NWF" };
        public override string[] LongName  => new string[] { "ORA - OpenRaster image format", "ORA - OpenRaster image format (not well-formed)" };
        public override string[] MimeType  => new string[] { "image/openraster", "image/openraster" };
        public override string[] Extension => new string[] { ".ora", ".ora" };

        /// <summary>
        /// Pattern 0 checks bytes 0-3, skips 4, and needs byte 8 equal to 0; 0x35 then skips 21,
        /// and bytes 30-53 are compared. Pattern 1 wants byte 8 equal to 8 and inserts a five-byte
        /// skip (0x25), comparing bytes 30-37 and 43-58.
        /// </summary>
        public override byte[][] Signatures => new byte[][]
        {
            new byte[] { 4, 0x50, 0x4B, 0x3, 0x4, 0x24, 0x1, 0, 0x35, 8, 0x6D, 0x69, 0x6D, 0x65, 0x74, 0x79, 0x70, 0x65, 0x10, 0x69, 0x6D, 0x61, 0x67, 0x65, 0x2F, 0x6F, 0x70, 0x65, 0x6E, 0x72, 0x61, 0x73, 0x74, 0x65, 0x72 },
            new byte[] { 4, 0x50, 0x4B, 0x3, 0x4, 0x24, 0x1, 8, 0x35, 8, 0x6D, 0x69, 0x6D, 0x65, 0x74, 0x79, 0x70, 0x65, 0x25, 0x10, 0x69, 0x6D, 0x61, 0x67, 0x65, 0x2F, 0x6F, 0x70, 0x65, 0x6E, 0x72, 0x61, 0x73, 0x74, 0x65, 0x72 }
        };
    }
}
