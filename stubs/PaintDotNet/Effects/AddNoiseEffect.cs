// Stand-in for the host's built-in Add Noise effect: on a Coverage share of the pixels, adds a grey
// Gaussian noise of strength Intensity and a per-channel colour noise scaled by Saturation (percent).
// Each rectangle seeds its own random source from its position, so a render repeats exactly.
using System;
using System.Drawing;
using PaintDotNet.PropertySystem;

namespace PaintDotNet.Effects
{
    public sealed class AddNoiseEffect : PropertyBasedEffect
    {
        public enum PropertyNames { Intensity, Saturation, Coverage }

        private int intensity = 64, saturation = 100;
        private double coverage = 100;

        public AddNoiseEffect() : base("Add Noise", null, SubmenuNames.Noise, EffectFlags.Configurable) { }

        protected override PropertyCollection OnCreatePropertyCollection() => new PropertyCollection(new Property[]
        {
            new Int32Property(PropertyNames.Intensity, 64, 0, 100),
            new Int32Property(PropertyNames.Saturation, 100, 0, 400),
            new DoubleProperty(PropertyNames.Coverage, 100, 0, 100),
        });

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            intensity = newToken.GetProperty<Int32Property>(PropertyNames.Intensity).Value;
            saturation = newToken.GetProperty<Int32Property>(PropertyNames.Saturation).Value;
            coverage = newToken.GetProperty<DoubleProperty>(PropertyNames.Coverage).Value;
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            Surface src = SrcArgs.Surface, dst = DstArgs.Surface;
            double sigma = intensity * 0.64, chroma = sigma * saturation / 100.0;
            for (int i = startIndex; i < startIndex + length; i++)
            {
                Rectangle rect = Rectangle.Intersect(rois[i], dst.Bounds);
                Random rnd = new Random(unchecked(rect.Left * 7919 + rect.Top * 104729 + rect.Width * 31 + rect.Height));
                double Gauss() => Math.Sqrt(-2 * Math.Log(1 - rnd.NextDouble())) * Math.Cos(2 * Math.PI * rnd.NextDouble());
                for (int y = rect.Top; y < rect.Bottom; y++)
                {
                    if (IsCancelRequested) return;
                    for (int x = rect.Left; x < rect.Right; x++)
                    {
                        ColorBgra c = src[x, y];
                        if (rnd.NextDouble() * 100 < coverage)
                        {
                            double grey = Gauss() * sigma;
                            c = ColorBgra.FromBgra(
                                Int32Util.ClampToByte((int)Math.Round(c.B + grey + Gauss() * chroma)),
                                Int32Util.ClampToByte((int)Math.Round(c.G + grey + Gauss() * chroma)),
                                Int32Util.ClampToByte((int)Math.Round(c.R + grey + Gauss() * chroma)), c.A);
                        }
                        dst[x, y] = c;
                    }
                }
            }
        }
    }
}
