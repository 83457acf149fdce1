/*
 * Adjusts colour saturation of the first three planes around a weighted luma and copies any
 * further planes unchanged. A Vibrance of at most 1 scales every pixel's chroma by Saturation ×
 * Vibrance. A larger Vibrance clamps pixels to [0,1] first and boosts each pixel according to how
 * far its chroma can grow before a channel leaves [0,1], then applies Saturation and clamps the
 * result.
 */
using System.Threading.Tasks;
using IxriVia.Mathematics;
using IxriVia.Mathematics.LinearAlgebra;

namespace IxriVia.ImageProcessing.Operations
{
    public class SaturationOperation : BitmapFlexOperation
    {
        public float WeightR = 0.299f;
        public float WeightG = 0.587f;
        public float WeightB = 0.114f;
        public float Saturation = 1;
        public float Vibrance = 1;
        public BitmapPlanePool Pool;

        public override unsafe void Apply()
        {
            var srcBitmap = GetSource();
            // Images with fewer than three planes have no colour to adjust, so they are copied
            // through.
            if (srcBitmap.PlaneCount < 3)
            {
                if (DstBitmap != srcBitmap)
                    DstBitmap.Assign(srcBitmap);
                return;
            }

            float weightR, weightG, weightB;
            float t = WeightR + WeightG + WeightB;
            // Non-positive weight sums fall back to equal weights of 1/3 each.
            if (t <= 0)
            {
                t = 1f / 3f;
                weightR = weightG = weightB = t;
            }
            else
            {
                // Normalises the weights to sum to 1. The defaults already sum to 1, while weights
                // 1, 1, 2 become 0.25, 0.25, 0.5.
                t = 1 / t;
                weightR = WeightR * t;
                weightG = WeightG * t;
                weightB = WeightB * t;
            }

            DstBitmap.New(srcBitmap.Width, srcBitmap.Height, srcBitmap.PlaneCount, srcBitmap.Gamma, Pool);
            // Planes from index 3 onward are copied unchanged.
            if (DstBitmap != srcBitmap)
                Parallel.For(3, srcBitmap.PlaneCount, p => DstBitmap[p].Assign(srcBitmap[p]));
            if (Vibrance <= 1)
            {
                // 0 yields grey luma, 1 leaves the pixel unchanged, and values above 1 push
                // channels apart without clamping.
                var finalWeight = Saturation * Vibrance;
                int width = srcBitmap.Width;
                Parallel.For(0, srcBitmap.Height, y =>
                {
                    fixed (float* srcPtrR = &srcBitmap[0].Elements[y, 0])
                    fixed (float* srcPtrG = &srcBitmap[1].Elements[y, 0])
                    fixed (float* srcPtrB = &srcBitmap[2].Elements[y, 0])
                    fixed (float* dstPtrR = &DstBitmap[0].Elements[y, 0])
                    fixed (float* dstPtrG = &DstBitmap[1].Elements[y, 0])
                    fixed (float* dstPtrB = &DstBitmap[2].Elements[y, 0])
                    {
                        for (int x = 0; x < width; x++)
                        {
                            float r = srcPtrR[x];
                            float g = srcPtrG[x];
                            float b = srcPtrB[x];
                            float luma = r * weightR + g * weightG + b * weightB;
                            dstPtrR[x] = luma + (r - luma) * finalWeight;
                            dstPtrG[x] = luma + (g - luma) * finalWeight;
                            dstPtrB[x] = luma + (b - luma) * finalWeight;
                        }
                    }
                });
            }
            else
            {
                int width = srcBitmap.Width;
                Parallel.For(0, srcBitmap.Height, y =>
                {
                    unsafe
                    {
                        fixed (float* srcPtrR = &srcBitmap[0].Elements[y, 0])
                        fixed (float* srcPtrG = &srcBitmap[1].Elements[y, 0])
                        fixed (float* srcPtrB = &srcBitmap[2].Elements[y, 0])
                        fixed (float* dstPtrR = &DstBitmap[0].Elements[y, 0])
                        fixed (float* dstPtrG = &DstBitmap[1].Elements[y, 0])
                        fixed (float* dstPtrB = &DstBitmap[2].Elements[y, 0])
                        {
                            for (int x = 0; x < width; x++)
                            {
                                // Inputs are clamped so the headroom computed below stays within
                                // the [0,1] range.
                                float r = RealMath.EnsureRange(srcPtrR[x], 0, 1);
                                float g = RealMath.EnsureRange(srcPtrG[x], 0, 1);
                                float b = RealMath.EnsureRange(srcPtrB[x], 0, 1);
                                float luma = r * weightR + g * weightG + b * weightB;

                                // m is the largest chroma scale that keeps this channel inside
                                // [0,1]. With r = 0.8 and luma = 0.5, m = (1−0.5)/0.3 ≈ 1.667. A
                                // channel equal to luma has no limit and gets 2.
                                float m;
                                if (r < luma)
                                    m = (0 - luma) / (r - luma);
                                else if (r > luma)
                                    m = (1 - luma) / (r - luma);
                                else
                                    m = 2;
                                float m1;
                                if (g < luma)
                                    m1 = (0 - luma) / (g - luma);
                                else if (g > luma)
                                    m1 = (1 - luma) / (g - luma);
                                else
                                    m1 = 2;
                                float m2;
                                if (b < luma)
                                    m2 = (0 - luma) / (b - luma);
                                else if (b > luma)
                                    m2 = (1 - luma) / (b - luma);
                                else
                                    m2 = 2;
                                // mx is the tightest of the three limits. A value below 2 is
                                // remapped so that mx = 1, a pixel already at the gamut edge,
                                // keeps factor 1. With Vibrance 1.5 and mx 1.667, the factor is
                                // 0.5 × 0.667 + 1 ≈ 1.333. Grey or low-chroma pixels with mx ≥ 2
                                // get the full Vibrance.
                                float mx = m;
                                if (m1 < mx)
                                    mx = m1;
                                if (m2 < mx)
                                    mx = m2;

                                // boost vibarance
                                if (mx < 2)
                                    mx = (Vibrance - 1) * (mx - 1) + 1;
                                else
                                    mx = Vibrance;

                                // boost saturation
                                mx *= Saturation;
                                // After Saturation scales the factor, channels can leave [0,1]
                                // again, so each one is clamped.
                                r = luma + (r - luma) * mx;
                                if (r < 0)
                                    r = 0;
                                else if (r > 1)
                                    r = 1;
                                dstPtrR[x] = r;
                                g = luma + (g - luma) * mx;
                                if (g < 0)
                                    g = 0;
                                else if (g > 1)
                                    g = 1;
                                dstPtrG[x] = g;
                                b = luma + (b - luma) * mx;
                                if (b < 0)
                                    b = 0;
                                else if (b > 1)
                                    b = 1;
                                dstPtrB[x] = b;
                            }
                        }
                    }
                });
            }
        }
    }
}
