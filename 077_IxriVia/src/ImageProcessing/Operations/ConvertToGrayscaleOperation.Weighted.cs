using System.Threading.Tasks;

namespace IxriVia.ImageProcessing.Operations
{
    public partial class ConvertToGrayscaleOperation
    {
        /// <summary>
        /// Writes WeightR * R + WeightG * G + WeightB * B of planes 0, 1, 2 into dstPlane (which may
        /// be plane 0 itself); a single plane is copied.
        /// </summary>
        public void ConvertToGrayscaleWeighted(PlanarBitmap bitmap, BitmapPlane dstPlane)
        {
            if (bitmap.PlaneCount == 1)
            {
                if (dstPlane != bitmap.Planes[0])
                    dstPlane.Assign(bitmap.Planes[0]);
                return;
            }
            dstPlane.New(bitmap.Width, bitmap.Height);
            Parallel.For(0, bitmap.Height, y =>
            {
                for (var x = 0; x < bitmap.Width; x++)
                    dstPlane[x, y] = bitmap.Planes[0][x, y] * WeightR + bitmap.Planes[1][x, y] * WeightG + bitmap.Planes[2][x, y] * WeightB;
            });
        }
    }
}
