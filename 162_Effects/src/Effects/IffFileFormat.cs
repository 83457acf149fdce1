/*
 * Classifies IFF files by a shared four-byte leading tag plus a four-byte type at offset 8,
 * falling back to the tag alone. The pattern order follows the order of the name and extension
 * arrays.
 */
using System.IO;

namespace Effects
{
    class IffFileFormat : FileFormat
    {
        public override string[] ShortName => new string[] { "IFF-ANIM", "IFF-ILBM", "IFF-PBM", "IFF-8SVX", "IFF-?" };
        public override string[] LongName  => new string[] { "IFF-ANIM -Interchange File Format (Animation)", "IFF-ILBM - Interchange File Format (Interleaved Image)",
                                                             "IFF-PBM - Interchange File Format (Non-interleaved image)", "IFF-8SVX - Interchange File Format (Sound)",
                                                             "IFF - Interchange File Format Container" };
        public override string[] MimeType  => null;
        public override string[] Extension => new string[] { ".anim", ".ilbm", ".pbm", ".iff", ".iff" };

        /// <summary>
        /// Each specific pattern compares bytes 0-3, skips four (0x24), then compares bytes 8-11.
        /// The prefix-only pattern is last because CheckSignature stops at the first index that
        /// matches.
        /// </summary>
        public override byte[][] Signatures => new byte[][]
        {
            new byte[] { 4, 0x46, 0x4F, 0x52, 0x4D, 0x24, 4, 0x41, 0x4E, 0x49, 0x4D },
            new byte[] { 4, 0x46, 0x4F, 0x52, 0x4D, 0x24, 4, 0x49, 0x4C, 0x42, 0x4D },
            new byte[] { 4, 0x46, 0x4F, 0x52, 0x4D, 0x24, 4, 0x50, 0x42, 0x4D, 0x20 },
            new byte[] { 4, 0x46, 0x4F, 0x52, 0x4D, 0x24, 4, 0x38, 0x53, 0x56, 0x58 },
            new byte[] { 4, 0x46, 0x4F, 0x52, 0x4D }
        };
    }
}
