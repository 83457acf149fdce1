using System;
using System.Drawing;
using System.Threading.Tasks;

namespace IxriVia.ImageProcessing
{
    /// <summary>
    /// LinearBitmap with 32bit (4 byte) int pixels
    /// </summary>
    public class LinearBitmap32 : LinearBitmap
    {
        /// <summary>
        /// pixel map
        /// </summary>
        int[] _map;

        public int[] Map { get { return _map; } }

        /// <summary>
        /// constructs an empty image
        /// </summary>
        public LinearBitmap32()
        {
        }

        /// <summary>
        /// constructs an empty image with given size
        /// </summary>
        /// <param name="width">image width</param>
        /// <param name="height">image height</param>
        public LinearBitmap32(int width, int height)
        {
            New(width, height);
        }

        /// <summary>
        /// constructs a lock with the same size and pixel values as the source
        /// </summary>
        /// <param name="source">soource bock</param>
        public LinearBitmap32(LinearBitmap32 source)
        {
            Assign(source);
        }

        /// <summary>
        /// constructs a linear bitmap32 with the same size and pixel values as the source (converts planar to linear)
        /// </summary>
        /// <param name="source">soource bock</param>
        public LinearBitmap32(PlanarBitmap source)
        {
            // The converted bitmap's array is adopted rather than copied, so only one full-size
            // buffer stays alive.
            TakeOver(source.GetLinearBitmap()); // converter for memory efficency
        }

        /// <summary>
        /// clears the bitmap
        /// </summary>
        public void Clear()
        {
            _map = null;
            _width = 0;
            _height = 0;
            _size = 0;
        }

        /// <summary> bytes per line</summary>
        public int BytesPerLine { get { return Width * 4; } }

        /// <summary>
        /// sets up an empty image with given size
        /// </summary>
        /// <param name="width">image width</param>
        /// <param name="height">image height</param>
        public void New(int width, int height)
        {
            _width = width;
            _height = height;
            int size = width * height;
            // The array is reallocated only when the pixel count changes. A resize to the same
            // count, such as 4x6 to 6x4, keeps the old contents.
            if (size != Size)
            {
                _size = size;
                _map = null;
                _map = new int[Size];
            }
        }

        /// <summary>
        /// copies size and pixels from the source
        /// </summary>
        /// <param name="source">input 32bit image</param>
        public void Assign(LinearBitmap32 source)
        {
            New(source.Width, source.Height);
            // Only Size elements are copied, so the source must already have Width * Height
            // pixels.
            Array.Copy(source.Map, Map, Size);
        }

        /// <summary>
        /// takes over to the new map by swapping
        /// </summary>
        /// <param name="source">input 32bit image</param>
        public void TakeOver(LinearBitmap32 source)
        {
            _width = source.Width;
            _height = source.Height;
            _size = source.Size;
            _map = source.Map;

            // The source is emptied so the two bitmaps never share one array.
            source._width = 0;
            source._height = 0;
            source._size = 0;
            source._map = null;
        }

        /// <summary>
        /// fills the image with a value
        /// </summary>
        /// <param name="value">value</param>
        public unsafe void Fill(int value)
        {
            // Zero fill uses Array.Clear. Any other value is written pixel by pixel through a
            // pinned pointer.
            if (value == 0)
            {
                Array.Clear(Map, 0, Size);
            }
            else
            {
                int size = Size;
                fixed (int* p = Map)
                    for (int i = 0; i < size; i++)
                        p[i] = value;
            }
        }

        /// <summary>
        /// pastes an image to the destination image
        /// </summary>
        /// <param name="source">source bitmap</param>
        /// <param name="destX">destination x pos in the source bitmap may be negative</param>
        /// <param name="destY">destination y pos in the source bitmap may be negative</param>
        public void Paste(LinearBitmap32 source, int destX, int destY)
        {
            // A negative destination clips the start of the source instead. For example, destX =
            // -3 gives startX = 3 and destX = 0.
            int startX = Math.Max(-destX, 0);
            int startY = Math.Max(-destY, 0);
            destX = Math.Max(destX, 0);
            destY = Math.Max(destY, 0);
            // The copied width is limited by both the remaining source and the remaining
            // destination. When nothing overlaps, the method returns without copying.
            int width = Math.Min(source.Width - startX, Width - destX);
            if (width <= 0)
                return;
            int height = Math.Min(source.Height - startY, Height - destY);
            if (height <= 0)
                return;

            // copy line wise
            for (int y = 0; y < height; y++)
            {
                Array.Copy(source.Map, ((y + startY) * source.Width + startX), Map, ((y + destY) * Width + destX), width);
            }
        }

