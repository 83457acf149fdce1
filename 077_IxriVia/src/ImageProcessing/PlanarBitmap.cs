/*
 * Holds an image as an array of float planes, one per channel, and converts it to and from packed
 * 32-bit linear bitmaps, GDI+ bitmaps, WPF bitmap frames, files, streams and the clipboard.
 * Reading 8-bit data goes through an inverse-gamma table and writing goes through a forward table;
 * both are built lazily from Gamma, dropped whenever Gamma changes, and skipped on the plain copy
 * paths when Gamma is 1. The converters keep planes in R, G, B order (then A, or C, M, Y, K), so
 * packed formats are read and written through a plane-to-byte mapping such as 2 - p for memory
 * stored B, G, R. Loading and saving first ask a static list of registered format handlers,
 * matched by extension, and otherwise fall back to the WPF codecs. TakeOver and SwapContents move
 * plane arrays between instances without copying, while Assign(PlanarBitmap) copies pixel data.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Media.Imaging;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using IxriVia.ImageProcessing.FileFormats;
using IxriVia.Mathematics.LinearAlgebra;
using IxriVia.Mathematics;
using System.Threading.Tasks;
using PixelFormats = System.Windows.Media.PixelFormats;

namespace IxriVia.ImageProcessing
{
    /// <summary>
    /// Planes are separate objects, but Width and Height come only from plane 0, so every plane is
    /// meant to share one size, which New(width, height, ...) gives them.
    /// </summary>
    public class PlanarBitmap
    {
        /// <summary>
        /// Options for Assign(BitmapFrame), combinable with |. KeepCMYK keeps Cmyk32 images as four
        /// CMYK planes instead of converting them to RGB. KeepAlpha keeps the alpha of Bgra32,
        /// Pbgra32, Rgba64 and Prgba64 as a fourth plane. The default 0 gives three RGB planes for
        /// all of these.
        /// </summary>
        [Flags]
        public enum DecodingOptions { KeepCMYK = 1, KeepAlpha = 2 }

        /// <summary>
        /// Shared by every instance. Loading and saving walk it in registration order and use the
        /// first handler whose format list contains the extension, so an earlier handler wins over
        /// a later one and over the built-in codecs.
        /// </summary>
        private static List<BitmapFileFormatHandler> _fileFormatHandlers = new List<BitmapFileFormatHandler>();

        /// <summary>
        /// Cached float-to-byte table for output; null until first needed, and reset by the Gamma
        /// setter when the exponent changes.
        /// </summary>
        private byte[] _floatToByteGammaLUT;
        /// <summary>
        /// Cached byte-to-float table for 8-bit input, built with exponent 1 / Gamma.
        /// </summary>
        private float[] _byteToFloatGammaLUT;

        //the memory is arranged so that each plane contains all pixels of a channel
        public BitmapPlane[] Planes = null;

        public string Name;

        private float _gamma;
        /// <summary>
        /// Returns null while Gamma is 1, so callers must cope with a missing table; the paint
        /// methods therefore fill the field themselves instead of using this property.
        /// </summary>
        public byte[] GammaLUT
        {
            get
            {
                if (_floatToByteGammaLUT == null && Gamma != 1)
                {
                    _floatToByteGammaLUT = BitmapGammaLookup.CreateGammaLookupFloatToByte(Gamma);
                }
                return _floatToByteGammaLUT;

            }
        }

        /// <summary>
        /// Built lazily like GammaLUT and also null at Gamma 1; the 8-bit readers ask for it only
        /// in their Gamma != 1 branches.
        /// </summary>
        public float[] InvGammaLUT
        {
            get
            {
                if (_byteToFloatGammaLUT == null && Gamma != 1)
                {
                    _byteToFloatGammaLUT = BitmapGammaLookup.CreateGammaLookupByteToFloat(1f / Gamma);
                }
                return _byteToFloatGammaLUT;
            }
        }

        /// <summary>
        /// One character per plane. The getter joins the plane names, e.g. "RGBA", which
        /// GetBitmapFrame compares as whole strings. The setter gives plane i the i-th character,
        /// so a string longer than PlaneCount throws IndexOutOfRangeException, and a shorter one
        /// leaves the remaining names unchanged.
        /// </summary>
        public string PlaneNames
        {
            get
            {
                return string.Join("", Planes.Select(p => p.Name));
            }
            set
            {
                for (int i = 0; i < value.Length; i++)
                {
                    Planes[i].Name = value[i].ToString();
                }
            }
        }

        /// <summary>
        /// Example: a 640 x 480 three-plane image named a.png gives "a.png 640 x 480 x 3". With no
        /// planes, only the name is returned, or the type name when the name is empty.
        /// </summary>
        public override string ToString()
        {
            if (PlaneCount > 0)
            return Name + " " + Width + " x " + Height + " x " + PlaneCount;
            else if (!string.IsNullOrEmpty(Name))
                return Name;
            else
                return base.ToString();
        }

        /// <summary>
        /// Starts with no planes, so Width and Height cannot be read until a New or Assign call
        /// fills Planes.
        /// </summary>
        public PlanarBitmap(float gamma = 2.2f)
        {
            Gamma = gamma;
        }

        /// <summary>
        /// Creates planeCount empty plane objects with no size yet; they still need New(width,
        /// height, ...) or an Assign before use.
        /// </summary>
        public PlanarBitmap(int planeCount, float gamma)
        {
            New(planeCount, gamma);
        }

        public PlanarBitmap(int width, int height, int planeCount, float gamma)
        {
            New(width, height, planeCount, gamma);
        }

        /// <summary>
        /// Deep copy: Assign gives this instance its own planes and copies each plane's pixels into
        /// them.
        /// </summary>
        public PlanarBitmap(PlanarBitmap source)
        {
            Assign(source);
        }

        /// <summary>
        /// The gamma is set before Assign and decides whether bytes pass through InvGammaLUT; the
        /// result has three planes and no alpha.
        /// </summary>
        public PlanarBitmap(LinearBitmap32 source, float gamma = 1f) : this(gamma)
        {
            Assign(source);
        }

        /// <summary>
        /// The plane object itself is stored, not copied, so changes through either reference show
        /// in both.
        /// </summary>
        public PlanarBitmap(BitmapPlane plane, float gamma = 1f) : this(gamma)
        {
            Planes = new BitmapPlane[] {plane};
            Name = plane.Name;
        }

        /// <summary>
        /// Both read plane 0 and throw when Planes is null or empty.
        /// </summary>
        public int Width { get { return Planes[0].Width; } }
        public int Height { get { return Planes[0].Height; } }

        /// <summary>
        /// Zero when Planes is null, so loops bounded by PlaneCount do nothing on an empty bitmap.
        /// </summary>
        public int PlaneCount 
        { 
            get 
            {
                if (Planes != null)
                    return Planes.Length; 
                 else
                    return 0;
            } 
            // Array.Resize keeps the existing planes up to the new count and leaves any added
            // slots null for the caller to fill; on a null Planes it creates a new array of nulls.
            set
            {
                Array.Resize(ref Planes, value);
            }
        }

        /// <summary>
        /// Returns the plane object itself, so writes through it change this bitmap; the setter
        /// replaces a plane without checking its size.
        /// </summary>
        public BitmapPlane this[int planeIndex]
        {
            get { return Planes[planeIndex]; }
            set { Planes[planeIndex] = value; }
        }

        /// <summary>
        /// The pixel at (x, y) as an opaque colour: planes 0, 1, 2 are R, G, B; 0..1 becomes 0..255,
        /// rounded and clamped.
        /// </summary>
        public global::PaintDotNet.ColorBgra this[int x, int y]
        {
            // Reads planes 0 to 2, so a bitmap with fewer than three planes, such as a single grey
            // plane, throws here.
            get
            {
                return global::PaintDotNet.ColorBgra.FromBgraClamped(Planes[2][x, y] * 255, Planes[1][x, y] * 255, Planes[0][x, y] * 255, 255f);
            }
        }

        /// <summary>
        /// A different value drops both cached tables so they are rebuilt for the new exponent on
        /// next use; assigning the same value keeps them.
        /// </summary>
        public float Gamma
        {
            get { return _gamma; }
            set
            {
                if (value != _gamma)
                {
                    _byteToFloatGammaLUT = null;
                    _floatToByteGammaLUT = null;
                }
                _gamma = value;
            }
        }

        /// <summary>
        /// Keeps the existing plane objects when the count already matches, which lets New(width,
        /// height, ...) reuse their memory; otherwise every plane is a fresh empty object. The
        /// gamma is applied in both cases and may clear the cached tables.
        /// </summary>
        public void New(int planeCount, float gamma)
        {
            if (Planes == null || planeCount != Planes.Length)
            {
                Planes = new BitmapPlane[planeCount];
                for (int i = 0; i < PlaneCount; i++)
                {
                    Planes[i] = new BitmapPlane();
                }
            }
            Gamma = gamma;
        }

        /// <summary>
        /// Sizes every plane through BitmapPlane.New and passes the optional pool on, so all planes
        /// get the same width and height.
        /// </summary>
        public void New(int width, int height, int planeCount, float gamma, BitmapPlanePool pool = null)
        {
            New(planeCount, gamma);
            for (int i = 0; i < planeCount; i++)
            {
                Planes[i].New(width, height, pool);
            }
        }


        /// <summary>
        /// Plane i reads byte 2 - i of each 4-byte pixel (alpha plane 3 reads byte 3), so planes 0, 1 and 2 come out as R, G and
        /// B from memory stored in B, G, R order. Rows are packed at Width * 4 bytes.
        /// </summary>
        public unsafe void Assign(LinearBitmap32 source, bool includeAlpha = false)
        {
            // Uses the current Gamma, so the caller sets it beforehand; the bitmap gets three
            // planes unless includeAlpha asks for a fourth.
            New(source.Width, source.Height, includeAlpha ? 4 : 3,Gamma);
            int[] map = source.Map;
            fixed (int* pMap = map)
            {
                // At Gamma 1 the bytes are stored without a table; otherwise each byte is looked
                // up in InvGammaLUT.
                if (Gamma == 1f)
                {
                    for (int i = 0; i < PlaneCount; i++)
                    {
                        Planes[i].SetPixels((byte*)pMap, i == 3 ? 3 : 2 - i, 4, Width * 4);
                    }
                }
                else
                {

                    for (int i = 0; i < PlaneCount; i++)
                    {
                        Planes[i].SetPixels((byte*)pMap, i == 3 ? 3 : 2 - i, 4, Width * 4, InvGammaLUT);
                    }
                }
            }
        }

        //transfer the contents of 'source' into the current instance (possibly re-using already allocated memory among planes)
        public void Assign(PlanarBitmap source)
        {
            // New takes the source's gamma, which clears this instance's tables if the exponent
            // differs, so tables taken over below always match the gamma.
            New(source.PlaneCount,source.Gamma);

            Name = source.Name;
            // Planes copy independently of each other, which lets them run in parallel; this
            // relies on this bitmap and the source holding distinct plane objects.
            Parallel.For(0, PlaneCount, (p) => Planes[p].Assign(source.Planes[p]));
            // The source's cached tables are borrowed only where none are cached here; with an
            // unchanged gamma the tables already held are still valid.
            if (_byteToFloatGammaLUT == null)
                _byteToFloatGammaLUT = source._byteToFloatGammaLUT;
            if (_floatToByteGammaLUT == null)
                _floatToByteGammaLUT = source._floatToByteGammaLUT;
        }

        //quick assign by reference
        public void TakeOver(PlanarBitmap source)
        {
            // Gamma is set first, so a changed exponent clears the old tables before the source's
            // tables are borrowed below.
            Gamma = source.Gamma;
            Name = source.Name;
            Planes = source.Planes;
            // The source is left with no planes (PlaneCount 0), so the two bitmaps never share the
            // plane array; the source keeps its name and gamma.
            source.Planes = null;
            if (_byteToFloatGammaLUT == null)
                _byteToFloatGammaLUT = source._byteToFloatGammaLUT;
            if (_floatToByteGammaLUT == null)
                _floatToByteGammaLUT = source._floatToByteGammaLUT;
        }
        
        /// <summary>
        /// Called at the start of LoadFromStream, so a failed load leaves no stale planes or name
        /// behind.
        /// </summary>
        private void Clear()
        {
            Planes = null;
            Name = null;
        }

        /// <summary>
        /// Converts the whole image at scale 1 into a packed 32-bit bitmap.
        /// </summary>
        public LinearBitmap32 GetLinearBitmap()
        {
            return GetLinearBitmap(ROI.Rectangle(0, 0, Width, Height));
        }

        public LinearBitmap32 GetLinearBitmap(ROI srcRect)
        {
            LinearBitmap32 result = new LinearBitmap32(srcRect.Width, srcRect.Height);
            // -1 sets all four bytes of every pixel to 255. Areas no plane covers therefore stay
            // white, and the fourth byte, which the painter never writes, stays 255.
            result.Fill(-1);
            PaintToLinearBitmap(result, new Vector2i(-srcRect.Left, -srcRect.Top), 1);
            return result;
        }

        /// <summary>
        /// Paints into dest at a zoom. Scale 1 copies pixels; a scale above 1 enlarges by the
        /// integer part of scale; a scale below 1 shrinks by the integer part of 1 / scale. Only
        /// byte offsets 0 to 2 of each destination pixel are written: plane p goes to byte 2 - p,
        /// or a single plane goes to all three bytes as grey.
        /// </summary>
        public unsafe void PaintToLinearBitmap(LinearBitmap32 dest, Vector2i dstLocation, float scale)
        {
            // First checks, in destination pixels, whether the scaled image overlaps dest at all;
            // if not, nothing is written. Example: a 100 x 80 image at scale 2 and location (0, 0)
            // covers 200 x 160, which leaves a 150 x 150 overlap with a 150 x 150 destination.
            ROI destROI = ROI.Rectangle(0, 0, dest.Width, dest.Height);
            ROI srcROI = ROI.Rectangle(0, 0, (int)(Width * scale), (int)(Height * scale));
            srcROI.Offset((int)(-dstLocation.X * scale), (int)(-dstLocation.Y * scale));
            destROI.Intersect(srcROI);
            if (destROI.Width > 0 && destROI.Height > 0)
            {
                // Then works out the same area in source pixels: dest's size divided by scale,
                // moved by dstLocation and clipped to the image. In the example above that is 75 x
                // 75, which stays 75 x 75 after clipping to 100 x 80.
                ROI dstRect = ROI.Rectangle(0, 0, (int)(dest.Width / scale), (int)(dest.Height / scale));
                ROI srcRect = ROI.Rectangle(0, 0, Width, Height);
                dstRect.Offset(dstLocation.X, dstLocation.Y);
                srcRect.Intersect(dstRect);

                int[] dstMap = dest.Map;
                // dest.BytesPerLine is passed as the row stride, while the step between pixels is
                // fixed at 4 bytes.
                int dstBytesPerPixel = dest.BytesPerLine;
                fixed (int* pMap = dstMap)
                {
                    // The direct copy requires both no resizing and no gamma; every other
                    // combination goes through a float-to-byte table.
                    if (scale == 1f && Gamma == 1)
                    {
                        // A one-plane image is written to bytes 0, 1 and 2 alike, which gives
                        // grey.
                        if (Planes.Count() == 1)
                        {
                            for (int plane = 0; plane < 3; plane++)
                            {
                                Planes[0].GetPixels((byte*)pMap, plane, 4, dstBytesPerPixel, srcRect);
                            }
                        }
                        else
                        {
                            // Only planes 0 to 2 are painted; a fourth plane, such as alpha, is
                            // ignored.
                            for (int plane = 0; plane < 3; plane++)
                            {
                                Planes[plane].GetPixels((byte*)pMap, 2 - plane, 4, dstBytesPerPixel, srcRect);
                            }
                        }
                    }
                    else
                    {
                        // The field is filled directly rather than through GammaLUT, because that
                        // property yields null at Gamma 1, while the resizing calls below still
                        // need a table.
                        if (_floatToByteGammaLUT == null)
                        {
                            _floatToByteGammaLUT = BitmapGammaLookup.CreateGammaLookupFloatToByte(Gamma);
                        }

                        if (scale == 1f)
                        {
                            if (Planes.Count() == 1)
                            {
                                for (int plane = 0; plane < 3; plane++)
                                {
                                    Planes[0].GetPixels((byte*)pMap, plane, 4, dstBytesPerPixel, srcRect, _floatToByteGammaLUT);
                                }
                            }
                            else
                            {
                                for (int plane = 0; plane < 3; plane++)
                                {
                                    Planes[plane].GetPixels((byte*)pMap, 2 - plane, 4, dstBytesPerPixel, srcRect, _floatToByteGammaLUT);
                                }
                            }
                        }
                        else if (scale > 1f)
                        {
                            // The (int) cast truncates, so scale 2.5 enlarges by a factor of 2.
                            if (Planes.Count() == 1)
                            {
                                for (int plane = 0; plane < 3; plane++)
                                {
                                    Planes[0].GetPixelsIncrease((byte*)pMap, plane, 4, dstBytesPerPixel, srcRect, (int)scale, _floatToByteGammaLUT);
                                }
                            }
                            else
                            {
                                for (int plane = 0; plane < 3; plane++)
                                {
                                    Planes[plane].GetPixelsIncrease((byte*)pMap, 2 - plane, 4, dstBytesPerPixel, srcRect, (int)scale, _floatToByteGammaLUT);
                                }
                            }
                        }
                        else
                        {
                            // Truncation again: scale 0.4 gives 1 / 0.4 = 2.5 and a reduce factor
                            // of 2.
                            int reduceFactor = (int)(1f / scale);
                            if (Planes.Count() == 1)
                            {
                                for (int plane = 0; plane < 3; plane++)
                                {
                                    Planes[0].GetPixelsReduce((byte*)pMap, plane, 4, dstBytesPerPixel, srcRect, reduceFactor, _floatToByteGammaLUT);
                                }
                            }
                            else
                            {
                                for (int plane = 0; plane < 3; plane++)
                                {
                                    Planes[plane].GetPixelsReduce((byte*)pMap, 2 - plane, 4, dstBytesPerPixel, srcRect, reduceFactor, _floatToByteGammaLUT);
                                }

                            }
                        }
                    }
                }
            }
        }

        //Swaps the memory between the bitmaps (planes and gamma) to avoid copying memory.
        public static void SwapContents(PlanarBitmap bitmap1, PlanarBitmap bitmap2)
        {
            //we use a temp as a buffer
            PlanarBitmap tempBitmap = new PlanarBitmap(2.2f);
            // Each TakeOver leaves its source without planes. After the three moves the temporary
            // is empty, and the two bitmaps hold each other's planes, names and gamma; the
            // temporary's 2.2 is overwritten.
            tempBitmap.TakeOver(bitmap1);
            bitmap1.TakeOver(bitmap2);
            bitmap2.TakeOver(tempBitmap);
        }

        /// <summary>
        /// Plane p of image is pasted into plane p, so image needs at least PlaneCount planes; each
        /// paste touches only its own plane, which lets them run in parallel.
        /// </summary>
        public void PasteImage(PlanarBitmap image, int destX, int destY)
        {
            Parallel.For(0, PlaneCount, p => Planes[p].Paste(image[p], destX, destY));
        }

        /// <summary>
        /// Same pairing of planes, with alpha handed to every plane's paste; these run one plane
        /// after another.
        /// </summary>
        public void PasteImage(PlanarBitmap image, BitmapPlane alpha, int destX, int destY)
        {
            for (int p = 0; p < PlaneCount; p++)
                Planes[p].Paste(image[p], alpha, destX, destY);
        }

        public void PasteImage(PlanarBitmap source, BitmapPlane sourceAlpha, BitmapPlane destAlpha, int destX, int destY)
        {
            for (int p = 0; p < PlaneCount; p++)
                Planes[p].Paste(source[p], sourceAlpha, destAlpha, destX, destY);
        }

        /// <summary>
        /// Sets every pixel of every plane to value, with the planes filled in parallel.
        /// </summary>
        public void Fill(float value)
        {
            Parallel.For(0, PlaneCount, p => Planes[p].Fill(value));
        }

        //pixel converters
        public unsafe void Assign(System.Drawing.Bitmap source)
        {
            int bitsPerPlane, bytesPerPixel;

            // Chooses the format the bitmap is locked in, and GDI+ converts to it during LockBits.
            // 16-bit grey is read as 48-bit RGB, 64-bit ARGB as four 16-bit values per pixel, and
            // the 32-bit formats as 4 bytes per pixel. Every other format is read as 24-bit RGB.
            PixelFormat fmt = source.PixelFormat;
            switch (fmt)
            {
                case PixelFormat.Format16bppGrayScale:
                    bitsPerPlane = 16;
                    bytesPerPixel = 3;
                    fmt = PixelFormat.Format48bppRgb;
                    break;
                case PixelFormat.Format48bppRgb:
                    bitsPerPlane = 16;
                    bytesPerPixel = 3;
                    break;
                case PixelFormat.Format64bppArgb:
                    bitsPerPlane = 16;
                    bytesPerPixel = 4;
                    fmt = PixelFormat.Format64bppArgb;
                    break;
                case PixelFormat.Format32bppRgb:
                case PixelFormat.Format32bppArgb:
                    bitsPerPlane = 8;
                    bytesPerPixel = 4;
                    break;
                default:
                    bitsPerPlane = 8;
                    bytesPerPixel = 3;
                    fmt = PixelFormat.Format24bppRgb;
                    break;
            }

            // The lock is taken before the try block, so UnlockBits in finally runs only for a
            // lock that succeeded, even when New or SetPixels throws.
            BitmapData data = source.LockBits(new Rectangle(0, 0, source.Width, source.Height), ImageLockMode.ReadOnly, fmt);
            try
            {
                // The result always has three RGB planes; the alpha of 32-bit and 64-bit sources
                // is skipped, and plane p reads element 2 - p because GDI+ stores B, G, R.
                New(source.Width, source.Height, 3, Gamma);
                PlaneNames = "RGB";
                // In the 16-bit path the pointer is ushort*, so bytesPerPixel acts as ushorts per
                // pixel (3 or 4) and the stride is halved to ushorts. The table has 8193 entries
                // and exponent 2.2 / Gamma.
                if (bitsPerPlane == 16)
                {
                    float[] lut = BitmapGammaLookup.CreateGammaLookupRangeToFloat(2.2f / Gamma, 8193);
                    for (int plane = 0; plane < 3; plane++)
                        Planes[plane].SetPixels((ushort*)data.Scan0, 2 - plane, bytesPerPixel, data.Stride / 2, lut);
                }
                else
                {
                    // 8-bit data are stored without a table at Gamma 1, and otherwise through
                    // InvGammaLUT.
                    if (Gamma == 1)
                    {
                        for (int plane = 0; plane < 3; plane++)
                        {
                            Planes[plane].SetPixels((byte*)data.Scan0, 2 - plane, bytesPerPixel, data.Stride);
                        }
                    }
                    else
                    {
                        for (int plane = 0; plane < 3; plane++)
                        {
                            Planes[plane].SetPixels((byte*)data.Scan0, 2 - plane, bytesPerPixel, data.Stride, InvGammaLUT);
                        }
                    }
                }
            }
            finally
            {
               source.UnlockBits(data);
            }
        }

        /// <summary>
        /// The whole image at scale 1, as a new 24-bit GDI+ bitmap.
        /// </summary>
        public Bitmap GetBitmap()
        {
            return GetBitmap(new Rectangle(0, 0, Width, Height));
        }

        public Bitmap GetBitmap(Rectangle srcRect)
        {
            // Made 24-bit, so PaintToBitmap locks it in its own format and writes 3 bytes per
            // pixel.
            Bitmap result = new Bitmap(srcRect.Width, srcRect.Height, PixelFormat.Format24bppRgb);
            PaintToBitmap(result, new Point(-srcRect.Left, -srcRect.Top), 1);
            return result;
        }

        /// <summary>
        /// Inverts one ink byte and the black byte, blends them, then rounds and clamps to 0..255.
        /// Examples: col 0 with black 0 gives 255, col 255 with black 0 gives 51, and col 255 with
        /// black 255 gives 0.
        /// </summary>
        private static byte CMYK2RGB(byte col, byte black)
        {
            //from http://www.easyrgb.com/index.php?X=MATH&H=14#text14
            col = (byte)(255 - col);
            black = (byte)(255 - black);
            return (byte)IntMath.EnsureRange(IntMath.Round(col * 0.3 + black * 0.2 + col * black * 0.00196078431372549), 0, 255);
        }

        /// <summary>
        /// Copies every pixel of the frame into a byte array at its packed row size. Palette
        /// formats are widened to 3-byte RGB, and CMYK is turned into RGB unless KeepCMYK is set.
        /// The planes are then filled through mapPlane, which gives the channel index each plane
        /// reads inside a source pixel.
        /// </summary>
        public unsafe void Assign(System.Windows.Media.Imaging.BitmapFrame source, DecodingOptions decodingOptions = 0)
        {
            int bytesPerPixel;
            int planeCount;
            int bitsPerChannel;
            // Identity by default, so plane p reads channel p of each pixel; the blue-first
            // formats switch it to 2 - p.
            Func<int, int> mapPlane = (p) => p;
            string planeNames;

            //determine memory layout and color map for source pixel format 
            var pxFmt = source.Format;
            if (pxFmt == PixelFormats.Gray8)
            {
                planeCount = 1;
                planeNames = "G";
                bytesPerPixel = 1;
                bitsPerChannel = 8;
            }
            else if (pxFmt == PixelFormats.Gray16)
            {
              planeCount = 1; planeNames = "G"; bytesPerPixel = 2; bitsPerChannel = 16;
            }
            else if (pxFmt == PixelFormats.Rgb24)
            {
                planeCount = 3; planeNames = "RGB"; bytesPerPixel = 3; bitsPerChannel = 8;
            }
            else if (pxFmt == PixelFormats.Bgr24)
            {
                planeCount = 3; planeNames = "RGB"; bytesPerPixel = 3; bitsPerChannel = 8;
                mapPlane = p => 2 - p;
            }
            else if (pxFmt == PixelFormats.Bgr32)
            {
                planeCount = 3; planeNames = "RGB"; bytesPerPixel = 4; bitsPerChannel = 8;
                mapPlane = p => 2 - p;
            }
            else if (pxFmt == PixelFormats.Bgra32 || pxFmt == PixelFormats.Pbgra32)
            {
                // Without KeepAlpha the fourth byte is skipped; with it, plane 3 reads byte 3
                // while planes 0 to 2 read bytes 2, 1 and 0.
                if ((decodingOptions & DecodingOptions.KeepAlpha) == 0)
                {
                    planeCount = 3; planeNames = "RGB";
                    mapPlane = p => 2 - p;
                }
                else
                {
                    planeCount = 4; planeNames = "RGBA";
                    mapPlane = p => p == 3 ? 3 : 2 - p;
                }
                bytesPerPixel = 4;
                bitsPerChannel = 8;
            }
            else if (pxFmt == PixelFormats.Cmyk32)
            {
                planeCount = 4; planeNames = "CMYK"; bytesPerPixel = 4; bitsPerChannel = 8;
            }
            else if (pxFmt == PixelFormats.Rgb48)
            {
                planeCount = 3; planeNames = "RGB"; bytesPerPixel = 6; bitsPerChannel = 16;
            }
            else if (pxFmt == PixelFormats.Rgba64 || pxFmt == PixelFormats.Prgba64)
            {
                // Rgba64 is stored R, G, B, A, so the identity mapping holds, and KeepAlpha only
                // adds plane 3.
                if ((decodingOptions & DecodingOptions.KeepAlpha) == 0)
                {
                    planeCount = 3; planeNames = "RGB";
                }
                else
                {
                    planeCount = 4; planeNames = "RGBA";
                }
                bytesPerPixel = 8;
                bitsPerChannel = 16;
            }
            else if (pxFmt == PixelFormats.Indexed4 || pxFmt == PixelFormats.Indexed8)
            {
                planeCount = 3; planeNames = "RGB";
                bytesPerPixel = 1;
                bitsPerChannel = 8;
            }
            else if (pxFmt.BitsPerPixel == 40)
            { // Adobe 4 color image (CMYK with alpha)
                planeCount = 5; planeNames = "CMYKA"; bytesPerPixel = 5; bitsPerChannel = 8;
            }
            else
            {
                // Any other format leaves before any plane is touched, so a direct call leaves the
                // bitmap's previous contents unchanged.
                throw new Exception("Unsupported pixel format: " + pxFmt);
            }

            //decode the pixels
            int bytesPerLine = bytesPerPixel * source.PixelWidth;
            // Rows are requested unpadded at bytesPerPixel * width; for example, a 100-pixel Bgr32
            // row takes 400 bytes.
            byte[] pixels = new byte[bytesPerLine * source.PixelHeight];
            source.CopyPixels(pixels, bytesPerLine, 0);

            // Indexed4 holds two pixels per byte, high nibble first. Each index picks a palette
            // colour, which is written as R, G, B into a buffer of 3 bytes per pixel; rows are
            // filled in parallel.
            if (pxFmt == PixelFormats.Indexed4)
            {
                bytesPerPixel = 3;
                bytesPerLine = bytesPerPixel * source.PixelWidth;
                byte[] sourcePixels = new byte[bytesPerLine * source.PixelHeight];
                IList<System.Windows.Media.Color> pal = source.Palette.Colors;
                Parallel.For(0, source.PixelHeight, (y) =>
                    {
                        int si = y * source.PixelWidth;
                        int di = y * bytesPerLine;
                        for (int x = 0; x < source.PixelWidth / 2; x++)
                        {
                            System.Windows.Media.Color col = pal[pixels[si] >> 4];
                            sourcePixels[di++] = col.R;
                            sourcePixels[di++] = col.G;
                            sourcePixels[di++] = col.B;
                            col = pal[pixels[si] & 0xf];
                            sourcePixels[di++] = col.R;
                            sourcePixels[di++] = col.G;
                            sourcePixels[di++] = col.B;
                            si++;
                        }
                    }
             );
                pixels = sourcePixels;
            }
            else if (pxFmt == PixelFormats.Indexed8)
            {
                bytesPerPixel = 3;
                bytesPerLine = bytesPerPixel * source.PixelWidth;
                byte[] sourcePixels = new byte[bytesPerLine * source.PixelHeight];
                IList<System.Windows.Media.Color> pal = source.Palette.Colors;
                // One byte per pixel, so index i lands at position i * 3 of the expanded buffer.
                for (int i = 0; i < pixels.Length; i++)
                {
                    System.Windows.Media.Color col = pal[pixels[i]];
                    sourcePixels[i * 3] = col.R;
                    sourcePixels[i * 3 + 1] = col.G;
                    sourcePixels[i * 3 + 2] = col.B;
                }
                pixels = sourcePixels;
            }
            else if (pxFmt == PixelFormats.Cmyk32 && (decodingOptions & DecodingOptions.KeepCMYK) == 0)
            {
                planeCount = 3;
                int size = source.PixelWidth * source.PixelHeight;
                for (int i = 0; i < size; i++)
                {
                    pixels[i * 4] = CMYK2RGB(pixels[i * 4], pixels[i * 4 + 3]);
                    pixels[i * 4 + 1] = CMYK2RGB(pixels[i * 4 + 1], pixels[i * 4 + 3]);
                    pixels[i * 4 + 2] = CMYK2RGB(pixels[i * 4 + 2], pixels[i * 4 + 3]);
                }
                planeNames = "RGB";
            }

            //assign the decoded image to this instance
            New(source.PixelWidth, source.PixelHeight, planeCount, Gamma);
            // The names come from the branch above, e.g. "RGB" after CMYK conversion or "CMYKA"
            // for five channels.
            PlaneNames = planeNames;
            fixed (byte* p = pixels)
            {
                byte* sourcePixels = p;
                // 16-bit data are read as ushorts, so the pixel step and row length are halved:
                // Rgb48 steps 3 and Rgba64 steps 4 per pixel. The 65536-entry table covers every
                // ushort value and is built with 1 / Gamma even when Gamma is 1.
                if (bitsPerChannel == 16)
                {
                    float[] lut = BitmapGammaLookup.CreateGammaLookupRangeToFloat(1f / Gamma, 0x10000);
                    for (int plane = 0; plane < planeCount; plane++)
                        Planes[plane].SetPixels((ushort*)sourcePixels, mapPlane(plane), bytesPerPixel / 2, bytesPerLine / 2, lut);
                }
                else
                {
                    if (Gamma == 1)
                    {
                        for (int plane = 0; plane < planeCount; plane++)
                            Planes[plane].SetPixels(sourcePixels, mapPlane(plane), bytesPerPixel, bytesPerLine);
                    }
                    else
                    {
                        for (int plane = 0; plane < planeCount; plane++)
                            Planes[plane].SetPixels(sourcePixels, mapPlane(plane), bytesPerPixel, bytesPerLine, InvGammaLUT);
                    }
                }
            }
        }

        /// <summary>
        /// Builds an 8-bit WPF frame with dpi on both axes. One plane becomes Gray8 and three
        /// become Rgb24. Four planes named exactly "CMYK" become Cmyk32, and four named "RGBA"
        /// become Bgra32, with plane 3 at byte 3 and planes 0 to 2 at bytes 2, 1 and 0. Any other
        /// plane count or naming throws.
        /// </summary>
        public unsafe BitmapFrame GetBitmapFrame(double dpi = 96)
        {
            int bitsPerPlane = 8;
            int planeCount = PlaneCount;
            Func<int, int> mapPlane = p => p;

            // With 8 bits per plane this equals planeCount and is passed as the byte step between
            // pixels.
            int bytesPerPlane = bitsPerPlane * planeCount / 8;
            System.Windows.Media.PixelFormat format;
            if (planeCount == 1)
            {
                format = System.Windows.Media.PixelFormats.Gray8;
            }
            else if (planeCount == 3)
            {
                format = System.Windows.Media.PixelFormats.Rgb24;
            }
            else if (planeCount == 4 && PlaneNames == "CMYK")
            {
                format = System.Windows.Media.PixelFormats.Cmyk32;
            }
            else if (planeCount == 4 && PlaneNames == "RGBA")
            {
                format = System.Windows.Media.PixelFormats.Bgra32;
                mapPlane = p => p == 3 ? 3 : 2 - p;
            }
            else
            {
                throw new Exception("Unsupported pixel format");
            }

            //reconstruct image
            int bytesPerLine = planeCount * bytesPerPlane * Width;
            byte[] pixels = new byte[bytesPerLine * Height];
            ROI srcROI = new ROI(0, Width, 0, Height);

            fixed (byte* destPixels = pixels)
            {
                // At Gamma 1 values go out without a table; otherwise they go through the
                // float-to-byte table, which is built here if still missing.
                if (Gamma == 1)
                {
  
                    for (int plane = 0; plane < planeCount; plane++)
                        Planes[plane].GetPixels(destPixels, mapPlane(plane), bytesPerPlane, bytesPerLine, srcROI);
                }
                else
                {
                    if (_floatToByteGammaLUT == null)
                        _floatToByteGammaLUT = BitmapGammaLookup.CreateGammaLookupFloatToByte(Gamma);

                    for (int plane = 0; plane < planeCount; plane++)
                        Planes[plane].GetPixels(destPixels, mapPlane(plane), bytesPerPlane, bytesPerLine, srcROI, _floatToByteGammaLUT);
                 }
            }

            // No palette is passed, since none of the chosen formats is indexed.
            var bmp = BitmapSource.Create(Width, Height, dpi, dpi, format, null, pixels, bytesPerLine);
            return BitmapFrame.Create(bmp);
        }

        /// <summary>
        /// Follows the same zoom rules as PaintToLinearBitmap, except that the factors are rounded
        /// with IntMath.Round instead of truncated. 32-bit destinations are locked in their own
        /// format and written 4 bytes per pixel, leaving the fourth byte untouched. Any other
        /// format is locked as 24-bit, so GDI+ converts the pixels on lock and back on unlock.
        /// </summary>
        public unsafe void PaintToBitmap(Bitmap dest, Point dstLocation, float scale)
        {
            Rectangle destRect = new Rectangle(0, 0, dest.Width, dest.Height);
            Rectangle srcRect = new Rectangle(0, 0, (int)(Width * scale), (int)(Height * scale));
            srcRect.Offset((int)(-dstLocation.X * scale), (int)(-dstLocation.Y * scale));
            // Rectangle.Intersect replaces destRect with the overlap, or with an empty rectangle
            // when there is none. Only that overlap is locked below, so Scan0 points at its
            // top-left pixel.
            destRect.Intersect(srcRect);
            if (destRect.Width > 0 && destRect.Height > 0)
            {
                int dstBytesPerPixel;
                ROI clipperdstRect = ROI.Rectangle(0, 0, (int)(dest.Width / scale), (int)(dest.Height / scale));
                ROI clippedsrcRect = ROI.Rectangle(0, 0, Width, Height);
                clipperdstRect.Offset(dstLocation.X, dstLocation.Y);
                clippedsrcRect.Intersect(clipperdstRect);

                PixelFormat dstPixelFormat;
                if (dest.PixelFormat == PixelFormat.Format32bppArgb || dest.PixelFormat == PixelFormat.Format32bppRgb)
                {
                    dstBytesPerPixel = 4; dstPixelFormat = dest.PixelFormat;
                }
                else
                {
                    dstBytesPerPixel = 3; dstPixelFormat = PixelFormat.Format24bppRgb;
                }

                var dstBitmapData = dest.LockBits(destRect, ImageLockMode.ReadWrite, dstPixelFormat);
                try
                {
                    // Plane p goes to byte 2 - p because GDI+ memory is B, G, R. The three
                    // channels write different bytes of the same pixels, which lets them run in
                    // parallel.
                    if (scale == 1f && Gamma == 1)

                    {
                        if (Planes.Count() == 1)
                        {
                            Parallel.For(0, 3, (plane) =>
                                 {
                                     Planes[0].GetPixels((byte*)dstBitmapData.Scan0, plane, dstBytesPerPixel, dstBitmapData.Stride, clippedsrcRect);
                                 }
                             );
 
                        }
                        else
                        {
                            Parallel.For(0, 3, (plane) =>
                                {
                                    Planes[plane].GetPixels((byte*)dstBitmapData.Scan0, 2 - plane, dstBytesPerPixel, dstBitmapData.Stride, clippedsrcRect);
                                }
                            );
 
                        }
                    }
                    else
                    {
                        // Built directly because GammaLUT yields null at Gamma 1, while the scaled
                        // paths below still need a table.
                        if (_floatToByteGammaLUT == null)
                        {
                            _floatToByteGammaLUT = BitmapGammaLookup.CreateGammaLookupFloatToByte(Gamma);
                        }

                        if (scale == 1f)
                        {
                            if (Planes.Count() == 1)
                            {
                                for (int plane = 0; plane < 3; plane++)
                                {
                                    Planes[0].GetPixels((byte*)dstBitmapData.Scan0, plane, dstBytesPerPixel, dstBitmapData.Stride, clippedsrcRect, _floatToByteGammaLUT);
                                }
                            }
                            else
                            {
                                for (int plane = 0; plane < 3; plane++)
                                {
                                    Planes[plane].GetPixels((byte*)dstBitmapData.Scan0, 2 - plane, dstBytesPerPixel, dstBitmapData.Stride, clippedsrcRect, _floatToByteGammaLUT);
                                }
                            }
                        }
                        else if (scale > 1f)
                        {
                            int scaleFactor = IntMath.Round(scale);

                            if (Planes.Count() == 1)
                            {
                                Parallel.For(0, 3, (plane) =>
                                    {
                                        Planes[0].GetPixelsIncrease((byte*)dstBitmapData.Scan0, plane, dstBytesPerPixel, dstBitmapData.Stride,
                                            clippedsrcRect, scaleFactor, _floatToByteGammaLUT);
                                    }
                                );
                            }
                            else
                            {
                                Parallel.For(0, 3, (plane) =>
                                    {
                                        Planes[plane].GetPixelsIncrease((byte*)dstBitmapData.Scan0, 2 - plane, dstBytesPerPixel, dstBitmapData.Stride,
                                            clippedsrcRect, scaleFactor, _floatToByteGammaLUT);
                                    });
                            }
                        }
                        else
                        {
                            int reduceFactor = IntMath.Round(1f / scale);

                            if (Planes.Count() == 1)
                            {
                                Parallel.For(0, 3, (plane) =>
                                {
                                    Planes[0].GetPixelsReduce((byte*)dstBitmapData.Scan0, plane, dstBytesPerPixel, dstBitmapData.Stride,
                                        clippedsrcRect, reduceFactor, _floatToByteGammaLUT);
                                });
                            }
                            else
                            {
                                Parallel.For(0, 3, (plane) =>
                                       {
                                           Planes[plane].GetPixelsReduce((byte*)dstBitmapData.Scan0, 2 - plane, dstBytesPerPixel, dstBitmapData.Stride,
                                               clippedsrcRect, reduceFactor, _floatToByteGammaLUT);
                                       });
                            }
                        }
                    }
                }
                finally
                {
                     dest.UnlockBits(dstBitmapData);
                }
            }
        }

        /// <summary>
        /// Appends to the shared list. A handler added twice is consulted twice, and an earlier
        /// handler keeps priority for any extension it shares with a later one.
        /// </summary>
        public static void RegisterFileFormatHandler(BitmapFileFormatHandler handler)
        {
            _fileFormatHandlers.Add(handler);
        }

        /// <summary>
        /// Builds a file-dialog filter of the form "Images (list)|list". It starts with the
        /// extensions the WPF codecs read and appends each handler's non-empty load formats,
        /// separated by semicolons.
        /// </summary>
        public static string GetFileFormatFilter()
        {
            string msSaveFormats = "*.bmp;*.png;*.jpg;*.tif;*.gif;*.ico;*.wdp" + ";*.jxr";
            foreach (var handler in _fileFormatHandlers)
            {
                string formats = handler.GetLoadFormats();
                if (!string.IsNullOrEmpty(formats))
                    msSaveFormats += ";" + formats;
            }
            return @"Images (" + msSaveFormats + @")|" + msSaveFormats;
        }

        /// <summary>
        /// A matching handler fills this instance itself, and the method then returns null.
        /// Otherwise the first frame decoded by WPF is assigned and returned; PreservePixelFormat
        /// keeps the stored format so Assign(BitmapFrame) can choose its memory layout. Any
        /// failure, including an unsupported pixel format, is rethrown prefixed with "Unable to
        /// load file: ", with the original as inner exception.
        /// </summary>
        public BitmapFrame LoadFromStream(Stream stream, string formatExt = null, DecodingOptions decodingOptions = 0)
        {
            // Runs before anything else, so after a failure the bitmap has no planes and no name.
            Clear();
            try
            {
                if (formatExt != null)
                {
                    foreach (var handler in _fileFormatHandlers)
                    {
                        // A ';' is appended to both sides, so only whole list entries match:
                        // ".raw;" is found in "*.raw;*.dng;" but ".ra;" is not.
                        if ((handler.GetLoadFormats() + ";").Contains(formatExt + ";"))
                        {
                            handler.LoadFromStream(stream, formatExt, this, decodingOptions);
                            return null;
                        }
                    }
                }
                var bfd = BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
                var frame = bfd.Frames.First();
                Assign(frame, decodingOptions);
                return frame;

            }
            catch (Exception ex)
            {
                throw new Exception("Unable to load file: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// The extension is lower-cased so handler matching ignores case; for example, "IMG.PNG" is
        /// looked up as ".png".
        /// </summary>
        public BitmapFrame LoadFromFile(string fileName, DecodingOptions decodingOptions = 0)
        {
            string fileExt = Path.GetExtension(fileName).ToLowerInvariant();
            BitmapFrame result;
            using (var stream = File.OpenRead(fileName))
            {
                result = LoadFromStream(stream, fileExt, decodingOptions);
            }
            // Set after loading because LoadFromStream clears Name first.
            Name = Path.GetFileName(fileName);
            return result;
        }

        /// <summary>
        /// Handlers get the first chance at the extension; otherwise a WPF encoder is chosen by the
        /// lower-case extension. A null or unlisted extension reaches the default case and throws
        /// NotSupportedException.
        /// </summary>
        public void SaveToStream(Stream stream, string formatExt)
        {
            if (formatExt != null)
			    {
                    foreach (var handler in _fileFormatHandlers)
                    {
                        if ((handler.GetSaveFormats() + ";").Contains(formatExt + ";"))
                        {
                            handler.SaveToStream(stream, formatExt, this);
                            return;
                        }
                    }
                }
            BitmapEncoder encoder;
            switch (formatExt)
            {
                case ".bmp":
                    encoder = new BmpBitmapEncoder();
                    break;
                case ".png":
                    encoder = new PngBitmapEncoder();
                    break;
                case ".gif":
                    encoder = new GifBitmapEncoder();
                    break;
                case ".jpg":
                case ".jpeg":
                    // JPEG is saved at quality 90 of 100; the JPEG XR encoder below is set to
                    // lossless.
                    encoder = new JpegBitmapEncoder() { QualityLevel = 90 };
                    break;
                case ".tif":
                case ".tiff":
                    encoder = new TiffBitmapEncoder();
                    break;
                case ".wdp":
                case ".jxr":
                    encoder = new WmpBitmapEncoder() { Lossless = true };
                    break;
                default:
                    throw new NotSupportedException("Unsupported file format: " + formatExt);
            }
            SaveToStream(stream, encoder);
        }

        /// <summary>
        /// Encodes one frame built by GetBitmapFrame at 96 dpi, so the plane count and names decide
        /// the stored pixel format. A WPF encoder can be saved only once, so pass a fresh encoder
        /// on every call.
        /// </summary>
        public void SaveToStream(Stream stream, BitmapEncoder encoder)
        {
            var img = GetBitmapFrame();
            encoder.Frames.Add(img);
            encoder.Save(stream);
        }

        /// <summary>
        /// File.Create replaces any existing file, and the extension picks the encoder as in
        /// SaveToStream.
        /// </summary>
        public void SaveToFile(string fileName)
        {
            string fileExt = Path.GetExtension(fileName).ToLowerInvariant();
            using (var stream = File.Create(fileName))
            {
                this.SaveToStream(stream, fileExt);
            }
        }

        /// <summary>
        /// Puts a 24-bit copy of the whole image on the Windows Forms clipboard, which requires an
        /// STA thread.
        /// </summary>
        public void CopyToClipboard()
        {
            System.Windows.Forms.Clipboard.SetImage(this.GetBitmap());
        }

        /// <summary>
        /// Replaces the contents with three RGB planes taken from the clipboard image, using the
        /// current Gamma; a clipboard without an image throws.
        /// </summary>
        public void GetFromClipboard()
        {
            var img = System.Windows.Forms.Clipboard.GetImage();
            if (img == null) throw new Exception("Unsupported clipboard format");

            Assign((System.Drawing.Bitmap)img);
        }
    }
}
