/*
 * Builds edge-strength planes. Each pass smooths srcPlane with the IIR smoothing operation at
 * FilterSize, sizes dstPlane to match srcPlane, and writes half the absolute central difference
 * along one axis. Rows run in parallel, and each row writes only its own destination pixels.
 */
using System;
using System.Threading.Tasks;

namespace IxriVia.ImageProcessing.Operations
{
    public partial class EdgeDetectFilter
    {
        /// <summary>
        /// dstPlane = |horizontal central difference| of srcPlane smoothed by FilterSize.
        /// </summary>
        void ApplyHorizontal(BitmapPlane srcPlane, BitmapPlane dstPlane)
        {
            var smooth = new BitmapPlane(srcPlane);
            IIRSmoothOperation.Apply(smooth, FilterSize);
            dstPlane.New(srcPlane.Width, srcPlane.Height);
            Parallel.For(0, srcPlane.Height, y =>
            {
                // For example, smoothed neighbours of 10 and 30 give |30 - 10| / 2 = 10. At the
                // first and last column, x - 1 or x + 1 lies outside the plane and is read through
                // GetPixelSafe.
                for (var x = 0; x < srcPlane.Width; x++)
                    dstPlane[x, y] = Math.Abs(smooth.GetPixelSafe(x + 1, y) - smooth.GetPixelSafe(x - 1, y)) / 2;
            });
        }

        /// <summary>
        /// dstPlane = |vertical central difference| of srcPlane smoothed by FilterSize.
        /// </summary>
        void ApplyVertical(BitmapPlane srcPlane, BitmapPlane dstPlane)
        {
            var smooth = new BitmapPlane(srcPlane);
            IIRSmoothOperation.Apply(smooth, FilterSize);
            dstPlane.New(srcPlane.Width, srcPlane.Height);
            Parallel.For(0, srcPlane.Height, y =>
            {
                // Same as the horizontal pass, but at the top and bottom rows the y - 1 or y + 1
                // neighbour is read through GetPixelSafe.
                for (var x = 0; x < srcPlane.Width; x++)
                    dstPlane[x, y] = Math.Abs(smooth.GetPixelSafe(x, y + 1) - smooth.GetPixelSafe(x, y - 1)) / 2;
            });
        }
    }
}
