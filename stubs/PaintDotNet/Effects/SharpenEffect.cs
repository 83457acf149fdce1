// Stand-in for the host's built-in Sharpen effect: each pixel moves away from the mean of the square of
// radius Amount around it (within the image), by the difference from that mean; alpha kept.
using System;
using System.Drawing;
using PaintDotNet.PropertySystem;

namespace PaintDotNet.Effects
{
    public sealed class SharpenEffect : PropertyBasedEffect
    {
        public enum PropertyNames { Amount }

        private int amount = 10;

        public SharpenEffect() : base("Sharpen", null, SubmenuNames.Photo, EffectFlags.Configurable) { }

        protected override PropertyCollection OnCreatePropertyCollection() => new PropertyCollection(new Property[]
        {
            new Int32Property(PropertyNames.Amount, 10, 1, 20),
        });

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            amount = newToken.GetProperty<Int32Property>(PropertyNames.Amount).Value;
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            Surface src = SrcArgs.Surface, dst = DstArgs.Surface;
            int r = amount;
            for (int i = startIndex; i < startIndex + length; i++)
            {
                Rectangle rect = Rectangle.Intersect(rois[i], Rectangle.Intersect(dst.Bounds, src.Bounds));
                for (int y = rect.Top; y < rect.Bottom; y++)
                {
                    if (IsCancelRequested) return;
                    for (int x = rect.Left; x < rect.Right; x++)
                    {
                        long n = 0, sb = 0, sg = 0, sr = 0;
                        for (int sy = Math.Max(0, y - r); sy <= Math.Min(src.Height - 1, y + r); sy++)
                            for (int sx = Math.Max(0, x - r); sx <= Math.Min(src.Width - 1, x + r); sx++)
                            {
                                ColorBgra s = src.GetPointUnchecked(sx, sy);
                                n++; sb += s.B; sg += s.G; sr += s.R;
                            }
                        ColorBgra c = src.GetPointUnchecked(x, y);
                        dst[x, y] = ColorBgra.FromBgraClamped((int)(2 * c.B - sb / n), (int)(2 * c.G - sg / n), (int)(2 * c.R - sr / n), c.A);
                    }
                }
            }
        }
    }
}
