/*
 * Signature entry for the enhanced metafile format.
 */
namespace Effects
{
    class EmfFileFormat : FileFormat
    {
        public override string[] ShortName => new string[] { "EMF" };
        public override string[] LongName  => new string[] { "EMF - MS Windows Enhanced Metafile format" };
        public override string[] MimeType  => null;
        public override string[] Extension => new string[] { ".emf" };

        /// <summary>
        /// After bytes 0-3, 0x24 and two 0x30 bytes skip 4+16+16 to offset 40, where four bytes are
        /// compared. One skip can hold at most 31.
        /// </summary>
        public override byte[][] Signatures => new byte[][]
        {
            new byte[] { 4, 0x01, 0, 0, 0, 0x24, 0x30, 0x30, 4, 0x20, 0x45, 0x4D, 0x46 }
        };
    }
}
