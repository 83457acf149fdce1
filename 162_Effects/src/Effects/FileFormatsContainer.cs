// Container type class for certain multi-stream file formats.

namespace Effects
{
    /// <summary>
    /// Matches five exact leading bytes. It has only one pattern, so a match yields subId 0.
    /// </summary>
    class RarFileFormat : FileFormat
    {
        public override string[] ShortName => new string[] { "RAR-Container" };
        public override string[] LongName  => new string[] { "RAR - Container format" };
        public override string[] MimeType  => null;
        public override string[] Extension => new string[] { ".rar" };

        public override byte[][] Signatures => new byte[][]
        {
            new byte[] { 5, 0x52, 0x61, 0x72, 0x21, 0x1A }
        };
    }

    /// <summary>
    /// Generic container check on four leading bytes. ANI and WebP share these bytes but sit
    /// earlier in KnownFormats, so they are reported first.
    /// </summary>
    class RiffFileFormat : FileFormat
    {
        public override string[] ShortName => new string[] { "RIFF-Container" };
        public override string[] LongName  => new string[] { "RIFF - Container format" };
        public override string[] MimeType  => null;
        public override string[] Extension => new string[] { ".riff" };

        public override byte[][] Signatures => new byte[][]
        {
            new byte[] { 4, 0x52, 0x49, 0x46, 0x46 }
        };
    }

    /// <summary>
    /// Four exact bytes at offset 0. The leading 4 is a CEQU count, so the data bytes are never
    /// read as commands.
    /// </summary>
    class WmfFileFormat : FileFormat
    {
        public override string[] ShortName => new string[] { "WMF" };
        public override string[] LongName  => new string[] { "WMF - MS Windows Graphics Metafile format" };
        public override string[] MimeType  => null;
        public override string[] Extension => new string[] { ".wmf" };

        public override byte[][] Signatures => new byte[][]
        {
            new byte[] { 4, 0xD7, 0xCD, 0xC6, 0x9A }
        };
    }

    /// <summary>
    /// Compares the first four bytes. ORA files start with the same bytes and come before this
    /// entry in KnownFormats, so only non-ORA archives fall through to here.
    /// </summary>
    class ZipFileFormat : FileFormat
    {
        public override string[] ShortName => new string[] { "ZIP-Container" };
        public override string[] LongName  => new string[] { "ZIP - Container format" };
        public override string[] MimeType  => null;
        public override string[] Extension => new string[] { ".zip" };

        public override byte[][] Signatures => new byte[][]
        {
            new byte[] { 4, 0x50, 0x4B, 0x03, 0x04 }
        };
    }
}
