/*
 * Detects edges in each plane by running a horizontal and a vertical pass at the same time, then
 * adding the two results and scaling by Scale. CreateEdgeMap instead combines two existing edge
 * planes into a per-pixel gradient magnitude.
 */
using System;
using System.Threading.Tasks;
using IxriVia.Mathematics;
using IxriVia.Mathematics.LinearAlgebra;

namespace IxriVia.ImageProcessing.Operations
{
    public partial class EdgeDetectFilter : BitmapOperation
    {
        public float FilterSize = 1.0f;
        public float Scale = 1.0f;

        protected override void ApplyToPlane(BitmapPlane srcPlane, BitmapPlane dstPlane)
        {
            // A zero FilterSize gives an all-zero plane, and neither pass runs.
            if (FilterSize == 0)
            {
                dstPlane.Fill(0);
                return;
            }

            var vertPlane = new BitmapPlane();

            Parallel.Invoke(
                () => ApplyHorizontal(srcPlane, dstPlane),
                () => ApplyVertical(srcPlane, vertPlane));

            dstPlane.Add(vertPlane);
            dstPlane.Mult(Scale);
        }

        public void Apply(BitmapPlane srcPlane, BitmapPlane dstPlane)
        {
            ApplyToPlane(srcPlane, dstPlane);
        }

        public static unsafe void CreateEdgeMap(BitmapPlane horzEdges, BitmapPlane vertEdges, BitmapPlane dest)
        {
            // When dest is vertEdges, the vertEdges reference is switched to horzEdges. The loop
            // then squares one input already held in dest and the other read through vertEdges,
            // and since the formula is symmetric the result is the same.
            if (dest == vertEdges)
            {
                vertEdges = horzEdges;
            }
            else if (dest != horzEdges)
            {
                dest.Assign(horzEdges);
            }

            Parallel.For(0, dest.Height, y =>
            {
                fixed (float* destPtr = &dest.Elements[y, 0])
                fixed (float* vertPtr = &vertEdges.Elements[y, 0])
                {
                    for (var x = 0; x < dest.Width; x++)
                    {
                        // Example: horizontal 3 and vertical 4 give 5.
                        destPtr[x] = (float)Math.Sqrt(destPtr[x] * destPtr[x] + vertPtr[x] * vertPtr[x]);
                    }
                }
            });
        }

        public static BitmapPlane CreateEdgeMap(BitmapPlane horzEdges, BitmapPlane vertEdges)
        {
            var dest = new BitmapPlane();
            CreateEdgeMap(horzEdges, vertEdges, dest);

            return dest;
        }
    }
}
