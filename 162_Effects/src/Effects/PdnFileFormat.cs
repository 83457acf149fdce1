/*
 * Registers this native image format with one exact four-byte leading signature, so a successful
 * test always reports subId 0.
 */
namespace Effects
{
    class PdnFileFormat : FileFormat
    {
        public override string[] ShortName => new string[] { "PDN" };
        public override string[] LongName  => new string[] { "PDN - Paint.NET native image format" };
        public override string[] MimeType  => null;
        public override string[] Extension => new string[] { ".pdn" };

        public override byte[][] Signatures => new byte[][]
        {
            new byte[] { 4, 0x50, 0x44, 0x4E, 0x33 }
        };
    }
}
