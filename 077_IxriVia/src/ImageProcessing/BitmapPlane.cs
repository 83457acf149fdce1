/*
 * A single-channel float image stored as a row-major matrix, where x selects the column and y the
 * row, with its size passed to the base matrix as (height, width). Planes are filled from or
 * written to raw interleaved 8-bit or 16-bit buffers one channel at a time, optionally through
 * gamma lookup tables, and composited with clipping onto other planes. Storage can come from a
 * BitmapPlanePool: the pool-aware New and Assign swap in pooled storage through TakeOver, which
 * moves Name along with the data. Most per-pixel loops split the rows across Parallel.For
 * iterations.
 */
using System;
using IxriVia.Mathematics;
using IxriVia.Mathematics.LinearAlgebra;

namespace IxriVia.ImageProcessing
{
    public class BitmapPlane : MatrixFloat
    {
        /// <summary>
        /// Label shown by ToString; Assign and TakeOver carry it over from a BitmapPlane source,
        /// and BitmapPlanePool.Put clears it.
        /// </summary>
        public string Name = null;

        public BitmapPlane()
        {            
        }

        /// <summary>
        /// The base matrix takes rows first, so height becomes NRows and width becomes NCols.
        /// </summary>
        public BitmapPlane(int width, int height)
            : base(height, width)
        {            
        }

        /// <summary>
        /// Copies both the pixel data and Name through the overridden Assign.
        /// </summary>
        public BitmapPlane(BitmapPlane source)
        {
            this.Assign(source);
        }

        public int Width
        {
            get { return NCols; }
        }

        public int Height
        {
            get { return NRows; }
        }

        public override string ToString()
        {
            return Name + " " + Width + " x " + Height;
        }

        /// <summary>
        /// Parameters are swapped into the base order of rows, then columns.
        /// </summary>
        public void New(int width, int height)
        {
            base.New(height, width);            
        }

        /// <summary>
        /// With a pool, storage is replaced only when the size differs, by taking over a pooled
        /// plane whose pixels are whatever it held when it was put back; at the same size the
        /// existing pixels stay as they are.
        /// </summary>
        public void New(int width, int height, BitmapPlanePool pool)
        {
            if (pool == null)
            {
                New(width, height);
            }
            else
            {
                if (width != Width || height != Height)
                {
                    this.TakeOver(pool.Get(width, height));
                }
            }
        }        

        /// <summary>
        /// Pixel access by (x, y); the backing array is indexed [row, column], so the arguments are
        /// swapped, and nothing is clamped here, unlike GetPixelSafe.
        /// </summary>
        public float this[int x, int y]
        {
            get { return _elements[y, x]; }

            set { _elements[y, x] = value; }
        }

        /// <summary>
        /// Clamps coordinates to the nearest edge pixel, so on a 4-wide plane x = -2 reads column 0
        /// and x = 7 reads column 3.
        /// </summary>
        public float GetPixelSafe(int x, int y)
        {
            if (x < 0) x = 0;
            if (x >= Width) x = Width - 1;

            if (y < 0) y = 0;
            if (y >= Height) y = Height - 1;

            return _elements[y, x];
        }

        /// <summary>
        /// Bilinear interpolation between the four pixels around (x, y), edges clamped as in
        /// GetPixelSafe.
        /// </summary>
        public float GetPixelInterpolate(float x, float y)
        {
            int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
            // Example: x = 2.25 gives x0 = 2 and fx = 0.25, weighting column 2 by 0.75 and column
            // 3 by 0.25; x = -0.5 gives x0 = -1 and fx = 0.5, and both columns -1 and 0 clamp to
            // column 0.
            float fx = x - x0, fy = y - y0;
            return (GetPixelSafe(x0, y0) * (1 - fx) + GetPixelSafe(x0 + 1, y0) * fx) * (1 - fy)
                + (GetPixelSafe(x0, y0 + 1) * (1 - fx) + GetPixelSafe(x0 + 1, y0 + 1) * fx) * fy;
        }

        /// <summary>
        /// Name follows the copied data: it is taken from a BitmapPlane source and reset to null
        /// for any other MatrixFloat.
        /// </summary>
        public override void Assign(MatrixFloat source)
        {
            base.Assign(source);
            var bitmapPlane = source as BitmapPlane;
            if (bitmapPlane == null)
            {
                this.Name = null;
            }
            else
            {
                this.Name = bitmapPlane.Name;
            }
        }


