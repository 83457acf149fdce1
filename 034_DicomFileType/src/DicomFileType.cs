/*
 * Loads .dcm files into the host. OnLoad parses the stream through DicomLib and rejects files
 * without a usable image. It then derives a display window from the pixel values and renders a
 * grayscale bitmap that becomes the document.
 */
using System;
using System.IO;
using PaintDotNet;
using System.Windows.Forms;
using DicomFileType;

namespace DicomFileType
{
    internal class DicomFileType : FileType
    {
        internal DicomFileType() : base("DICOM File", FileTypeFlags.SupportsLoading, new[] { ".dcm" })
        {
        }

        protected override Document OnLoad(Stream input)
        {
            var dicomLib = new DicomLib(input);
            if (!dicomLib.ContainsImage())
            {
                // A file without a usable image still yields a document: a blank 256 by 256
                // bitmap, shown after the message.
                MessageBox.Show("This DICOM file does not contain an image.", "Error loading DICOM");
                return Document.FromImage(new System.Drawing.Bitmap(256, 256));
            }

            var width = GetWindowLevelWidth(dicomLib.ImageData);

            using (var bitmap = dicomLib.GetBitmap(width.WindowWidth, width.WindowLevel))
            {
                return Document.FromImage(bitmap);
            }
        }

        private struct WindowWidthWindowLevel
        {
            public int WindowWidth;
            public int WindowLevel;
        }

        private static unsafe WindowWidthWindowLevel GetWindowLevelWidth(ushort[] pixelData)
        {
            // Both start at zero and pixels are unsigned, so the window spans zero to the maximum;
            // a maximum of 4000 gives width 4000 and level 2000.
            var min = 0;
            var max = 0;

            fixed (ushort* ptr = pixelData)
            {
                for (int i = 0; i < pixelData.Length; i++)
                {
                    min = Math.Min(ptr[i], min);
                    max = Math.Max(ptr[i], max);
                }
            }

            return new WindowWidthWindowLevel
            {
                WindowWidth = max - min,
                WindowLevel = (max + min) / 2
            };
        }
    }
}
