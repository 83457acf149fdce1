// Stand-in for the host's built-in Median effect: each pixel becomes, channel by channel, the given
// percentile of the source pixels in a disc of the radius around it (a running histogram along each row).
using System;
using System.Drawing;
using PaintDotNet.PropertySystem;

namespace PaintDotNet.Effects
{
    public sealed class MedianEffect : PropertyBasedEffect
    {
        public enum PropertyNames { Radius, Percentile }

        private int radius = 10, percentile = 50;

        public MedianEffect() : base("Median", null, SubmenuNames.Noise, EffectFlags.Configurable) { }

        protected override PropertyCollection OnCreatePropertyCollection() => new PropertyCollection(new Property[]
        {
            new Int32Property(PropertyNames.Radius, 10, 1, 200),
            new Int32Property(PropertyNames.Percentile, 50, 0, 100),
        });

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            radius = newToken.GetProperty<Int32Property>(PropertyNames.Radius).Value;
            percentile = newToken.GetProperty<Int32Property>(PropertyNames.Percentile).Value;
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            Surface src = SrcArgs.Surface, dst = DstArgs.Surface;
            int[] half = new int[2 * radius + 1];
            for (int dy = -radius; dy <= radius; dy++) half[dy + radius] = (int)Math.Sqrt((radius + 0.5) * (radius + 0.5) - dy * dy);
            int[,] hist = new int[4, 256];
            for (int i = startIndex; i < startIndex + length; i++)
            {
                Rectangle rect = Rectangle.Intersect(rois[i], dst.Bounds);
                for (int y = rect.Top; y < rect.Bottom; y++)
                {
                    if (IsCancelRequested) return;
                    Array.Clear(hist, 0, hist.Length);
                    int count = 0;
                    for (int x = rect.Left; x < rect.Right; x++)
                    {
                        for (int dy = -radius; dy <= radius; dy++)
                        {
                            int sy = y + dy, h = half[dy + radius];
                            if (sy < 0 || sy >= src.Height) continue;
                            if (x == rect.Left)
                            {
                                for (int sx = Math.Max(0, x - h); sx <= Math.Min(src.Width - 1, x + h); sx++) { Add(hist, src[sx, sy], 1); count++; }
                            }
                            else
                            {
                                if (x - 1 - h >= 0 && x - 1 - h < src.Width) { Add(hist, src[x - 1 - h, sy], -1); count--; }
                                if (x + h < src.Width && x + h >= 0) { Add(hist, src[x + h, sy], 1); count++; }
                            }
                        }
                        int rank = (count - 1) * percentile / 100;
                        dst[x, y] = ColorBgra.FromBgra(Pick(hist, 0, rank), Pick(hist, 1, rank), Pick(hist, 2, rank), Pick(hist, 3, rank));
                    }
                }
            }
        }

        private static void Add(int[,] hist, ColorBgra c, int n)
        {
            hist[0, c.B] += n; hist[1, c.G] += n; hist[2, c.R] += n; hist[3, c.A] += n;
        }

        private static byte Pick(int[,] hist, int channel, int rank)
        {
            int sum = 0;
            for (int v = 0; v < 256; v++)
            {
                sum += hist[channel, v];
                if (sum > rank) return (byte)v;
            }
            return 255;
        }
    }
}
