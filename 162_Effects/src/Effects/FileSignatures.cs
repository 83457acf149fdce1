using System.IO;

namespace Effects
{
    /// <summary>File signatures.</summary>
    public class FileSignatures
    {
        /// <summary>The array of known formats.</summary>
        /// <remarks>The objects in this format array are handled in two ways. Firstly, the attributes
        /// are read out to construct a list of formats and secondly the formats array is used
        /// for filesignature testing.</remarks>
        public static FileFormat[] KnownFormats = new FileFormat[]
        {
            new AniFileFormat(),
            new BlpFileFormat(),
            new BmpFileFormat(),
            new DdsFileFormat(),
            new DwgFileFormat(),
            new EmfFileFormat(),
            new FlvFileFormat(),
            new GifFileFormat(),
            new HtmlFileFormat(),
            new IffFileFormat(),
            new JngFileFormat(),
            new Jp2FileFormat(),
            new JpegFileFormat(),
            new MngFileFormat(),
            new OraFileFormat(),
            new PdnFileFormat(),
            new PngFileFormat(),
            new PsbFileFormat(),
            new PsdFileFormat(),
            new PspFileFormat(),
            new TgaV2FileFormat(),
            new TiffFileFormat(),
            new WebpFileFormat(),
            new XcfFileFormat(),
            new RarFileFormat(),
            new RiffFileFormat(),
            new WmfFileFormat(),
            new ZipFileFormat(),
            new CurFileFormat(),
            new IcoFileFormat(),
            new TgaV1FileFormat()
        };

        /// <summary>Open a file and apply file signature tests for our known formats.</summary>
        /// <param name="filename">The path and name of the file to open.</param>
        /// <param name="subId">The index of the matching signature if the test matches, -1 otherwise.</param>
        /// <returns>An object record from the KnownFormats array, or null if no match found.</returns>
        public static FileFormat FileFormatFromSignature(string filename, out int subId)
        {
            // FileShare.Read lets other readers keep the file open while it is being tested.
            using (var fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // Order matters because the first format with any matching pattern wins. Specific
                // RIFF formats (ANI, WebP) come before generic RIFF, ORA comes before ZIP, and
                // TgaV1 is last but can never match because its signatures are null.
                foreach (var format in KnownFormats)
                {
                    // The stream is shared across formats. CheckSignature resets its position per
                    // pattern, so a format's earlier reads do not affect it.
                    subId = format.CheckSignature(format.Signatures, fs);
                    if (subId >= 0)
                    {
                        return format;
                    }
                }
            }

            // An out parameter must be assigned on every path, so it is set here when no format
            // matched.
            subId = -1;
            return null;
        }

    } // class
} // namespace
