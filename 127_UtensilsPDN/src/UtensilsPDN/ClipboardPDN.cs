using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using PaintDotNet;

namespace UtensilsPDN
{
    /// <summary>
    /// Reads the clipboard image for an effect. Clipboard access needs an STA thread, so the read
    /// runs on its own STA thread and the caller waits for it.
    /// </summary>
    public static class ClipboardPDN
    {
        /// <summary>
        /// The clipboard image as a Surface, or null when the clipboard holds no image. PNG data is
        /// tried first because it can carry alpha; the plain bitmap format is the fallback.
        /// </summary>
        public static Surface GetClipboardImage()
        {
            Surface img = null;
            Thread thread = new Thread(() =>
            {
                try
                {
                    Bitmap bitmap = null;
                    if (Clipboard.ContainsData("PNG") && Clipboard.GetData("PNG") is MemoryStream png)
                        bitmap = (Bitmap)Image.FromStream(png);
                    else if (Clipboard.ContainsImage())
                        bitmap = (Bitmap)Clipboard.GetImage();
                    if (bitmap != null)
                        img = Surface.CopyFromBitmap(bitmap);
                }
                catch (Exception)
                {
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            return img;
        }
    }
}
