/*
 * Adds Paint.NET loading and saving for .his files. Loading reads the file through HisData,
 * derives a window width and level from the pixel range, renders a grayscale bitmap and keeps both
 * values in document metadata. Saving reads them back, flattens and renders the document, and maps
 * its gray levels back to 16-bit values before writing.
 */
using System;
using System.Linq;
using PaintDotNet;
using System.IO;
using System.Drawing;

namespace HisFileType
{
    class HisFileType : FileType
    {
        internal HisFileType()
            : base("His File", FileTypeFlags.SupportsLoading | FileTypeFlags.SupportsSaving, new string[] { ".his" })
        {
        }


        protected override void OnSave(Document input, System.IO.Stream output, SaveConfigToken token, Surface scratchSurface, ProgressEventHandler callback)
        {
            var pdHisImage = new HisData();

            // Int32.Parse throws if a stored value is not an integer; the defaults apply only when
            // the key is absent.
            int width = Int32.Parse(input.Metadata.GetUserValue("WindowWidth") ?? "229");
            int level = Int32.Parse(input.Metadata.GetUserValue("WindowLevel") ?? "127");

            // Flatten layers for "simplicity" (chances are only one layer is imported)
            input = input.Flatten();
            input.CreateRenderer().Render(scratchSurface, new PaintDotNet.Rendering.PointInt32(0, 0));
            pdHisImage.SetImageData(scratchSurface, width, level);
            pdHisImage.Write(output);
        }

        protected override Document OnLoad(System.IO.Stream input)
        {
            var pdHisImage = new HisData();
            pdHisImage.Read(input);

            var ww = GetWindowLevelWidth(pdHisImage.ImageData);

            using (Bitmap bitmap = pdHisImage.GetBitmap(ww.WindowWidth, ww.WindowLevel))
            {
                Document doc = Document.FromImage(bitmap);
                // Keeping the window in metadata lets a later save invert the same grayscale
                // mapping.
                doc.Metadata.SetUserValue("WindowWidth", ww.WindowWidth.ToString());
                doc.Metadata.SetUserValue("WindowLevel", ww.WindowLevel.ToString());

                return doc;
            }
        }

        private static unsafe WindowWidthWindowLevel GetWindowLevelWidth(ushort[] pixelData)
        {
            // Because min starts at 0 and ushort values are never negative, min stays 0; pixels
            // spanning 100 to 300 give width 300 and level 150.
            int min = 0;
            int max = 0;

            // https://stackoverflow.com/a/6312542/7585950
            // loop with unsafe manner. like old school C++
            fixed (ushort* imageDataPtr = pixelData)
            {
                for (int i = 0; i < pixelData.Length; i++)
                {
                    min = Math.Min((int)imageDataPtr[i], min);
                    max = Math.Max((int)imageDataPtr[i], max);
                }
            }

            return new WindowWidthWindowLevel()
            {
                WindowWidth = max - min,
                WindowLevel = (max + min) / 2
            };
        }

        struct WindowWidthWindowLevel
        {
            public int WindowWidth;
            public int WindowLevel;
        }

    }
}
