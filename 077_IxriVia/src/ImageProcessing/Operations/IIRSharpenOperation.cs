/*
 * Sharpens a bitmap by unsharp masking on its luminance. A lightly smoothed and a more strongly
 * smoothed grayscale copy are subtracted to give a detail plane, which is then scaled and
 * optionally soft-thresholded against noise. That detail is added to every color plane of the
 * destination. When MinMaxLimitFilterSize is set, each result is clamped to the local minimum and
 * maximum of its plane, widened by MinMaxExtendValue.
 */
using System.Drawing;
using System.Threading.Tasks;
using IxriVia.Mathematics;

namespace IxriVia.ImageProcessing.Operations
{
    public class IIRSharpenOperation : InPlaceBitmapOperation
    {
        public float FilterStrength = 1f;
        public float FilterSize = 1f;
        public float MinMaxLimitFilterSize = float.NaN;
        public BitmapPlanePool Pool;
        public float NoiseReductionFilterSize;
        public float MinMaxExtendValue;
        public float Threshold;

        public unsafe override void Apply()
        {
            var srcBitmap = GetSource();
            var grayPlane = srcBitmap.ToGrayscalePlane(false, Pool);
            var gaussPlane = Pool != null ? Pool.Clone(grayPlane) : new BitmapPlane(grayPlane);

            IIRSmoothOperation.Apply(gaussPlane, NoiseReductionFilterSize);
            IIRSmoothOperation.Apply(grayPlane, FilterSize);

            //result can have values below -1 and above 1, 
            //because Filter-Size can be smaller than one and the convolution result no normalized
            float scale = FilterStrength * (1 + FilterSize) / (RealMath.Sqr(FilterSize));
            // For FilterStrength 1 the scale is 2 at FilterSize 1 and 0.75 at FilterSize 2. Each
            // value becomes lightly smoothed minus strongly smoothed, overwriting grayPlane in
            // place with the detail.
            Parallel.For(0, grayPlane.Height, y =>
            {
                fixed (float* p0 = &grayPlane.Elements[y, 0])
                fixed (float* p1 = &gaussPlane.Elements[y, 0])
                {
                    for (int x = 0; x < grayPlane.Width; ++x)
                        p0[x] = (p1[x] - p0[x]) * scale;
                }
            });

            if (!ReferenceEquals(gaussPlane, grayPlane))
                Pool?.Put(gaussPlane);

            ApplyNoiseThreshold(grayPlane);

            // An in-place run already has the source pixels in DstBitmap; otherwise they are
            // copied in first, allocating through the pool when one is set.
            if (!ReferenceEquals(DstBitmap, srcBitmap))
            {
                if (Pool != null)
                    DstBitmap.New(srcBitmap.Width, srcBitmap.Height, srcBitmap.PlaneCount, srcBitmap.Gamma, Pool);
                DstBitmap.Assign(srcBitmap);
            }

            // NaN means no limit: the detail is added straight onto each plane.
            if (float.IsNaN(MinMaxLimitFilterSize))
            {
                Parallel.For(0, DstBitmap.PlaneCount, p =>
                {
                    DstBitmap[p].Add(grayPlane);
                });
            }
            else
            {
                Parallel.For(0, DstBitmap.PlaneCount, p =>
                {
                    var minPlane = Pool != null ? Pool.Clone(DstBitmap[p]) : new BitmapPlane(DstBitmap[p]);
                    IIRMinMaxOperation.MinFilter(minPlane, MinMaxLimitFilterSize);

                    var maxPlane = Pool != null ? Pool.Clone(DstBitmap[p]) : new BitmapPlane(DstBitmap[p]);
                    IIRMinMaxOperation.MaxFilter(maxPlane, MinMaxLimitFilterSize);

                    //apply un-sharpening operation
                    Parallel.For(0, grayPlane.Height, y =>
                    {
                        fixed (float* p0 = &DstBitmap[p].Elements[y, 0])
                        fixed (float* p1 = &grayPlane.Elements[y, 0])
                        fixed (float* p2 = &minPlane.Elements[y, 0])
                        fixed (float* p3 = &maxPlane.Elements[y, 0])
                        {
                            // Example: value 0.5, detail 0.3, local min 0.4, max 0.6 and extend
                            // 0.05 give 0.8, clamped to 0.65, so sharpening can't overshoot the
                            // surrounding values by more than the extend.
                            for (int x = 0; x < grayPlane.Width; ++x)
                                p0[x] = RealMath.EnsureRange(p0[x] + p1[x], p2[x] - MinMaxExtendValue, p3[x] + MinMaxExtendValue);
                        }
                    });

                    Pool?.Put(minPlane);
                    Pool?.Put(maxPlane);
                });
            }

            // grayPlane goes back to the pool here, after every plane has used it.
            Pool?.Put(grayPlane);
        }

        /// <summary>
        /// Soft threshold: with Threshold 0.1, detail 0.25 becomes 0.15, -0.3 becomes -0.2 and 0.05
        /// becomes 0. Small detail is dropped and larger detail shrinks by the threshold. A zero or
        /// negative Threshold leaves the plane unchanged.
        /// </summary>
        private unsafe void ApplyNoiseThreshold(BitmapPlane grayPlane)
        {
            if (Threshold <= 0)
                return;

            Parallel.For(0, grayPlane.Height, y =>
            {
                fixed (float* p = &grayPlane.Elements[y, 0])
                {
                    float* pi = p;
                    for (int x = 0; x < grayPlane.Width; ++x)
                    {
                        if (*pi < -Threshold)
                            *pi += Threshold;
                        else if (*pi > Threshold)
                            *pi -= Threshold;
                        else 
                            *pi = 0;
                        ++pi;
                    }
                }
            });
        }


    }
}
