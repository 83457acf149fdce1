/*
 * Raises each destination pixel to the power 1/Gamma. RemoveMonitorGamma therefore uses exponent
 * 2.2 (0.5 becomes about 0.218), and ApplyMonitorGamma uses exponent 1/2.2 (0.5 becomes about
 * 0.730).
 */
using IxriVia.Mathematics;
using IxriVia.Mathematics.LinearAlgebra;

namespace IxriVia.ImageProcessing.Operations
{
    internal class GammaCorrectionOperation : BitmapFlexOperation
    {
        public double Gamma;

        public void RemoveMonitorGamma()
        {
            Gamma = 1 / 2.2f;
            Apply();
        }

        public void ApplyMonitorGamma()
        {
            Gamma = 2.2f;
            Apply();
        }

        protected override void ApplyToPlane(BitmapPlane srcPlane,
                BitmapPlane dstPlane, int planeIndex)
        {
            // Gamma 1 means exponent 1, so the plane is left as it is.
            if (Gamma == 1)
                return;

            var gamma = (float)(1 / Gamma);
            dstPlane.ProcessElementWise(p => RealMath.Pow(p, gamma));
        }
    }
}
