/*
 * Changes the gamma label of a bitmap. When ConvertPixels is set, it also remaps pixel values from
 * the old gamma to NewGamma. Apply records the source's gamma, or the destination's when there is
 * no source, before the per-plane work and sets the new label after it.
 */
using System.Threading.Tasks;
using IxriVia.Mathematics;
using IxriVia.Mathematics.LinearAlgebra;

namespace IxriVia.ImageProcessing.Operations
{
    public class SetGammaOperation : BitmapFlexOperation
    {
        /// <summary>
        /// Recorded in Apply before base.Apply runs, because ApplyToPlane needs it for the gamma
        /// ratio.
        /// </summary>
        float _oldGamma;
        public float NewGamma = 2.2f;
        public bool ConvertPixels = true;
        
        public override void Apply()
        {
            if (SrcBitmap != null)
                _oldGamma = SrcBitmap.Gamma;
            else
                _oldGamma = DstBitmap.Gamma;

            base.Apply();
            DstBitmap.Gamma = NewGamma;
        }

        /// <summary>
        /// Raises each pixel to 1/gamma, where callers pass old/new as gamma. Old 2.2 and new 1
        /// give an exponent of 1/2.2, so 0.25 becomes about 0.533. A ratio of exactly 1 is a plain
        /// copy.
        /// </summary>
        public static unsafe void GammaAdjust(BitmapPlane srcPlane, 
            BitmapPlane dstPlane, float gamma)
        {
            if (gamma == 1)
            {
                dstPlane.Assign(srcPlane);
                return;
            }

            gamma = 1 / gamma;
            dstPlane.New(srcPlane.Width, srcPlane.Height);
            Parallel.For(0, srcPlane.Height, y => 
                {
                    fixed (float* srcPtr = &srcPlane.Elements[y, 0])
                    fixed (float* dstPtr = &dstPlane.Elements[y, 0])
                    {
                        for (int x = 0; x < srcPlane.Width; x++)
                        {
                            // Non-positive values are written as 0 rather than passed to Pow.
                            if (srcPtr[x] > 0)
                                dstPtr[x] = RealMath.Pow(srcPtr[x], gamma);
                            else
                                dstPtr[x] = 0;
                        }
                    }
                });
        }

        protected override void ApplyToPlane(BitmapPlane srcPlane, BitmapPlane dstPlane)
        {
            // Without conversion only the label changes, so the pixels are copied as they are when
            // the planes differ.
            if (ConvertPixels)
                GammaAdjust(srcPlane, dstPlane, _oldGamma / NewGamma);
            else if (srcPlane != dstPlane)
                dstPlane.Assign(srcPlane);
        }
    }
}
