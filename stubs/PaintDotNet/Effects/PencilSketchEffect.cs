// Stand-in for the host's built-in Pencil Sketch effect: the grey image colour-dodged with its own inverted
// blur (a disc of the tip size), so flat areas turn white and edges dark; Color Range darkens (+) or lightens (-)
// the strokes. Alpha is kept.
using System;
using System.Drawing;
using PaintDotNet.PropertySystem;

namespace PaintDotNet.Effects
{
    public sealed class PencilSketchEffect : PropertyBasedEffect
    {
        public enum PropertyNames { PencilTipSize, ColorRange }

        private int tipSize = 2, colorRange;

        public PencilSketchEffect() : base("Pencil Sketch", null, SubmenuNames.Artistic, EffectFlags.Configurable) { }

        protected override PropertyCollection OnCreatePropertyCollection() => new PropertyCollection(new Property[]
        {
            new Int32Property(PropertyNames.PencilTipSize, 2, 1, 20),
            new Int32Property(PropertyNames.ColorRange, 0, -20, 20),
        });

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            tipSize = newToken.GetProperty<Int32Property>(PropertyNames.PencilTipSize).Value;
            colorRange = newToken.GetProperty<Int32Property>(PropertyNames.ColorRange).Value;
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            Surface src = SrcArgs.Surface, dst = DstArgs.Surface;
            for (int i = startIndex; i < startIndex + length; i++)
            {
                Rectangle rect = Rectangle.Intersect(rois[i], dst.Bounds);
                for (int y = rect.Top; y < rect.Bottom; y++)
                {
                    if (IsCancelRequested) return;
                    for (int x = rect.Left; x < rect.Right; x++)
                    {
                        int sum = 0, n = 0;
                        for (int sy = Math.Max(0, y - tipSize); sy <= Math.Min(src.Height - 1, y + tipSize); sy++)
                            for (int sx = Math.Max(0, x - tipSize); sx <= Math.Min(src.Width - 1, x + tipSize); sx++)
                            {
                                if ((sx - x) * (sx - x) + (sy - y) * (sy - y) > tipSize * tipSize) continue;
                                sum += 255 - src[sx, sy].GetIntensityByte();
                                n++;
                            }
                        int gray = src[x, y].GetIntensityByte();
                        int blurInv = (sum + n / 2) / n;
                        int v = blurInv >= 255 ? 255 : Math.Min(255, gray * 255 / (255 - blurInv));
                        v = 255 - (255 - v) * (20 + colorRange) / 20;
                        byte b = Int32Util.ClampToByte(v);
                        dst[x, y] = ColorBgra.FromBgra(b, b, b, src[x, y].A);
                    }
                }
            }
        }
    }
}
