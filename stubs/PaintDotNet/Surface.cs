// Stand-in for the host's Surface: a block of real BGRA pixels in unmanaged memory, row after row.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace PaintDotNet
{
    public enum SurfaceCreationFlags { None = 0, DoNotZeroFillHint = 1 }

    public sealed unsafe class Surface : IDisposable, ICloneable
    {
        private IntPtr scan0;
        private readonly int width, height, stride;

        public Surface(int width, int height)
        {
            if (width < 0 || height < 0) throw new ArgumentOutOfRangeException(width < 0 ? nameof(width) : nameof(height));
            this.width = width; this.height = height; stride = width * 4;
            long bytes = Math.Max(1L, (long)stride * height);
            scan0 = Marshal.AllocHGlobal(new IntPtr(bytes));
            for (long i = 0; i < bytes; i++) ((byte*)scan0)[i] = 0;
        }

        public Surface(Size size) : this(size.Width, size.Height) { }
        public Surface(Size size, SurfaceCreationFlags flags) : this(size.Width, size.Height) { }

        public int Width => width;
        public int Height => height;
        public int Stride => stride;
        public Size Size => new Size(width, height);
        public Rectangle Bounds => new Rectangle(0, 0, width, height);
        public IntPtr Scan0Pointer => scan0;

        public ColorBgra this[int x, int y]
        {
            get { CheckPoint(x, y); return *GetPointAddressUnchecked(x, y); }
            set { CheckPoint(x, y); *GetPointAddressUnchecked(x, y) = value; }
        }

        public ColorBgra this[Point pt]
        {
            get => this[pt.X, pt.Y];
            set => this[pt.X, pt.Y] = value;
        }

        private void CheckPoint(int x, int y)
        {
            if (x < 0 || y < 0 || x >= width || y >= height)
                throw new ArgumentOutOfRangeException("(x,y)", new Point(x, y), "Coordinates out of range, max=" + new Size(width - 1, height - 1));
        }

        public bool IsVisible(int x, int y) => x >= 0 && y >= 0 && x < width && y < height;
        public ColorBgra GetPoint(int x, int y) => this[x, y];
        public ColorBgra GetPointUnchecked(int x, int y) => *GetPointAddressUnchecked(x, y);
        public ColorBgra* GetPointAddressUnchecked(int x, int y) => (ColorBgra*)((byte*)scan0 + (long)y * stride) + x;
        public ColorBgra* GetPointAddress(int x, int y) { CheckPoint(x, y); return GetPointAddressUnchecked(x, y); }
        public ColorBgra* GetRowAddressUnchecked(int y) => GetPointAddressUnchecked(0, y);
        public ColorBgra* GetRowAddress(int y) { CheckPoint(0, y); return GetRowAddressUnchecked(y); }
        /// <summary>Row y as a block of bytes (B, G, R, A per pixel) over the surface's own memory.</summary>
        public MemoryBlock GetRow(int y) => new MemoryBlock((byte*)GetRowAddress(y), (long)width * 4);
        public MemoryBlock Scan0 => new MemoryBlock((byte*)scan0, (long)height * stride);

        public void Clear(ColorBgra color) => Clear(Bounds, color);
        public void Clear() => Clear(ColorBgra.TransparentBlack);
        public void Clear(Rectangle rect, ColorBgra color)
        {
            rect.Intersect(Bounds);
            for (int y = rect.Top; y < rect.Bottom; y++)
            {
                ColorBgra* p = GetPointAddressUnchecked(rect.Left, y);
                for (int x = 0; x < rect.Width; x++) p[x] = color;
            }
        }

        /// <summary>The transparency checkerboard: 8-pixel squares, white and light grey, opaque.</summary>
        public void ClearWithCheckerboardPattern()
        {
            for (int y = 0; y < height; y++)
            {
                ColorBgra* p = GetRowAddressUnchecked(y);
                for (int x = 0; x < width; x++) p[x] = ((x >> 3) + (y >> 3)) % 2 == 0 ? ColorBgra.FromBgra(255, 255, 255, 255) : ColorBgra.FromBgra(191, 191, 191, 255);
            }
        }

        /// <summary>Copies the part of source that overlaps this surface, to the same place.</summary>
        public void CopySurface(Surface source) => CopySurface(source, Point.Empty, source.Bounds);
        public void CopySurface(Surface source, Rectangle roi) => CopySurface(source, roi.Location, roi);
        public void CopySurface(Surface source, Point dstOffset) => CopySurface(source, dstOffset, source.Bounds);
        public void CopySurface(Surface source, Rectangle[] rois) { foreach (Rectangle r in rois) CopySurface(source, r); }
        public void CopySurface(Surface source, PdnRegion region) => CopySurface(source, region.GetRegionScansInt());

        /// <summary>Copies sourceRoi of source to this surface with its top-left corner at dstOffset.</summary>
        public void CopySurface(Surface source, Point dstOffset, Rectangle sourceRoi)
        {
            sourceRoi.Intersect(source.Bounds);
            Rectangle dstRect = new Rectangle(dstOffset, sourceRoi.Size);
            dstRect.Intersect(Bounds);
            int dx = dstOffset.X - sourceRoi.X, dy = dstOffset.Y - sourceRoi.Y;
            for (int y = dstRect.Top; y < dstRect.Bottom; y++)
                Buffer.MemoryCopy(source.GetPointAddressUnchecked(dstRect.Left - dx, y - dy), GetPointAddressUnchecked(dstRect.Left, y), dstRect.Width * 4L, dstRect.Width * 4L);
        }

        public Surface Clone()
        {
            Surface s = new Surface(width, height);
            s.CopySurface(this);
            return s;
        }

        object ICloneable.Clone() => Clone();

        /// <summary>A GDI+ bitmap that shares this surface's pixels.</summary>
        /// <summary>Each aliased bitmap keeps its surface (and so the pixels it draws on) alive.</summary>
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Bitmap, Surface> aliases = new System.Runtime.CompilerServices.ConditionalWeakTable<Bitmap, Surface>();

        public Bitmap CreateAliasedBitmap() => CreateAliasedBitmap(Bounds, true);
        public Bitmap CreateAliasedBitmap(bool alpha) => CreateAliasedBitmap(Bounds, alpha);
        public Bitmap CreateAliasedBitmap(Rectangle bounds) => CreateAliasedBitmap(bounds, true);
        /// <remarks>Mono's GDI+ keeps an Argb bitmap on user memory in a private copy (drawing never reaches the
        /// pixels), so the alias with alpha is PArgb, which works on the pixels themselves: exact where they are opaque.</remarks>
        public Bitmap CreateAliasedBitmap(Rectangle bounds, bool alpha)
        {
            bounds.Intersect(Bounds);
            if (bounds.Width <= 0 || bounds.Height <= 0) throw new ArgumentOutOfRangeException(nameof(bounds));
            Bitmap alias = new Bitmap(bounds.Width, bounds.Height, stride, alpha ? PixelFormat.Format32bppPArgb : PixelFormat.Format32bppRgb, (IntPtr)GetPointAddressUnchecked(bounds.Left, bounds.Top));
            aliases.Add(alias, this);
            return alias;
        }

        public static Surface CopyFromBitmap(Bitmap bitmap)
        {
            Surface s = new Surface(bitmap.Width, bitmap.Height);
            s.CopyFromGdipBitmap(bitmap, false);
            return s;
        }

        /// <summary>With detectDishonestAlpha, a bitmap whose alpha is 0 everywhere (alpha it does not really carry) is made opaque.</summary>
        public static Surface CopyFromBitmap(Bitmap bitmap, bool detectDishonestAlpha)
        {
            Surface s = CopyFromBitmap(bitmap);
            bool noAlpha = detectDishonestAlpha;
            for (int y = 0; y < s.Height && noAlpha; y++)
                for (int x = 0; x < s.Width && noAlpha; x++) noAlpha = s[x, y].A == 0;
            if (noAlpha)
                for (int y = 0; y < s.Height; y++)
                    for (int x = 0; x < s.Width; x++) s[x, y] = s[x, y].NewAlpha(255);
            return s;
        }

        /// <summary>A 32bppArgb bitmap is read as it is (exact); any other is drawn onto one first.</summary>
        public void CopyFromGdipBitmap(Bitmap bitmap, bool highQuality)
        {
            bool direct = bitmap.PixelFormat == PixelFormat.Format32bppArgb;
            using (Bitmap drawn = direct ? null : new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format32bppArgb))
            {
                Bitmap copy = drawn ?? bitmap;
                if (!direct) using (Graphics g = Graphics.FromImage(copy)) g.DrawImage(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                BitmapData data = copy.LockBits(new Rectangle(0, 0, copy.Width, copy.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                try
                {
                    int w = Math.Min(width, copy.Width), h = Math.Min(height, copy.Height);
                    for (int y = 0; y < h; y++)
                        Buffer.MemoryCopy((byte*)data.Scan0 + (long)y * data.Stride, GetRowAddressUnchecked(y), w * 4L, w * 4L);
                }
                finally { copy.UnlockBits(data); }
            }
        }

        /// <summary>A new surface holding the image's pixels.</summary>
        public static Surface CopyFromGdipImage(Image image)
        {
            Surface s = new Surface(image.Width, image.Height);
            s.CopyFromGdipImage(image, false);
            return s;
        }

        public void CopyFromGdipImage(Image image, bool highQuality)
        {
            if (image is Bitmap bitmap) { CopyFromGdipBitmap(bitmap, highQuality); return; }
            using (Bitmap b = new Bitmap(image)) CopyFromGdipBitmap(b, highQuality);
        }

        /// <summary>Bilinear sample with pixel (x, y) at the whole coordinates (x, y), as the parts read it; points outside the surface count as transparent black.</summary>
        public ColorBgra GetBilinearSample(float x, float y) => Sample(x, y, 0);
        public ColorBgra GetBilinearSample(float x, float y, bool premultiplied) => Sample(x, y, 0);
        public ColorBgra GetBilinearSampleClamped(float x, float y) => Sample(x, y, 1);
        public ColorBgra GetBilinearSampleWrapped(float x, float y) => Sample(x, y, 2);

        private ColorBgra Sample(float x, float y, int mode)
        {
            if (width == 0 || height == 0 || float.IsNaN(x) || float.IsNaN(y)) return ColorBgra.TransparentBlack;
            float fx = x, fy = y;
            int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
            float ax = fx - x0, ay = fy - y0;
            ColorBgra c00 = Fetch(x0, y0, mode), c10 = Fetch(x0 + 1, y0, mode), c01 = Fetch(x0, y0 + 1, mode), c11 = Fetch(x0 + 1, y0 + 1, mode);
            float w00 = (1 - ax) * (1 - ay), w10 = ax * (1 - ay), w01 = (1 - ax) * ay, w11 = ax * ay;
            float a = c00.A * w00 + c10.A * w10 + c01.A * w01 + c11.A * w11;
            if (a <= 0) return ColorBgra.TransparentBlack;
            float b = (c00.B * c00.A * w00 + c10.B * c10.A * w10 + c01.B * c01.A * w01 + c11.B * c11.A * w11) / a;
            float g = (c00.G * c00.A * w00 + c10.G * c10.A * w10 + c01.G * c01.A * w01 + c11.G * c11.A * w11) / a;
            float r = (c00.R * c00.A * w00 + c10.R * c10.A * w10 + c01.R * c01.A * w01 + c11.R * c11.A * w11) / a;
            return ColorBgra.FromBgraClamped(b, g, r, a);
        }

        private ColorBgra Fetch(int x, int y, int mode)
        {
            if (mode == 1) { x = Math.Max(0, Math.Min(width - 1, x)); y = Math.Max(0, Math.Min(height - 1, y)); }
            else if (mode == 2) { x = ((x % width) + width) % width; y = ((y % height) + height) % height; }
            else if (!IsVisible(x, y)) return ColorBgra.TransparentBlack;
            return GetPointUnchecked(x, y);
        }

        public void Dispose()
        {
            if (scan0 != IntPtr.Zero) { Marshal.FreeHGlobal(scan0); scan0 = IntPtr.Zero; }
            GC.SuppressFinalize(this);
        }

        ~Surface() { if (scan0 != IntPtr.Zero) Marshal.FreeHGlobal(scan0); }
    }
}
