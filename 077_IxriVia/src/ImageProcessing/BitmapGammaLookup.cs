using IxriVia.Mathematics;
using System.Threading.Tasks;

namespace IxriVia.ImageProcessing
{
    public class BitmapGammaLookup
    {
        /// <summary>
        /// Default gamma to approximate the one of a typical monitor.
        /// </summary>
        public const float DefaultMonitorGamma = 2.2f;

        /// <summary>
        /// Resolution of the float-to-byte table: inputs in 0..1 are scaled by this value, giving
        /// 100001 entries.
        /// </summary>
        public const int FloatGammaLUTMax = 100000;

        /// <summary>
        /// Creates a look-up table for gamma calculation.
        /// </summary>
        public static float[] CreateGammaLookupByteToFloat ( float gamma )
        {
            return CreateGammaLookupRangeToFloat ( gamma, 256 );
        }

        /// <summary>
        /// Creates a look-up table for gamma calculation.
        /// </summary>
        public static float[] CreateGammaLookupRangeToFloat ( float gamma, int range )
        {
            float[] gammaLUT = new float[ range ];

            // The exponent is inverted, so the output is input raised to 1/gamma. Example: gamma
            // 2.2 maps 0.5 to about 0.73.
            gamma = 1f / gamma;
            // The step puts the last entry exactly at 1; a range of 1 divides by zero and yields
            // NaN.
            float t = 1f / (range - 1);
            for ( int i = 0; i < range; i++ )
                gammaLUT[ i ] = RealMath.Pow ( i * t, gamma );

            return gammaLUT;
        }

        /// <summary>
        /// Creates a look-up table for gamma calculation.
        /// </summary>
        public static byte[] CreateGammaLookupFloatToByte ( float gamma )
        {
            byte[] gammaLUT = new byte[ FloatGammaLUTMax + 1 ];
            gamma = 1f / gamma;

            Parallel.For ( 0, FloatGammaLUTMax + 1, ( i ) =>
              {
                  // Index i maps to i / 100001, so the top entry stays just below 1, yet it still
                  // rounds to 255.
                  gammaLUT[ i ] = (byte)System.Math.Round ( RealMath.Pow ( (float)i / ( FloatGammaLUTMax + 1 ), gamma ) * 255 );
              } );

            return gammaLUT;
        }
    }
}
