/*
 * Doubles a plane's size: the destination gets twice the width and height and is filled through
 * the ROI overload of Apply. GetSourceROI halves a destination ROI and pads it by one pixel,
 * clamped to the source. For example, destination columns 10 to 21 need source columns 4 to 11.
 */
using System;
using IxriVia.Mathematics;

namespace IxriVia.ImageProcessing.Operations
{
    public partial class ResizeDoubleOperation : BitmapOperation
    {
        protected override void ApplyToPlane(BitmapPlane srcPlane, BitmapPlane dstPlane)
        {
            Apply(srcPlane, dstPlane);
        }

        public static void Apply(BitmapPlane srcPlane, BitmapPlane dstPlane)
        {
            dstPlane.New(srcPlane.Width * 2, srcPlane.Height * 2);
            Apply(srcPlane, dstPlane, new ROI(0, dstPlane.Width - 1, 0, dstPlane.Height - 1));
        }

        public static ROI GetSourceROI(BitmapPlane src, BitmapPlane dst, ROI dstROI)
        {
            var srcROI = new ROI(Math.Max(dstROI.Left / 2 - 1, 0), Math.Min(dstROI.Right / 2 + 1, src.Width - 1),
                Math.Max(dstROI.Top / 2 - 1, 0), Math.Min(dstROI.Bottom / 2 + 1, src.Height - 1));

            return srcROI;
        }
    }
}