        /// <summary>
        /// Pool-aware copy: when sizes differ, this plane's current storage goes back to the pool
        /// and a pooled plane of the source's size is taken over, so the final copy writes into
        /// storage of matching size.
        /// </summary>
        public void Assign(BitmapPlane source, BitmapPlanePool pool)
        {
            if (Width != source.Width || Height != source.Height)
            {
                if (Width > 0) // don't put 0x0, mess up pool
                {
                    // This object keeps being used and takes over new storage on the next step, so
                    // the pool receives a separate wrapper holding the old arrays.
                    var newPlane = new BitmapPlane();
                    newPlane.TakeOver(this);
                    pool.Put(newPlane);
                }

                this.TakeOver(pool.Get(source));
            }

            // The cast selects the overridden Assign, which copies the pixels and Name.
            Assign(source as MatrixFloat);
        }

        /// <summary>
        /// Array.Copy treats both two-dimensional arrays as flat row-major runs of Size elements
        /// and widens each short to float, so values keep their raw integer range and are not
        /// scaled to 0..1.
        /// </summary>
        public void Assign(BitmapPlaneInt16 source)
        {
            this.Name = null;
            this.New(source.Width, source.Height);
            Array.Copy(source.Elements, this.Elements, this.Size);
        }

        /// <summary>
        /// Converts each short through remap, one row per parallel iteration, so remap is called
        /// from several threads at once; Name is left unchanged here, unlike the overload above.
        /// </summary>
        public unsafe void Assign(BitmapPlaneInt16 src, Func<short, float> remap)
        {
            this.New(src.Width, src.Height);
            System.Threading.Tasks.Parallel.For(0, Height, y =>
            {
                fixed (short* srcLine = &src.Elements[y, 0])
                fixed (float* dstLine = &this.Elements[y, 0])                
                {
                    for (int x = 0; x < this.Width; x++)
                    {
                        dstLine[x] = remap(srcLine[x]);
                    }
                }
            });
        }

        /// <summary>
        /// Name moves with the storage: it is copied from a BitmapPlane source and then cleared on
        /// that source.
        /// </summary>
        public override void TakeOver(MatrixFloat source)
        {
            base.TakeOver(source);
            var bitmapPlane = source as BitmapPlane;
            if (bitmapPlane == null)
            {
                this.Name = null;
            }
            else
            {
                this.Name = bitmapPlane.Name;
                bitmapPlane.Name = null;
            }
        }

        /// <summary>
        /// Each of the nPlanes planes receives a full copy of this plane, including its Name.
        /// </summary>
        public PlanarBitmap ToPlanarBitmap(int nPlanes, float gamma)
        {
            var pb = new PlanarBitmap(nPlanes, gamma);
            for (int i = 0; i < nPlanes; i++)
            {
                pb.Planes[i].Assign(this);
            }
            return pb;
        }

        public PlanarBitmap ToPlanarBitmap(int nPlanes)
        {
            return ToPlanarBitmap(nPlanes, 2.2f);
        }

        /// <summary>
        /// Copies source into this plane with its top-left corner at (destX, destY), clipping on
        /// all sides; for a 10-wide source at destX = -3 on a 5-wide plane, sourceX = 3, destX = 0
        /// and destWidth = min(7, 5) = 5.
        /// </summary>
        public void Paste(MatrixFloat source, int destX = 0, int destY = 0)
        {
            var sourceX = Math.Max(-destX, 0);
            var sourceY = Math.Max(-destY, 0);

            destX = Math.Max(destX, 0);
            destY = Math.Max(destY, 0);

            var destWidth = Math.Min(source.NCols - sourceX, this.Width - destX);
            // Nothing is copied when the source lies wholly to the left or right of this plane.
            if (destWidth <= 0)
            {
                return;
            }

            var destHeight = Math.Min(source.NRows - sourceY, this.Height - destY);
            if (destHeight <= 0)
            {
                return;
            }

            for (int i = 0; i < destHeight; i++)
            {
                // Array.Copy indexes two-dimensional arrays as flat row-major data, so each offset
                // is the row times the row length plus the column.
                Array.Copy(
                    source.Elements,
                    (i + sourceY) * source.NCols + sourceX,
                    this._elements,
                    (i + destY) * this.Width + destX,
                    destWidth);
            }
        }

