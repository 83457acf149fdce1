namespace PropertyBasedFileTypes
{
    using System;
    using PaintDotNet;

    /// <summary>
    /// The ImZIP file type: a ZIP archive with one image per layer (or per layer tile).
    /// </summary>
    internal class ImZipFileType : OpenFileType
    {
        internal ImZipFileType()
            : base(ClassType, FileTypeFlags.SupportsLoading | FileTypeFlags.SupportsSaving | FileTypeFlags.SupportsLayers, new[] { ".zip" })
        {
        }

        private static Type ClassType = typeof(ImZipFileType);
    }
}
