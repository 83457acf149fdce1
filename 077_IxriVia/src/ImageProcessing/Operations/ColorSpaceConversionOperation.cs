/*
 * Applies a 3x3 colour matrix to every pixel in place. The values of planes 0, 1 and 2 at a pixel
 * form a vector that Trans maps to three new values. Rows run in parallel, each reached through
 * pinned pointers, and the bitmap needs at least three planes.
 */
using System.Threading.Tasks;
using IxriVia.Mathematics.LinearAlgebra;

namespace IxriVia.ImageProcessing.Operations
{
    internal class ColorSpaceConversionOperation : InPlaceBitmapOperation
    {
        /// <summary>
        /// The rows give Y, Cb and Cr, and each chroma row sums to about zero. So a gray pixel
        /// (0.5, 0.5, 0.5) maps to Y 0.5 with Cb and Cr near 0, and no offset is added.
        /// </summary>
        public static Matrix3x3f YCbCrTransform = new Matrix3x3f
        {
            M11 = 0.299f,
            M12 = 0.587f,
            M13 = 0.114f,

            M21 = -0.16875f,
            M22 = -0.33126f,
            M23 = 0.500f,

            M31 = 0.5f,
            M32 = -0.41869f,
            M33 = -0.08131f
        };

        public Matrix3x3f Trans;

        public override unsafe void Apply()
        {
            // A distinct source is first copied into DstBitmap, so the matrix always runs on
            // DstBitmap's own planes.
            if (SrcBitmap != null && SrcBitmap != DstBitmap)
            {
                DstBitmap.Assign(SrcBitmap);
            }

            var width = DstBitmap.Width;

            Parallel.For(0, DstBitmap.Height, y =>
            {
                fixed (float* r = &DstBitmap[0].Elements[y, 0])
                fixed (float* g = &DstBitmap[1].Elements[y, 0])
                fixed (float* b = &DstBitmap[2].Elements[y, 0])
                {
                    for (var x = 0; x < width; x++)
                    {
                        var col = new Vector3f {X = r[x], Y = g[x], Z = b[x]};

                        var res = Trans.Transform(col);

                        r[x] = res.X;
                        g[x] = res.Y;
                        b[x] = res.Z;
                    }
                }
            });
        }
    }
}
