// Stand-in for the host's built-in Oil Painting effect: the pixels in a square of the brush size are sorted
// into Coarseness intensity levels; a pixel becomes the average colour of the most common level.
using System;
using System.Drawing;
using PaintDotNet.PropertySystem;

namespace PaintDotNet.Effects
{
    public sealed class OilPaintingEffect : PropertyBasedEffect
    {
        public enum PropertyNames { BrushSize, Coarseness }

        private int brushSize = 3, coarseness = 50;

        public OilPaintingEffect() : base("Oil Painting", null, SubmenuNames.Artistic, EffectFlags.Configurable) { }

        protected override PropertyCollection OnCreatePropertyCollection() => new PropertyCollection(new Property[]
        {
            new Int32Property(PropertyNames.BrushSize, 3, 1, 8),
            new Int32Property(PropertyNames.Coarseness, 50, 3, 255),
        });

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            brushSize = newToken.GetProperty<Int32Property>(PropertyNames.BrushSize).Value;
            coarseness = newToken.GetProperty<Int32Property>(PropertyNames.Coarseness).Value;
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            Surface src = SrcArgs.Surface, dst = DstArgs.Surface;
            int[] count = new int[coarseness];
            int[,] sum = new int[coarseness, 4];
            for (int i = startIndex; i < startIndex + length; i++)
            {
                Rectangle rect = Rectangle.Intersect(rois[i], dst.Bounds);
                for (int y = rect.Top; y < rect.Bottom; y++)
                {
                    if (IsCancelRequested) return;
                    for (int x = rect.Left; x < rect.Right; x++)
                    {
                        Array.Clear(count, 0, count.Length);
                        Array.Clear(sum, 0, sum.Length);
                        int best = 0;
                        for (int sy = Math.Max(0, y - brushSize); sy <= Math.Min(src.Height - 1, y + brushSize); sy++)
                            for (int sx = Math.Max(0, x - brushSize); sx <= Math.Min(src.Width - 1, x + brushSize); sx++)
                            {
                                ColorBgra c = src[sx, sy];
                                int level = c.GetIntensityByte() * (coarseness - 1) / 255;
                                count[level]++;
                                sum[level, 0] += c.B; sum[level, 1] += c.G; sum[level, 2] += c.R; sum[level, 3] += c.A;
                                if (count[level] > count[best]) best = level;
                            }
                        int n = count[best];
                        dst[x, y] = ColorBgra.FromBgra((byte)(sum[best, 0] / n), (byte)(sum[best, 1] / n), (byte)(sum[best, 2] / n), (byte)(sum[best, 3] / n));
                    }
                }
            }
        }
    }
}
