// Stand-in for the host's built-in Gaussian Blur effect: a separable Gaussian of the radius, alpha-weighted,
// over the source pixels that lie inside the image (edge weights renormalised).
using System;
using System.Drawing;
using PaintDotNet.PropertySystem;

namespace PaintDotNet.Effects
{
    public sealed class GaussianBlurEffect : PropertyBasedEffect
    {
        public enum PropertyNames { Radius }

        private int radius = 2;

        public GaussianBlurEffect() : base("Gaussian Blur", null, SubmenuNames.Blurs, EffectFlags.Configurable) { }

        protected override PropertyCollection OnCreatePropertyCollection() => new PropertyCollection(new Property[]
        {
            new Int32Property(PropertyNames.Radius, 2, 0, 200),
        });

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            radius = newToken.GetProperty<Int32Property>(PropertyNames.Radius).Value;
        }

        /// <summary>Weights exp(-d²/2σ²) for d = -radius..radius, with σ = radius / 2.</summary>
        private static double[] Kernel(int r)
        {
            double[] w = new double[2 * r + 1];
            double twoSigmaSq = 2 * (r / 2.0) * (r / 2.0);
            for (int d = -r; d <= r; d++) w[d + r] = Math.Exp(-d * d / twoSigmaSq);
            return w;
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            Surface src = SrcArgs.Surface, dst = DstArgs.Surface;
            int r = radius;
            double[] w = r > 0 ? Kernel(r) : null;
            for (int i = startIndex; i < startIndex + length; i++)
            {
                Rectangle rect = Rectangle.Intersect(rois[i], Rectangle.Intersect(dst.Bounds, src.Bounds));
                if (rect.IsEmpty) continue;
                if (r == 0) { dst.CopySurface(src, rect); continue; }

                // Horizontal pass over the rows the vertical pass needs: weight, w·a and w·a·c per pixel.
                int top = Math.Max(0, rect.Top - r), bottom = Math.Min(src.Height, rect.Bottom + r);
                int rows = bottom - top, cols = rect.Width;
                double[,] sums = new double[rows * cols, 5];
                for (int y = top; y < bottom; y++)
                {
                    if (IsCancelRequested) return;
                    for (int x = rect.Left; x < rect.Right; x++)
                    {
                        int k = (y - top) * cols + x - rect.Left;
                        for (int sx = Math.Max(0, x - r); sx <= Math.Min(src.Width - 1, x + r); sx++)
                        {
                            ColorBgra c = src.GetPointUnchecked(sx, y);
                            double wt = w[sx - x + r], wa = wt * c.A;
                            sums[k, 0] += wt; sums[k, 1] += wa; sums[k, 2] += wa * c.B; sums[k, 3] += wa * c.G; sums[k, 4] += wa * c.R;
                        }
                    }
                }

                // Vertical pass.
                for (int y = rect.Top; y < rect.Bottom; y++)
                {
                    if (IsCancelRequested) return;
                    for (int x = rect.Left; x < rect.Right; x++)
                    {
                        double tw = 0, ta = 0, tb = 0, tg = 0, tr = 0;
                        for (int sy = Math.Max(top, y - r); sy <= Math.Min(bottom - 1, y + r); sy++)
                        {
                            int k = (sy - top) * cols + x - rect.Left;
                            double wt = w[sy - y + r];
                            tw += wt * sums[k, 0]; ta += wt * sums[k, 1]; tb += wt * sums[k, 2]; tg += wt * sums[k, 3]; tr += wt * sums[k, 4];
                        }
                        dst[x, y] = ta <= 0 ? ColorBgra.TransparentBlack : ColorBgra.FromBgraClamped((float)(tb / ta), (float)(tg / ta), (float)(tr / ta), (float)(ta / tw));
                    }
                }
            }
        }
    }
}
