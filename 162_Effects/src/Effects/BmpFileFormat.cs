/*
 * Gives three BMP variants. CheckSignature returns the first matching index, so the two specific
 * patterns come before the general one.
 */
namespace Effects
{
    class BmpFileFormat : FileFormat
    {
        public override string[] ShortName => new string[] { "BMP-V2", "BMP-V3", "BMP-?" };
        public override string[] LongName  => new string[] { "BMP - MS Windows Bitmap format V2", "BMP - MS Windows Bitmap format V3", "BMP - MS Windows Bitmap format V?" };
        public override string[] MimeType  => new string[] { "image/x-bmp", "image/x-bmp", "image/x-bmp" };
        public override string[] Extension => new string[] { ".bmp", ".bmp", ".bmp" };

        /// <summary>
        /// 0x2C skips 12 bytes from offset 2, so the following CEQU 4 compares bytes 14-17. The
        /// last pattern checks only bytes 0-1.
        /// </summary>
        public override byte[][] Signatures => new byte[][]
        {
            new byte[] { 2, 0x42, 0x4D, 0x2C, 4, 0x14, 0, 0, 0 },
            new byte[] { 2, 0x42, 0x4D, 0x2C, 4, 0x28, 0, 0, 0 },
            new byte[] { 2, 0x42, 0x4D }
        };
    }
}
