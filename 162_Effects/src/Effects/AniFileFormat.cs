/*
 * Supplies names and a two-part signature that the base class's CheckSignature uses to recognise
 * this format.
 */
namespace Effects
{
    class AniFileFormat : FileFormat
    {
        public override string[] ShortName => new string[] { "ANI" };
        public override string[] LongName  => new string[] { "ANI - MS Windows Animated Cursor format" };
        public override string[] MimeType  => null;
        public override string[] Extension => new string[] { ".ani" };

        /// <summary>
        /// Compares bytes 0-3, then 0x24 skips four bytes, then bytes 8-11 are compared.
        /// </summary>
        public override byte[][] Signatures => new byte[][]
        {
            new byte[] { 4, 0x52, 0x49, 0x46, 0x46, 0x24, 4, 0x41, 0x43, 0x4F, 0x4E }
        };
    }
}