        /// <summary>
        /// gets or sets a pixel
        /// </summary>
        /// <param name="x">x position (left to right) </param>
        /// <param name="y">y position (top to bottom)</param>
        /// <returns></returns>
        public int this[int x, int y]
        {
            get
            {
                return _map[y * _width + x];
            }
            set
            {
                _map[y * _width + x] = value;
            }
        }

        /// <summary>
        /// gets or sets a color channel of a pixel
        /// </summary>
        /// <param name="x">x position (left to right) </param>
        /// <param name="y">y position (top to bottom)</param>
        /// <param name="p"></param>
        /// <returns></returns>
        public byte this[int x, int y, int p]
        {
            get
            {
                // p selects the byte from 0 (lowest) to 3, so p = 2 reads bits 16 to 23.
                return (byte)((_map[y * _width + x] >> (p * 8)) & 0xff);
            }
            set
            {
                int i = y * _width + x;
                p *= 8;
                // Only the selected byte is cleared and replaced. The other three channels keep
                // their values.
                _map[i] = (_map[i] & ~(0xff << p)) | value << p;
            }
        }

        /// <summary>
        /// gets a pixel, coordinates are clamped at the image borders to improve performance
        /// </summary>
        /// <param name="x">x coordinate</param>
        /// <param name="y">y coordinate</param>
        /// <returns>pixel value</returns>
        public int GetPixelSafe(int x, int y)
        {
            // Out-of-range coordinates repeat the nearest edge pixel, so neighbourhood filters
            // need no separate border code.
            if (x < 0) x = 0;
            if (x >= Width) x = Width - 1;
            if (y < 0) y = 0;
            if (y >= Height) y = Height - 1;
            return this[x, y];
        }

        /// <summary>
        /// gets a pixel with bilinear interpolation check for image borders!
        /// should only be called with x and y inside the image
        /// </summary>
        /// <param name="x">x coordinte</param>
        /// <param name="y">y coordinate</param>
        /// <returns>pixel value</returns>
        public unsafe int GetPixelInterpolate(float x, float y)
        {
            if (x < 0f) x = 0f;
            if (y < 0f) y = 0f;
            int ix = (int)x;
            int iy = (int)y;
            // rx and ry are fractional weights in 1/256 steps, from 0 (all left or top pixel) to
            // 256 (all right or bottom pixel). For example, x = 3.25 gives ix = 3 and rx = 64,
            // rounded to the nearest step.
            int rx, ry;
            // At or past the last column, the base moves back one pixel and rx = 256 takes the
            // right-hand pixel in full. The neighbour read therefore never leaves the row, but the
            // image needs a width and height of at least 2.
            if (ix >= Width - 1)
            {
                ix = Width - 2;
                rx = 256;
            }
            else
            {
                rx = (int)((x - ix) * 256 + 0.5f);
            }
            if (iy >= Height - 1)
            {
                iy = Height - 2;
                ry = 256;
            }
            else
            {
                ry = (int)((y - iy) * 256 + 0.5f);
            }
            int m = iy * Width + ix;
            // Starting from -1 leaves the fourth byte at 0xFF, because only bytes 0 to 2 are
            // written below.
            int result = -1;
            fixed (int* pm = _map)
            {
                byte* p = (byte*)&pm[m];
                byte* pr = (byte*)&pm[m + 1];
                byte* pd = (byte*)&pm[m + _width];
                byte* prd = (byte*)&pm[m + 1 + _width];
                byte* baseResult = (byte*)&result;
                *baseResult = (byte)(((*p * (256 - rx) + *pr * rx) * (256 - ry) + (*pd * (256 - rx) + (*prd) * rx) * ry + 32768) >> 16);
                baseResult[1] = (byte)(((p[1] * (256 - rx) + pr[1] * rx) * (256 - ry) + (pd[1] * (256 - rx) + (prd[1]) * rx) * ry + 32768) >> 16);
                baseResult[2] = (byte)(((p[2] * (256 - rx) + pr[2] * rx) * (256 - ry) + (pd[2] * (256 - rx) + (prd[2]) * rx) * ry + 32768) >> 16);
            }
            return result;
        }

