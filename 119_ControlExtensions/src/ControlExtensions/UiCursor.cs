using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace ControlExtensions
{
    /// <summary>
    /// Builds cursors from images and from cursor files held as resources.
    /// </summary>
    public static class UiCursor
    {
        /// <summary>
        /// Makes a cursor from a bitmap with its hot spot at (xHotSpot, yHotSpot): the bitmap is
        /// written as a 32-bit cursor file and loaded from that.
        /// </summary>
        public static Cursor CursorFromBitmap(Bitmap bitmap, int xHotSpot, int yHotSpot)
        {
            using (MemoryStream ms = new MemoryStream())
            using (Icon icon = Icon.FromHandle(bitmap.GetHicon()))
            {
                icon.Save(ms);
                byte[] data = ms.ToArray();
                // An icon file and a cursor file differ only in the type word and in the two words
                // that hold the hot spot.
                data[2] = 2;
                BitConverter.GetBytes((ushort)xHotSpot).CopyTo(data, 10);
                BitConverter.GetBytes((ushort)yHotSpot).CopyTo(data, 12);
                return CursorFromResource(data);
            }
        }

        /// <summary>
        /// Makes a cursor from the bytes of a .cur file.
        /// </summary>
        public static Cursor CursorFromResource(byte[] resource)
        {
            using (MemoryStream ms = new MemoryStream(resource))
                return new Cursor(ms);
        }
    }
}
