/*
 * Reduces a colour bitmap to gray with a weighted sum of planes 0, 1 and 2. The static
 * ConvertToGrayscale returns a gray plane and leaves the bitmap alone. Apply instead changes
 * DstBitmap: it either keeps the plane count and fills every plane with the gray values, or, with
 * FlatternPlanes, keeps a single plane. Apply's per-pixel work goes through the two-argument
 * ConvertToGrayscaleWeighted overload.
 */
using System;
using System.Threading.Tasks;

namespace IxriVia.ImageProcessing.Operations
{
    public partial class ConvertToGrayscaleOperation : BitmapOperation
    {
        /// <summary>
        /// The weights sum to 1, so equal inputs keep their value: (0.4, 0.4, 0.4) gives 0.4, while
        /// (1, 0.5, 0) gives 0.299 + 0.2935 = 0.5925.
        /// </summary>
        public const float DefaultWeightR = 0.299f;
        public const float DefaultWeightG = 0.587f;
        public const float DefaultWeightB = 0.114f;

        public float WeightR = 0.299f;
        public float WeightG = 0.587f;
        public float WeightB = 0.114f;
        public bool FlatternPlanes = false;

        public static unsafe BitmapPlane ConvertToGrayscale(PlanarBitmap bitmap, bool canReturnSource = false,
            BitmapPlanePool pool = null)
        {
            // A single plane is already gray. With canReturnSource the bitmap's own plane is
            // returned, so later writes to the result change the bitmap.
            if (bitmap.PlaneCount == 1)
            {
                if (!canReturnSource)
                {
                    return new BitmapPlane(bitmap.Planes[0]);
                }
                    

                return bitmap.Planes[0];
            }
                

            var grayPlane = pool != null
                ? pool.Get(bitmap.Width, bitmap.Height)
                : new BitmapPlane(bitmap.Width, bitmap.Height);

            grayPlane.Name = "G";
            Parallel.For(0, grayPlane.Height, y =>
            {
                fixed (float* r = &bitmap.Planes[0].Elements[y, 0])
                fixed (float* g = &bitmap.Planes[1].Elements[y, 0])
                fixed (float* b = &bitmap.Planes[2].Elements[y, 0])
                fixed (float* gray = &grayPlane.Elements[y, 0])
                {
                    var w = grayPlane.Width;

                    for (var x = 0; x < w; x++)
                    {
                        // Being static, this method uses the Default constants rather than the
                        // instance fields WeightR, WeightG and WeightB. Planes 1 and 2 must exist.
                        gray[x] = r[x] * DefaultWeightR + g[x] * DefaultWeightG + b[x] * DefaultWeightB;
                    }
                }
            });

            return grayPlane;
        }

        public BitmapPlane ConvertToGrayscaleWeighted(PlanarBitmap bitmap)
        {
            var dstPlane = new BitmapPlane();

            ConvertToGrayscaleWeighted(bitmap, dstPlane);

            return dstPlane;
        }

        public override void Apply()
        {
            PlanarBitmap srcBitmap = SrcBitmap;

            if (srcBitmap != null && srcBitmap != DstBitmap)
            {
                if (FlatternPlanes)
                {
                    DstBitmap.New(1, srcBitmap.Gamma);

                    ConvertToGrayscaleWeighted(srcBitmap, DstBitmap.Planes[0]);
                } 
                else
                {
                    DstBitmap.New(srcBitmap.PlaneCount, srcBitmap.Gamma);

                    ConvertToGrayscaleWeighted(srcBitmap, DstBitmap.Planes[0]);

                    for (int i = 1; i < DstBitmap.PlaneCount; i++)
                    {
                        DstBitmap.Planes[i].Assign(DstBitmap.Planes[0]);
                    }
                }
            }
            else if (DstBitmap.PlaneCount > 1)
            {
                // In place with several planes, the gray result overwrites plane 0. A one-plane
                // bitmap skips both branches and stays unchanged.
                ConvertToGrayscaleWeighted(DstBitmap, DstBitmap.Planes[0]);

                if (FlatternPlanes)
                {
                    // Shrinking the Planes array drops every plane after plane 0, leaving only the
                    // gray one.
                    Array.Resize(ref DstBitmap.Planes, 1);
                }
                else
                {
                    for (int i = 1; i < DstBitmap.PlaneCount; i++)
                    {
                        DstBitmap.Planes[i].Assign(DstBitmap.Planes[0]);
                    }
                }
            }
        }
    }
}
