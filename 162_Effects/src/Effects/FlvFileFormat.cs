/*
 * Registers this video format for signature detection, matched by the three leading bytes that
 * follow control byte 3. It has a single pattern, so a match reports subId 0.
 */
namespace Effects
{
    class FlvFileFormat : FileFormat
    {
        public override string[] ShortName => new string[] { "FLV" };
        public override string[] LongName  => new string[] { "FLV - Flash Video format" };
        public override string[] MimeType  => new string[] { "video/x-flv" };
        public override string[] Extension => new string[] { ".flv" };

        public override byte[][] Signatures => new byte[][]
        {
            new byte[] { 3, 0x46, 0x4C, 0x56 }
        };
    }
}
