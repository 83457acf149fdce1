/*
 * Hands the host a single DICOM file type, which supports loading only.
 */
using PaintDotNet;

namespace DicomFileType {
    #region Factory

    public sealed class DicomFileTypeFactory : IFileTypeFactory {
        public FileType[] GetFileTypeInstances() {
            return new FileType[] {
                new DicomFileType()
            };
        }
    }

    #endregion
}
