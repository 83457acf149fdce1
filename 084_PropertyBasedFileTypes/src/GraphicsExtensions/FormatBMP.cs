using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace GraphicsExtensions
{
    /// <summary>
    /// Reads 32-bit BMP files with their alpha channel, which GDI+ drops when it loads them.
    /// </summary>
    public static class FormatBMP
    {
        /// <summary>
        /// Returns a 32bppArgb bitmap of a 32-bit uncompressed (BI_RGB or BI_BITFIELDS) BMP, alpha
        /// kept; for any other content null, with the stream back where it was.
        /// </summary>
        public static Bitmap LoadArgb(Stream stream)
        {
            long start = stream.Position;
            BinaryReader reader = new BinaryReader(stream);
            try
            {
                if (stream.Length - start < 54 || reader.ReadUInt16() != 0x4D42) // "BM"
                    return Rewind(stream, start);
                reader.ReadBytes(8);                     // file size, reserved
                uint pixelOffset = reader.ReadUInt32();
                uint headerSize = reader.ReadUInt32();
                int width = reader.ReadInt32();
                int height = reader.ReadInt32();
                reader.ReadUInt16();                     // planes
                ushort bitCount = reader.ReadUInt16();
                uint compression = reader.ReadUInt32();
                reader.ReadUInt32();                     // image size
                int xPelsPerMeter = reader.ReadInt32();
                int yPelsPerMeter = reader.ReadInt32();
                // BI_RGB = 0, BI_BITFIELDS = 3 (with the usual B,G,R,A masks)
                if (headerSize < 40 || bitCount != 32 || (compression != 0 && compression != 3) || width <= 0 || height == 0)
                    return Rewind(stream, start);

                // A positive height stores the rows bottom-up.
                bool bottomUp = height > 0;
                height = Math.Abs(height);
                stream.Position = start + pixelOffset;
                byte[] pixels = reader.ReadBytes(width * height * 4);
                if (pixels.Length != width * height * 4)
                    return Rewind(stream, start);

                Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                for (int y = 0; y < height; y++)
                    Marshal.Copy(pixels, (bottomUp ? height - 1 - y : y) * width * 4, data.Scan0 + y * data.Stride, width * 4);
                bitmap.UnlockBits(data);
                // Pixels per meter to dots per inch.
                if (xPelsPerMeter > 0 && yPelsPerMeter > 0)
                    bitmap.SetResolution(xPelsPerMeter * 0.0254f, yPelsPerMeter * 0.0254f);
                return bitmap;
            }
            catch (EndOfStreamException)
            {
                return Rewind(stream, start);
            }
        }

        private static Bitmap Rewind(Stream stream, long start)
        {
            stream.Position = start;
            return null;
        }
    }
}
