/*
 * Converts bitmaps to clipboard-style DIB bytes and flips, rotates or copies 32-bit ARGB pixel
 * data. Every method locks its bitmaps with LockBits as Format32bppArgb, so each pixel is one
 * 4-byte uint whatever the stored format, and unlocks them before returning. BitmapToDibBytes
 * builds a BITMAPINFO header and hands the locked scan lines to PixelsToDib, which joins header
 * and pixels into one array and reverses the row order. The flip methods change the bitmap they
 * are given, while the rotate methods and BgraClone return a new bitmap and leave the source
 * unchanged.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

namespace System.Drawing.Imaging
{
    public static class BitmapExtensions
    {
        /// <summary>
        /// Sequential layout makes the marshalled bytes follow field order: the 40-byte header
        /// fields, then one 4-byte color entry, so Marshal.SizeOf gives 44.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        class BITMAPINFO
        {
            public int biSize;
            public int biWidth;
            public int biHeight;
            public short biPlanes;
            public short biBitCount;
            public int biCompression;
            public int biSizeImage;
            public int biXPelsPerMeter;
            public int biYPelsPerMeter;
            public int biClrUsed;
            public int biClrImportant;
            public byte bmiColors_rgbBlue;
            public byte bmiColors_rgbGreen;
            public byte bmiColors_rgbRed;
            public byte bmiColors_rgbReserved;
        }

        /// <summary>
        /// The pixels are expected to be tightly packed top-down rows of biWidth * 4 bytes,
        /// pixelsLen bytes in all, starting at the pixels pointer.
        /// </summary>
        private static Byte[] PixelsToDib(BITMAPINFO bmi, IntPtr pixels, int pixelsLen)
        {
            // Get BITMAPINFO size:
            int bmiSize = Marshal.SizeOf(bmi);

            // Alloc one chunk of memory, write in BITMAPINFO and pixels:
            Byte[] dib = new Byte[bmiSize + pixelsLen];
            // StructureToPtr needs unmanaged memory, so the header goes through a temporary
            // HGLOBAL before being copied into the managed array.
            IntPtr hglobal = Marshal.AllocHGlobal(bmiSize);
            Marshal.StructureToPtr(bmi, hglobal, true);
            Marshal.Copy(hglobal, dib, 0, bmiSize);
            Marshal.Copy(pixels, dib, bmiSize, pixelsLen);
            Marshal.FreeHGlobal(hglobal);

            // Flip rows of pixels to create a bitmap image that the clipboard understands:
            int rowLen = bmi.biWidth * 4;
            // A DIB with positive biHeight stores its bottom row first, so row y is swapped with
            // row height-1-y; for height 5 this swaps 0↔4 and 1↔3 and leaves row 2 in place.
            for (int y = 0; y < bmi.biHeight / 2; y++)
            {
                for (int x = 0; x < (bmi.biWidth * 4); x++)
                {
                    // Offsets skip the bmiSize header bytes at the front of the array.
                    Byte temp = dib[bmiSize + (y * rowLen) + x];
                    dib[bmiSize + (y * rowLen) + x] = dib[bmiSize + ((bmi.biHeight - 1 - y) * rowLen) + x];
                    dib[bmiSize + ((bmi.biHeight - 1 - y) * rowLen) + x] = temp;
                }
            }

            return dib;
        }

        /// <summary>
        /// Given an input bitmap, convert that bitmap into a MemoryStream of the bitmap image, suitable for placing on the clipboard.
        /// </summary>
        /// <param name="bitmap">     The bitmap image of pixels.</param>
        /// <returns>               MemoryStream of data on System.Windows.Forms.clipboard that can be pasted.</returns>
        public static MemoryStream BitmapToDibStream(this Bitmap bitmap)
        {
            return new MemoryStream(BitmapToDibBytes(bitmap));
        }

        /// <summary>
        /// Given an input bitmap, convert that bitmap into a byte array of the bitmap image, suitable for placing on the clipboard.
        /// </summary>
        /// <param name="bitmap">     The bitmap image of pixels.</param>
        /// <returns>               Byte array of DIB data that can be pasted from the clipboard.</returns>
        public static Byte[] BitmapToDibBytes(Bitmap bitmap)
        {
            //First, we need to create a bitmap header structure.
            BITMAPINFO bmi = new BITMAPINFO();
            bmi.biSize = Marshal.SizeOf(bmi);
            bmi.biWidth = bitmap.Width;
            bmi.biHeight = bitmap.Height;
            bmi.biPlanes = 1;
            // 32 bits per pixel matches the Format32bppArgb lock below, so no palette or row
            // padding is needed.
            bmi.biBitCount = 32;
            bmi.biCompression = 0; /* BI_RGB */

            // Lock bitmap and read the pixels in the bitmap:
            System.Drawing.Imaging.BitmapData bmd = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            // Create image in DIB format:
            Byte[] dib = PixelsToDib(bmi, bmd.Scan0, bitmap.Width * bitmap.Height * 4);

            // Unlock bitmap
            bitmap.UnlockBits(bmd);

            // The bitmap is unlocked before returning because PixelsToDib has already copied the
            // pixels into the managed array.
            return dib;
        }

        /// <summary>
        /// Flip the contents of a bitmap in place,
        /// from left-to-right.
        /// Assumes Format32bppArgb.
        /// </summary>
        /// <param name="bitmap"></param>
        public static unsafe void BitmapFlipHorizontal(Bitmap bitmap)
        {
            BitmapData bitmapData = bitmap.LockBits(
                new Rectangle(Point.Empty, bitmap.Size),
                ImageLockMode.ReadWrite,
                PixelFormat.Format32bppArgb);

            for (uint y = 0; y < bitmapData.Height; ++y)
            {
                // Rows are addressed through Stride, and y is widened to long before the multiply
                // so the byte offset is computed in 64 bits.
                uint* left = (uint*)((byte*)bitmapData.Scan0 + ((long)y * bitmapData.Stride));
                // right starts on the last pixel of the row, one uint before the row's end.
                uint* right = (uint*)((byte*)left + bitmapData.Stride - sizeof(uint));

                // The pointers move toward each other; for width 3 pixels 0 and 2 swap and the
                // middle pixel stays when both reach index 1.
                while (left < right)
                {
                    uint temp = *left;
                    *left++ = *right;
                    *right-- = temp;
                }
            }

            bitmap.UnlockBits(bitmapData);
        }

        /// <summary>
        /// Flip the contents of a bitmap in place,
        /// from top-to-bottom.
        /// Assumes Format32bppArgb.
        /// </summary>
        /// <param name="bitmap"></param>
        public static unsafe void BitmapFlipVertical(Bitmap bitmap)
        {
            BitmapData bitmapData = bitmap.LockBits(
                new Rectangle(Point.Empty, bitmap.Size),
                ImageLockMode.ReadWrite,
                PixelFormat.Format32bppArgb);

            // Only the top half of the rows is visited, each row swapping with its mirror, so an
            // odd middle row is untouched.
            for (uint y = 0; y < bitmapData.Height / 2; ++y)
            {
                uint* top = (uint*)((byte*)bitmapData.Scan0 + ((long)y * bitmapData.Stride));
                uint* bottom = (uint*)((byte*)bitmapData.Scan0 + ((bitmapData.Height - 1 - (long)y) * bitmapData.Stride));
                // end bounds the walk across one full stride of the top row while bottom moves in
                // step along the mirrored row.
                uint* end = (uint*)((byte*)top + bitmapData.Stride);

                while (top < end)
                {
                    uint temp = *top;
                    *top++ = *bottom;
                    *bottom++ = temp;
                }
            }

            bitmap.UnlockBits(bitmapData);
        }

        public static unsafe Bitmap BitmapRotateLeft(Bitmap source)
        {
            // Width and height are swapped, so a W×H source yields an H×W target.
            Bitmap target = new Bitmap(source.Height, source.Width);

            BitmapData sourceData = source.LockBits(
                new Rectangle(Point.Empty, source.Size),
                ImageLockMode.ReadWrite, 
                PixelFormat.Format32bppArgb);

            BitmapData destinationData = target.LockBits(
                new Rectangle(Point.Empty, target.Size),
                ImageLockMode.ReadWrite,
                PixelFormat.Format32bppArgb);

            for (uint y = 0; y < sourceData.Height; ++y)
            {
                uint* sourceRow = (uint*)((byte*)sourceData.Scan0 + ((long)y * sourceData.Stride));
                uint* endRow = (uint*)((byte*)sourceRow + sourceData.Stride);
                // Source row y becomes target column y, starting at the target's bottom row.
                uint* newPixel = (uint*)((byte*)destinationData.Scan0 + ((destinationData.Height - 1) * destinationData.Stride) + (y * sizeof(uint)));

                while (sourceRow < endRow)
                {
                    *newPixel = *sourceRow++;

                    // Each pixel along the source row moves the write pointer up one target row,
                    // so source (x, y) lands at target (y, W-1-x); in a 3×2 source, pixel (0,0)
                    // goes to the bottom-left corner (0,2), a counterclockwise turn.
                    newPixel -= (destinationData.Stride / sizeof(uint));
                }
            }

            target.UnlockBits(destinationData);
            source.UnlockBits(sourceData);

            return target;
        }

        public static unsafe Bitmap BitmapRotateRight(Bitmap source)
        {
            Bitmap target = new Bitmap(source.Height, source.Width);

            BitmapData sourceData = source.LockBits(
                new Rectangle(Point.Empty, source.Size),
                ImageLockMode.ReadWrite,
                PixelFormat.Format32bppArgb);

            BitmapData destinationData = target.LockBits(
                new Rectangle(Point.Empty, target.Size),
                ImageLockMode.ReadWrite,
                PixelFormat.Format32bppArgb);

            for (uint y = 0; y < sourceData.Height; ++y)
            {
                uint* sourceRow = (uint*)((byte*)sourceData.Scan0 + ((long)y * sourceData.Stride));
                uint* endRow = (uint*)((byte*)sourceRow + sourceData.Stride);
                // Source row y becomes target column width-1-y, starting at the top row.
                uint* newPixel = (uint*)((byte*)destinationData.Scan0 + ((destinationData.Width - 1 - (long)y) * sizeof(uint)));

                while (sourceRow < endRow)
                {
                    *newPixel = *sourceRow++;

                    // Stepping down one target row per source pixel places source (x, y) at target
                    // (H-1-y, x); in a 3×2 source, pixel (0,0) lands at the top-right corner
                    // (1,0), a clockwise turn.
                    newPixel += (destinationData.Stride / sizeof(uint));
                }
            }

            target.UnlockBits(destinationData);
            source.UnlockBits(sourceData);

            return target;
        }

        public static unsafe Bitmap BgraClone(this Bitmap original)
        {
            // The new bitmap has the same size as the original, so both locked buffers have rows
            // of equal length.
            Bitmap copy = new Bitmap(original.Width, original.Height);

            BitmapData originalData = original.LockBits(
                new Rectangle(Point.Empty, original.Size),
                ImageLockMode.ReadWrite,
                PixelFormat.Format32bppArgb);

            BitmapData copyData = copy.LockBits(
                new Rectangle(Point.Empty, copy.Size),
                ImageLockMode.ReadWrite,
                PixelFormat.Format32bppArgb);

            for (uint y = 0; y < copyData.Height; ++y)
            {
                uint* copyRow = (uint*)((byte*)copyData.Scan0 + ((long)y * copyData.Stride));
                uint* originalRow = (uint*)((byte*)originalData.Scan0 + ((long)y * originalData.Stride));
                // The row bound comes from the copy's stride; because both bitmaps share size and
                // lock format, it covers the same pixels in the original row.
                uint* endRow = (uint*)((byte*)copyRow + copyData.Stride);

                while (copyRow < endRow)
                {
                    *copyRow++ = *originalRow++;
                }
            }

            copy.UnlockBits(copyData);
            original.UnlockBits(originalData);

            // The returned bitmap holds a pixel copy taken through the ARGB lock and is
            // independent of the original.
            return copy;
        }

    }
}
