/*
 * A 16-bit integer image plane stored as a row-major short array and indexed by (x, y) like
 * BitmapPlane; it converts from float planes through a caller-supplied per-pixel remap applied to
 * rows in parallel.
 */
using System;
using System.Threading.Tasks;

namespace IxriVia.ImageProcessing
{
    public class BitmapPlaneInt16
    {        
        protected short[,] _elements;

        public int Width { get; private set; }
        public int Height { get; private set; }
        public int NRows { get { return Height; } }
        public int NCols { get { return Width; } }
        public int Size { get { return Width * Height; } }
        public short[,] Elements { get { return _elements; } }

        public BitmapPlaneInt16(int width, int height)
        {
            New(width, height);            
        }

        public BitmapPlaneInt16(BitmapPlane src, Func<float,short> remap)
        {
            this.Assign(src, remap);
        }

        /// <summary>
        /// Sizes this plane to match src, then converts each pixel through remap, which runs on
        /// several threads at once.
        /// </summary>
        public unsafe void Assign(BitmapPlane src, Func<float, short> remap)
        {
            this.New(src.Width, src.Height);
            System.Threading.Tasks.Parallel.For(0, Height, y =>
            {
                fixed (float* srcLine = &src.Elements[y, 0])
                fixed (short* dstLine = &this.Elements[y, 0])
                {
                    for (int x = 0; x < this.Width; x++)
                    {
                        dstLine[x] = remap(srcLine[x]);
                    }
                }
            });
        }

        public override string ToString()
        {
            return Width + " x " + Height;
        }

        /// <summary>
        /// Reallocates only when the size changes, so at the same size the old values remain; since
        /// Width and Height start at 0, a 0 by 0 request leaves _elements null.
        /// </summary>
        public void New(int width, int height)
        {
            if (width != Width || height != Height)
            {
                this.Width = width;
                this.Height = height;
                this._elements = new short[this.Height, this.Width]; 
            }
        }

        public short this[int x, int y]
        {
            get { return _elements[y, x]; }

            set { _elements[y, x] = value; }
        }
    }
}
