/*
 * Chooses the native or managed local-statistics denoising for one plane. The native call gets
 * pointers to the source, destination, statistics plane and kernel, plus the plane size and kernel
 * width. It also gets the smooth and edge stat weights, each scaled by weightMultiplyer. Only the
 * three listed exception types are caught; any other exception propagates.
 */
using System;

namespace IxriVia.ImageProcessing.Operations
{
    public partial class LocalStatsDenoisingOperation
    {
        /// <summary>
        /// Runs the native filter unless AMP is disabled; otherwise, or when it fails (the message
        /// kept in ExternalOpError), the managed WeightedSmoothFilterPlane.
        /// </summary>
        unsafe void WeightedSmoothFilterPlaneExternal(BitmapPlane srcPlane, BitmapPlane dstPlane, BitmapPlane smoothPlane, float weightMultiplyer)
        {
            if (AMP.Status != AMPStatus.Disabled)
            {
                try
                {
                    // fixed pins all four arrays so the garbage collector cannot move them while
                    // native code reads and writes through the pointers.
                    fixed (float* src = srcPlane.Elements)
                    fixed (float* dst = dstPlane.Elements)
                    fixed (float* stats = smoothPlane.Elements)
                    fixed (float* kernel = _kernel.Elements)
                        AMPNotSupported.ThrowIfFailed(LocalStatsDenoisingFilterCore(src, dst, stats, kernel, srcPlane.Width, srcPlane.Height,
                            _kernel.NCols, SmoothStatWeight * weightMultiplyer, EdgeStatWeight * weightMultiplyer, FilterWeight));
                    // Returning here skips the managed path, which runs only when AMP is disabled
                    // or the native call threw a caught type.
                    return;
                }
                catch (Exception ex) when (ex is AMPNotSupported || ex is DllNotFoundException || ex is EntryPointNotFoundException)
                {
                    ExternalOpError = ex.Message;
                }
            }
            WeightedSmoothFilterPlane(srcPlane, dstPlane, smoothPlane, weightMultiplyer);
        }
    }
}
