/*
 * Wraps the filter operations as extension methods. The bitmap overloads filter in place through
 * DstBitmap, and GaussSmooth sets Sigma and the edge handling before applying.
 */
using IxriVia.Mathematics.LinearAlgebra;

namespace IxriVia.ImageProcessing.Operations
{
    public static class FIRFilterExtensions
    {
        public static void FIRFilter(this PlanarBitmap bitmap, MatrixFloat kernel)
        {
            var op = new FIRFilterOperation();
            op.DstBitmap = bitmap;
            op.Kernel = kernel;
            op.Apply();
        }

        public static void FIRFilter(this BitmapPlane plane, MatrixFloat kernel)
        {
            var op = new FIRFilterOperation();
            op.Kernel = kernel;

            // The filter reads neighbours while it writes, so results go to a separate plane,
            // which plane then takes over.
            var temp = new BitmapPlane(plane.Width, plane.Height);

            op.Apply(plane, temp);

            plane.TakeOver(temp);
        }

        public static void GaussSmooth(this PlanarBitmap bitmap, double sigma,
            EdgeHandling edgeHandlingMode = EdgeHandling.Clamp)
        {
            var op = new GaussFilterOperation();

            op.EdgeHandlingMode = edgeHandlingMode;
            op.Sigma = sigma;
            op.DstBitmap = bitmap;

            op.Apply();
        }
    }
}
