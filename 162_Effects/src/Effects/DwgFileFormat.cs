/*
 * Recognises three specific DWG revisions by six leading bytes, with a four-byte prefix pattern
 * last as a fallback for any other revision.
 */
namespace Effects
{
    class DwgFileFormat : FileFormat
    {
        public override string[] ShortName => new string[] { "DWG-R13", "DWG-R14", "DWG-R2000", "DWG-R?" };
        public override string[] LongName  => new string[] { "DWG-R13 - Computed Aided Design format", "DWG-R14 - Computed Aided Design format", "DWG-R2000 - Computed Aided Design format", "DWG-R? - Computed Aided Design format" };
        public override string[] MimeType  => null;
        public override string[] Extension => new string[] { ".dwg", ".dwg", ".dwg" };

        /// <summary>
        /// Order matters here. CheckSignature returns the first matching index, so putting the
        /// shorter prefix first would hide the three specific patterns.
        /// </summary>
        public override byte[][] Signatures => new byte[][]
        {
            new byte[] { 6, 0x41, 0x43, 0x31, 0x30, 0x31, 0x32 },
            new byte[] { 6, 0x41, 0x43, 0x31, 0x30, 0x31, 0x34 },
            new byte[] { 6, 0x41, 0x43, 0x31, 0x30, 0x31, 0x35 },
            new byte[] { 4, 0x41, 0x43, 0x31, 0x30 }
        };
    }
}