        /// <summary>
        /// Blends source into this plane with a per-pixel weight taken from sourceAlpha, clipped
        /// the same way as the plain Paste.
        /// </summary>
        public unsafe void Paste(BitmapPlane source, BitmapPlane sourceAlpha, int destX = 0, int destY = 0)
        {
            if (source.Width != sourceAlpha.Width || source.Height != sourceAlpha.Height)
                throw new Exception("source and alpha dimensions must match");

            var sourceX = Math.Max(-destX, 0);
            var sourceY = Math.Max(-destY, 0);

            destX = Math.Max(destX, 0);
            destY = Math.Max(destY, 0);

            var destWidth = Math.Min(source.NCols - sourceX, this.Width - destX);
            if (destWidth <= 0)
            {
                return;
            }

            var destHeight = Math.Min(source.NRows - sourceY, this.Height - destY);
            if (destHeight <= 0)
            {
                return;
            }

            System.Threading.Tasks.Parallel.For(0, destHeight, y =>
            {
                fixed (float* src = &source.Elements[y + sourceY, sourceX])
                fixed (float* alpha = &sourceAlpha.Elements[y + sourceY, sourceX])
                fixed (float* dst = &this.Elements[y + destY, destX])
                {
                    for (int i = 0; i < destWidth; i++)
                    {
                        float a = dst[i];
                        // Linear blend toward the source: alpha 0 keeps the destination and 1
                        // replaces it; dst 0.2, src 1.0 and alpha 0.25 give 0.2 + 0.8 * 0.25 =
                        // 0.4.
                        dst[i] = a + ((src[i] - a) * alpha[i]);
                    }
                }
            });
        }

