/*
 * Registers this surface format for signature detection with a single exact four-byte prefix,
 * compared at the start of the stream.
 */
namespace Effects
{
    class DdsFileFormat : FileFormat
    {
        public override string[] ShortName => new string[] { "DDS" };
        public override string[] LongName  => new string[] { "DDS - MS DirectDraw Surface format" };
        public override string[] MimeType  => null;
        public override string[] Extension => new string[] { ".dds" };

        public override byte[][] Signatures => new byte[][]
        {
            new byte[] { 4, 0x44, 0x44, 0x53, 0x20 }
        };
    }
}
