/*
 * Smooths with a Gauss kernel of odd width (int)(Sigma·3) | 1, so Sigma 2 gives 7 taps, normalised
 * to sum 1. The filter runs twice; the second pass uses the transposed kernel with SrcBitmap
 * cleared so it works on the first pass's output, and SrcBitmap is restored afterwards.
 */
using IxriVia.Mathematics.LinearAlgebra;

namespace IxriVia.ImageProcessing.Operations
{
    public class GaussFilterOperation : FIRFilterOperation
    {
        public double Sigma;

        public override void Apply()
        {
            Kernel = TextureGenerator.CreateGaussTexture((int)(Sigma * 3.0) | 1, 1, Sigma);
            Kernel.Mult(1.0f / Kernel.Sum());

            base.Apply();

            Kernel.Transpose();

            PlanarBitmap srcBitmap = SrcBitmap;

            try 
            {
                SrcBitmap = null;

                base.Apply();
            }
            finally
            {
                SrcBitmap = srcBitmap;
            }
        }
    }
}
