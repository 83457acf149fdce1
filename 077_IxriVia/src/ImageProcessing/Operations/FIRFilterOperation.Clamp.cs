using System;
using IxriVia.Mathematics.LinearAlgebra;

namespace IxriVia.ImageProcessing.Operations
{
    public partial class FIRFilterOperation
    {
        /// <summary>
        /// Runs the native filter unless AMP is disabled; false (and ExternalOpError set when it
        /// failed) sends the caller to the managed path.
        /// </summary>
        unsafe bool ApplyToPlaneClampExternal(BitmapPlane srcPlane, BitmapPlane dstPlane)
        {
            if (AMP.Status == AMPStatus.Disabled)
                return false;
            try
            {
                fixed (float* src = srcPlane.Elements)
                fixed (float* dst = dstPlane.Elements)
                fixed (float* kernel = Kernel.Elements)
                    AMPNotSupported.ThrowIfFailed(FIRFilterCore(src, dst, kernel, srcPlane.Width, srcPlane.Height, Kernel.NCols, Kernel.NRows));
                return true;
            }
            catch (Exception ex) when (ex is AMPNotSupported || ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                ExternalOpError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Filters the pixels of roi (inclusive bounds); taps outside the plane take the nearest
        /// edge pixel.
        /// </summary>
        void ApplyToPlaneClamp(BitmapPlane srcPlane, BitmapPlane dstPlane, ROI roi)
        {
            var halfSizeX = Kernel.NCols / 2;
            var halfSizeY = Kernel.NRows / 2;
            for (var y = roi.Top; y <= roi.Bottom; y++)
                for (var x = roi.Left; x <= roi.Right; x++)
                {
                    var value = 0.0f;
                    for (var r = 0; r < Kernel.NRows; r++)
                    {
                        var yy = Math.Min(Math.Max(y + r - halfSizeY, 0), srcPlane.Height - 1);
                        for (var c = 0; c < Kernel.NCols; c++)
                        {
                            var xx = Math.Min(Math.Max(x + c - halfSizeX, 0), srcPlane.Width - 1);
                            value += srcPlane.Elements[yy, xx] * Kernel.Elements[r, c];
                        }
                    }
                    dstPlane.Elements[y, x] = value;
                }
        }
    }
}