        /// <summary>
        /// gets a pixel with bilinear interpolation check for image borders!
        /// should only be called with x and y inside the image
        /// </summary>
        /// <param name="x8">x coordinte</param>
        /// <param name="y8">y coordinate</param>
        /// <returns>pixel value</returns>
        public unsafe int GetPixelInterpolate(int x8, int y8)
        {
            if (x8 < 0) x8 = 0;
            if (y8 < 0) y8 = 0;
            // x8 and y8 are coordinates times 256, so the low 8 bits are the fraction. For
            // example, x8 = 840 gives ix = 3 and rx = 72.
            int ix = x8 >> 8;
            int iy = y8 >> 8;
            int rx, ry;
            // The edge handling here matches the float overload: clamp the base to Width - 2 or
            // Height - 2 and give the far pixel full weight.
            if (ix >= Width - 1)
            {
                ix = Width - 2;
                rx = 256;
            }
            else
            {
                rx = x8 - ix * 256;
            }
            if (iy >= Height - 1)
            {
                iy = Height - 2;
                ry = 256;
            }
            else
            {
                ry = y8 - iy * 256;
            }
            int m = iy * Width + ix;
            int result = -1;
            fixed (int* pm = _map)
            {
                byte* p = (byte*)&pm[m];
                byte* pr = (byte*)&pm[m + 1];
                byte* pd = (byte*)&pm[m + _width];
                byte* prd = (byte*)&pm[m + 1 + _width];
                byte* baseResult = (byte*)&result;
                *baseResult = (byte)(((*p * (256 - rx) + *pr * rx) * (256 - ry) + (*pd * (256 - rx) + (*prd) * rx) * ry + 32768) >> 16);
                baseResult[1] = (byte)(((p[1] * (256 - rx) + pr[1] * rx) * (256 - ry) + (pd[1] * (256 - rx) + (prd[1]) * rx) * ry + 32768) >> 16);
                baseResult[2] = (byte)(((p[2] * (256 - rx) + pr[2] * rx) * (256 - ry) + (pd[2] * (256 - rx) + (prd[2]) * rx) * ry + 32768) >> 16);
            }
            return result;
        }

        /// <summary>
        /// gets a pixel with bilinear interpolation check for image borders!
        /// should only be called with x and y inside the image
        /// </summary>
        /// <param name="x8">x coordinte</param>
        /// <param name="y8">y coordinate</param>
        /// <returns>pixel value</returns>
        public unsafe int GetPixel8Interpolate(int x8, int y8)
        {
            if (x8 < 0)
                x8 = 0;
            if (y8 < 0)
                y8 = 0;
            int ix = x8 >> 8;
            int iy = y8 >> 8;
            int rx, ry;
            if (ix >= Width - 1)
            {
                ix = Width - 2;
                rx = 256;
            }
            else
            {
                rx = x8 - ix * 256;
            }
            if (iy >= Height - 1)
            {
                iy = Height - 2;
                ry = 256;
            }
            else
            {
                ry = y8 - iy * 256;
            }
            // Unlike the overloads above, this one blends the whole int pixel value as a single
            // number rather than per byte channel.
            int m = iy * Width + ix;
            fixed (int* pm = _map)
            {
                return (int)(((long)(pm[m] * (256 - rx) + pm[m + 1] * rx) * (256 - ry) + (long)(pm[m + _width] * (256 - rx) + pm[m + 1 + _width] * rx) * ry) >> 16);
            }
        }

        /// <summary>
        /// maximum per pixel between this and the other buffer so this buffer will get the maxumum value of both
        /// </summary>
        /// <param name="other">other buffer</param>
        public unsafe void Max(LinearBitmap32 other)
        {
            // Comparison is per byte, so each colour channel and the fourth byte take their
            // maximum independently. For example, 0x00FF0010 and 0x0010FF20 give 0x00FFFF20.
            int bytesPerline = Width * 4;
            // Rows touch disjoint index ranges in both maps, so they can run on separate cores
            // without locking. The other map must hold at least Width * Height pixels in the same
            // row layout.
            Parallel.For(0, Height, (y) =>
                    {
                        int index = y * Width;
                        fixed (int* pMap1 = &other.Map[index])
                        fixed (int* pMap2 = &Map[index])
                        {
                            byte* p = (byte*)pMap1;
                            byte* d = (byte*)pMap2;
                            for (int x = 0; x < bytesPerline; x++)
                            {
                                if (*p > *d)
                                    *d = *p;
                                p++;
                                d++;
                            }
                        }
                    }
                );
        }

        /// <summary>
        /// gets the maximum value in the map
        /// </summary>
        public int MaxValue()
        {
            // Pixels are compared as signed ints, so values with the top bit set count as
            // negative. A map with only such values, or an empty map, returns 0.
            int max = 0;
            for (int i = 0; i < Map.Length; i++)
            {
                if (Map[i] > max)
                {
                    max = Map[i];
                }
            }
            return max;
        }
    }
}
