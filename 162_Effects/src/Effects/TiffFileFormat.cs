/*
 * Recognises TIFF in both byte orders by four exact leading bytes. The pattern index follows the
 * order of the name arrays.
 */
using System.IO;

namespace Effects
{
    class TiffFileFormat : FileFormat
    {
        public override string[] ShortName => new string[] { "TIFF-BigEndian", "TIFF-LittleEndian" };
        public override string[] LongName  => new string[] { "TIFF - Tagged Image File format (Big Endian)", "TIFF - Tagged Image File format (Little Endian)" };
        public override string[] MimeType  => null;
        public override string[] Extension => new string[] { ".tif", ".tif" };

        /// <summary>
        /// The two patterns differ in their first two bytes, so at most one matches.
        /// </summary>
        public override byte[][] Signatures => new byte[][]
        {
            new byte[] { 4, 0x4D, 0x4D, 0, 0x2A },
            new byte[] { 4, 0x49, 0x49, 0x2A, 0 }
        };
    }
}