        /// <summary>
        /// Composites source over this plane when each has its own alpha plane, clipped like the
        /// other Paste overloads; destAlpha is only read and must still hold the alpha from before
        /// this paste, so any PasteAlpha onto it has to come after this call.
        /// </summary>
        public unsafe void Paste(BitmapPlane source, BitmapPlane sourceAlpha, BitmapPlane destAlpha, int destX, int destY)
        {
            if (source.Width != sourceAlpha.Width || source.Height != sourceAlpha.Height)
                throw new Exception("source and alpha dimensions must match");

            if (this.Width != destAlpha.Width || this.Height != destAlpha.Height)
                throw new Exception("Destination and alpha dimensions must match");

            var sourceX = Math.Max(-destX, 0);
            var sourceY = Math.Max(-destY, 0);

            destX = Math.Max(destX, 0);
            destY = Math.Max(destY, 0);

            var destWidth = Math.Min(source.NCols - sourceX, this.Width - destX);
            if (destWidth <= 0)
            {
                return;
            }

            var destHeight = Math.Min(source.NRows - sourceY, this.Height - destY);
            if (destHeight <= 0)
            {
                return;
            }

            System.Threading.Tasks.Parallel.For(0, destHeight, y =>
            {
                fixed (float* src = &source.Elements[y + sourceY, sourceX])
                fixed (float* alphaSrc = &sourceAlpha.Elements[y + sourceY, sourceX])
                fixed (float* dst = &this.Elements[y + destY, destX])
                fixed (float* alphaOrg = &destAlpha.Elements[y + destY, destX])
                {
                    for (int i = 0; i < destWidth; i++)
                    {
                        // Combined coverage of source over destination: alphas of 0.5 and 0.5 give
                        // 0.5 + 0.5 * 0.5 = 0.75.
                        float newAlpha = alphaSrc[i] + alphaOrg[i] * (1.0f - alphaSrc[i]);
                        // Where both alphas are zero there is no coverage, and the pixel is left
                        // unchanged instead of dividing by zero.
                        if (newAlpha > 0)
                        {
                            // Alpha-weighted sum of the two colors divided by the new coverage;
                            // src 1, dst 0 and both alphas 0.5 give 0.5 / 0.75, about 0.667.
                            dst[i] = (src[i] * alphaSrc[i] + dst[i] * alphaOrg[i] * (1.0f - alphaSrc[i])) / newAlpha;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Updates this plane as an alpha plane with the same coverage formula used when
        /// compositing, so pasting 0.5 onto 0.5 yields 0.75; clipping matches Paste.
        /// </summary>
        public unsafe void PasteAlpha(BitmapPlane sourceAlpha, int destX = 0, int destY = 0)
        {
            var sourceX = Math.Max(-destX, 0);
            var sourceY = Math.Max(-destY, 0);

            destX = Math.Max(destX, 0);
            destY = Math.Max(destY, 0);

            var destWidth = Math.Min(sourceAlpha.NCols - sourceX, this.Width - destX);
            if (destWidth <= 0)
            {
                return;
            }

            var destHeight = Math.Min(sourceAlpha.NRows - sourceY, this.Height - destY);
            if (destHeight <= 0)
            {
                return;
            }

            System.Threading.Tasks.Parallel.For(0, destHeight, y =>
            {
                fixed (float* alpha = &sourceAlpha.Elements[y + sourceY, sourceX])
                fixed (float* dst = &this.Elements[y + destY, destX])
                {
                    for (int i = 0; i < destWidth; i++)
                    {
                        dst[i] = alpha[i] + dst[i] * (1.0f - alpha[i]);
                    }
                }
            });
        }

        /// <summary>
        /// Calls blendOperation per pixel with the destination value first and the source value
        /// second; it runs on several threads at once, so it must not depend on shared mutable
        /// state.
        /// </summary>
        public unsafe void Paste(MatrixFloat source, int destX, int destY, Func<float, float, float> blendOperation)
        {
            var sourceX = Math.Max(-destX, 0);
            var sourceY = Math.Max(-destY, 0);

            destX = Math.Max(destX, 0);
            destY = Math.Max(destY, 0);

            var destWidth = Math.Min(source.NCols - sourceX, this.Width - destX);
            if (destWidth <= 0)
            {
                return;
            }

            var destHeight = Math.Min(source.NRows - sourceY, this.Height - destY);
            if (destHeight <= 0)
            {
                return;
            }

            System.Threading.Tasks.Parallel.For(0, destHeight, y =>
            {
                fixed (float* src = &source.Elements[y + sourceY, sourceX])
                fixed (float* dst = &this.Elements[y + destY, destX])
                {
                    for (int i = 0; i < destWidth; i++)
                    {
                        dst[i] = blendOperation(dst[i], src[i]);
                    }
                }
            });
        }

        /// <summary>
        /// Writes the srcRect region as 8-bit values into an interleaved buffer: the rectangle's
        /// top-left pixel lands at dstOffset, each pixel advances dstBytesPerPixel and each row
        /// dstBytesPerLine, so one call fills one channel.
        /// </summary>
        public unsafe void GetPixels(byte* dest, int dstOffset, int dstBytesPerPixel, int dstBytesPerLine, ROI srcRect)
        {
            System.Threading.Tasks.Parallel.For(srcRect.Top, srcRect.Bottom, l =>
            {
                int offset = dstOffset + (l - srcRect.Top) * dstBytesPerLine;
                fixed (float* srcRow = &this._elements[l, 0])
                {
                    for (int k = srcRect.Left; k < srcRect.Right; k++)
                    {
                        // Scales 0..1 to 0..255 with rounding, then clamps: 0.5 gives 127.5 + 0.5
                        // = 128, while -0.3 gives -76 and ends up 0.
                        int v = (int)(srcRow[k] * 255+0.5f);
                        if (v > 255)
                        {
                            v = 255;
                        }
                        else
                        {
                            if (v < 0)
                            {
                                v = 0;
                            }
                        }
                        dest[offset] = (byte)v;
                        offset += dstBytesPerPixel;
                    }
                }
            });
        }

        public unsafe void GetPixels(byte* dest, int dstOffset, int dstBytesPerPixel, int dstBytesPerLine, ROI srcRect, byte[] gammaLUT)
        {
            System.Threading.Tasks.Parallel.For(srcRect.Top, srcRect.Bottom, l =>
            {
                int offset = dstOffset + (l - srcRect.Top) * dstBytesPerLine;
                fixed (float* srcRow = &this._elements[l, 0])
                fixed (byte* lut = gammaLUT)
                {
                    for (int k = srcRect.Left; k < srcRect.Right; k++)
                    {                        
                        // The value is mapped to 0..65535 with rounding and used directly as the
                        // table index, so the table needs 65536 entries and values must stay
                        // within 0..1, since nothing is clamped here.
                        dest[offset] = lut[((int)(srcRow[k] * 65535 + 0.5f))];
                        offset += dstBytesPerPixel;
                    }
                }
            });
        }

        /// <summary>
        /// 16-bit output with gamma encoding computed per pixel; dstOffset and dstWordsPerPixel
        /// count ushort words, while the line stride arrives in bytes.
        /// </summary>
        public unsafe void GetPixels(ushort* dest, int dstOffset, int dstWordsPerPixel, int dstBytesPerLine, ROI srcRect, float gamma, ushort max = 65535)
        {
            // Output is value^(1/gamma) * max: with gamma 2.2, 0.5 becomes about 0.73 and then
            // about 47820 for max 65535.
            gamma = 1.0f / gamma;

            // Converts the byte stride into a word stride for ushort pointer arithmetic.
            dstBytesPerLine = dstBytesPerLine / 2;

            System.Threading.Tasks.Parallel.For(srcRect.Top, srcRect.Bottom, l =>
            {
                int offset = dstOffset + (l - srcRect.Top) * dstBytesPerLine;

                fixed (float* srcRow = &this._elements[l, 0])
                {
                    for (int k = srcRect.Left; k < srcRect.Right; k++)
                    {
                        dest[offset] = (ushort)(Math.Pow(srcRow[k], gamma) * max + 0.5f);
                        offset += dstWordsPerPixel;
                    }
                }
            });
        }

        /// <summary>
        /// Enlarges by an integer factor, writing each source pixel, after the LUT lookup, as a
        /// scaleFactor by scaleFactor block.
        /// </summary>
        public unsafe void GetPixelsIncrease(byte* dest, int dstOffset, int dstBytesPerPixel, int dstBytesPerLine, 
            ROI srcRect, int scaleFactor, byte[] gammaLUT)
        {
            System.Threading.Tasks.Parallel.For(srcRect.Top, srcRect.Bottom, l =>
            {
                // Source row l starts at destination row l * scaleFactor, counted from dstOffset.
                int offset = dstOffset + l * dstBytesPerLine * scaleFactor;
                fixed (float* srcRow = &this._elements[l, 0])
                fixed (byte* lut = gammaLUT)
                {
                    for (int k = srcRect.Left; k < srcRect.Right; k++)
                    {
                        byte p = lut[((int)(srcRow[k] * 65535 + 0.5f))];

                        for (int x = 0; x < scaleFactor; x++)
                        {
                            for (int y = 0; y < scaleFactor; y++)
                            {
                                // With scaleFactor 2, one pixel fills offsets 0 and
                                // dstBytesPerPixel on this line and the same two offsets on the
                                // next line.
                                dest[offset + dstBytesPerLine * y + dstBytesPerPixel * x] = p;
                            }
                        }
                        // Moves past the block just written to the next block on the same line.
                        offset += dstBytesPerPixel * scaleFactor;
                    }
                }
            });
        }

        /// <summary>
        /// Shrinks srcRect by an integer factor, averaging each reduceFactor by reduceFactor block
        /// into one output pixel; columns and rows that do not fill a whole block are dropped by
        /// the integer divisions.
        /// </summary>
        public unsafe void GetPixelsReduce(byte* dest, int dstOffset, int dstBytesPerPixel, int dstBytesPerLine, 
            ROI srcRect, int reduceFactor , byte[] gammaLUT)
        {
            int dstWidth = srcRect.Width / reduceFactor;
            int dstHeight = srcRect.Height / reduceFactor;

            // After reading reduceFactor samples in one row, this stride moves to the block's
            // first column on the next row: with Width 100 and factor 4 the pointer advances 4 and
            // then 96, a full row of 100.
            int lineInc = this.Width - reduceFactor;
            // The sum of k*k samples of up to 65535 each is scaled by 1/(k*k), so the LUT
            // index is the block mean in 0..65535 and the LUT needs 65536 entries.
            var srcScaling = 1f / (reduceFactor * reduceFactor);
            System.Threading.Tasks.Parallel.For(0, dstHeight,l =>
            {
                int offset = dstOffset + l * dstBytesPerLine;
                fixed (float* srcRow = &this._elements[srcRect.Top + l * reduceFactor, srcRect.Left])
                fixed (byte* lut = gammaLUT)
                {
                    for (int k = 0; k < dstWidth; k++)
                    {                        
                        float* src = srcRow + k * reduceFactor;
                        // The int sum holds reduceFactor squared values of up to 65535 each
                        // without overflow only while reduceFactor is at most 181.
                        var sum = 0;
                        for (int y = 0; y < reduceFactor; y++)
                        {
                            for (int x = 0; x < reduceFactor; x++)
                            {
                                sum += (int)(src[0] * 65535 + 0.5f);
                                src++;
                            }
                            src += lineInc;
                        }
                        dest[offset] = lut[(int)(sum * srcScaling)];
                        offset += dstBytesPerPixel;
                    }
                }
            });
        }
        

        /// <summary>
        /// Fills the whole plane from one channel of an interleaved 8-bit buffer, mapping 0..255 to
        /// 0..1; the plane must already have the buffer's size, because Width and Height drive the
        /// loops.
        /// </summary>
        public unsafe void SetPixels(byte* source, int srcOffset, int srcBytesPerPixel,
            int srcBytesPerLine)
        {
            System.Threading.Tasks.Parallel.For(0, this.Height, y =>
            {
                int offset = srcOffset + y * srcBytesPerLine;

                for (int x = 0; x < this.Width; x++)
                {
                    this[x, y] = ((float)source[offset]) / 255;
                    offset += srcBytesPerPixel;
                }
            });
        }

        /// <summary>
        /// Lookup by raw byte value, so the table needs 256 entries.
        /// </summary>
        public unsafe void SetPixels(byte* source, int srcOffset, int srcBytesPerPixel,
            int srcBytesPerLine, float[] gammaLUT)
        {
            System.Threading.Tasks.Parallel.For(0, this.Height, y =>
            {
                fixed (float* lut = gammaLUT)
                {
                    int offset = srcOffset + y * srcBytesPerLine;

                    for (int x = 0; x < this.Width; x++)
                    {
                        this[x, y] = lut[source[offset]];
                        offset += srcBytesPerPixel;
                    }
                }
            });
        }

        /// <summary>
        /// Scales raw 16-bit values linearly, so a valueScale of 1/65535 maps the full range to
        /// 0..1; offsets and strides count ushort words.
        /// </summary>
        public unsafe void SetPixels(ushort* source, int srcOffset, int srcWordsPerPixel,
            int srcWordsPerLine, float valueScale)
        {
            System.Threading.Tasks.Parallel.For(0, this.Height, y =>
            { 
                int offset = srcOffset + y * srcWordsPerLine;

                for (int x = 0; x < this.Width; x++)
                {
                    this[x, y] = (((float)source[offset])) * valueScale;
                    offset += srcWordsPerPixel;
                }
            });
        }

        /// <summary>
        /// Lookup by raw 16-bit value, so the table needs 65536 entries.
        /// </summary>
        public unsafe void SetPixels(ushort* source, int srcOffset, int srcWordsPerPixel,
            int srcWordsPerLine, float[] gammaLUT)
        {
            System.Threading.Tasks.Parallel.For(0, this.Height, y =>
            {
                fixed (float* lut = gammaLUT)
                {
                    int offset = srcOffset + y * srcWordsPerLine;

                    for (int x = 0; x < this.Width; x++)
                    {
                        this[x, y] = lut[source[offset]];
                        offset += srcWordsPerPixel;
                    }
                }
            });
        }

        /// <summary>
        /// Overwrites every pixel with operation(x, y); rows run in parallel, so operation is
        /// called from several threads and must cope with that.
        /// </summary>
        public unsafe void ProcessElementWise(Func<int, int, float> operation)
        {
            System.Threading.Tasks.Parallel.For(0, this.Height, y =>
            {
                fixed (float* row = &_elements[y, 0])
                {
                    for (int x = 0; x < Width; x++)
                    {
                        row[x] = operation(x, y);
                    }
                }
            });
        }
    }
}
