using System.Threading.Tasks;

namespace IxriVia.ImageProcessing.Operations
{
    /// <summary>
    /// Resizes each plane to NewWidth x NewHeight by bilinear interpolation of pixel centres.
    /// </summary>
    public class ResizeBilinearOperation : AbstractResizeOperation
    {
        protected override void ApplyToPlane(BitmapPlane srcPlane, BitmapPlane dstPlane)
        {
            dstPlane.New(NewWidth, NewHeight);
            float sx = (float)srcPlane.Width / NewWidth, sy = (float)srcPlane.Height / NewHeight;
            Parallel.For(0, NewHeight, y =>
            {
                for (var x = 0; x < NewWidth; x++)
                    dstPlane[x, y] = srcPlane.GetPixelInterpolate((x + 0.5f) * sx - 0.5f, (y + 0.5f) * sy - 0.5f);
            });
        }
    }

    public partial class ResizeHalfOperation
    {
        /// <summary>
        /// Each destination pixel of roi (inclusive) is the mean of its 2x2 source block.
        /// </summary>
        public static void Apply(BitmapPlane srcPlane, BitmapPlane dstPlane, ROI roi)
        {
            for (var y = roi.Top; y <= roi.Bottom; y++)
                for (var x = roi.Left; x <= roi.Right; x++)
                    dstPlane[x, y] = (srcPlane[2 * x, 2 * y] + srcPlane[2 * x + 1, 2 * y] + srcPlane[2 * x, 2 * y + 1] + srcPlane[2 * x + 1, 2 * y + 1]) / 4;
        }
    }

    public partial class ResizeDoubleOperation
    {
        /// <summary>
        /// Each destination pixel of roi (inclusive) is interpolated bilinearly at its centre's
        /// position in the source.
        /// </summary>
        public static void Apply(BitmapPlane srcPlane, BitmapPlane dstPlane, ROI roi)
        {
            for (var y = roi.Top; y <= roi.Bottom; y++)
                for (var x = roi.Left; x <= roi.Right; x++)
                    dstPlane[x, y] = srcPlane.GetPixelInterpolate((x - 0.5f) / 2, (y - 0.5f) / 2);
        }
    }
}
