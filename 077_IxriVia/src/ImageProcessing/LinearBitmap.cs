/*
 * Abstract base holding width, height and element count for bitmaps; derived types set the fields,
 * and ToString appends the size to the type name.
 */
namespace IxriVia.ImageProcessing
{
    public abstract class LinearBitmap
    {
        protected int _width;
        protected int _height;
        protected int _size;

        public int Width
        {
            get { return _width; }
        }

        public int Height
        {
            get { return _height; }
        }

        public int Size
        {
            get { return _size; }
        }

        public override string ToString()
        {
            return base.ToString() + " " + Width + " x " + Height;
        }
    }
}
