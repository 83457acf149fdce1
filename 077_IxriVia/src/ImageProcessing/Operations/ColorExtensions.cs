/*
 * Gives PlanarBitmap one-call extension methods for colour operations. Each one creates the
 * operation object and points its DstBitmap at the bitmap, so the work happens in place. It then
 * copies the arguments onto the operation's fields and runs Apply. AdjustSaturation and
 * AdjustVibrance share SaturationOperation and differ only in which of its two fields they set.
 */
namespace IxriVia.ImageProcessing.Operations
{
    public static class ColorExtensions
    {
        public static void SetGamma(this PlanarBitmap bitmap, float newGamma, bool updatePixels)
        {
            var op = new SetGammaOperation();
            op.DstBitmap = bitmap;
            op.NewGamma = newGamma;
            op.ConvertPixels = updatePixels;
            op.Apply();
        }

        public static BitmapPlane ToGrayscalePlane(this PlanarBitmap bitmap, bool canReturnSource = false,
            BitmapPlanePool pool = null)
        {
            // Unlike the other methods, this one leaves the bitmap as it is and returns a separate
            // gray plane. With canReturnSource, a one-plane bitmap's own plane is returned
            // instead.
            return ConvertToGrayscaleOperation.ConvertToGrayscale(bitmap, canReturnSource, pool);
        }

        public static void ConvertToGrayscale(this PlanarBitmap bitmap, bool flatternPlanes)
        {
            var op = new ConvertToGrayscaleOperation();
            op.DstBitmap = bitmap;
            op.FlatternPlanes = flatternPlanes;
            op.Apply();
        }

        public static void AdjustSaturation(this PlanarBitmap bitmap, float saturation)
        {
            var op = new SaturationOperation();

            op.DstBitmap = bitmap;
            op.Saturation = saturation;

            op.Apply();
        }

        public static void AdjustVibrance(this PlanarBitmap bitmap, float vibrance)
        {
            var op = new SaturationOperation();

            op.DstBitmap = bitmap;
            op.Vibrance = vibrance;

            op.Apply();
        }


        public static void ApplyThreshold(this PlanarBitmap bitmap, float threshold)
        {
            var op = new ThresholdOperation();

            op.DstBitmap = bitmap;
            op.Threshold = threshold;

            op.Apply();
        }
    }
}
