// Stand-in for the host's built-in Rotate / Zoom effect: turns the image about the centre of the selection
// bounds by Angle (its first part, degrees, counter-clockwise on screen) and scales it by Zoom, sampling the
// source bilinearly. Outside the source the result is transparent, or the source repeated with Tiling;
// with PreserveBackground the result is laid over the source. Only the turn in the picture plane is rendered
// (the parts that call it leave the two tilt parts of Angle at 0).
using System;
using System.Drawing;
using PaintDotNet.PropertySystem;

namespace PaintDotNet.Effects
{
    public sealed class RotateZoomEffect : PropertyBasedEffect
    {
        public enum PropertyNames { Angle, Zoom, Tiling, PreserveBackground }

        private double angle, zoom = 1.0;
        private bool tiling, preserveBackground;

        public RotateZoomEffect() : base("Rotate / Zoom", null, null, EffectFlags.Configurable) { }

        protected override PropertyCollection OnCreatePropertyCollection() => new PropertyCollection(new Property[]
        {
            new DoubleVector3Property(PropertyNames.Angle, Tuple.Create(0.0, 0.0, 0.0), Tuple.Create(-180.0, -90.0, -90.0), Tuple.Create(180.0, 90.0, 90.0)),
            new DoubleProperty(PropertyNames.Zoom, 1.0, 0.01, 100.0),
            new BooleanProperty(PropertyNames.Tiling, false),
            new BooleanProperty(PropertyNames.PreserveBackground, false),
        });

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            angle = newToken.GetProperty<DoubleVector3Property>(PropertyNames.Angle).Value.Item1;
            zoom = newToken.GetProperty<DoubleProperty>(PropertyNames.Zoom).Value;
            tiling = newToken.GetProperty<BooleanProperty>(PropertyNames.Tiling).Value;
            preserveBackground = newToken.GetProperty<BooleanProperty>(PropertyNames.PreserveBackground).Value;
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            Surface src = SrcArgs.Surface, dst = DstArgs.Surface;
            Rectangle bounds = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            double cx = bounds.Left + bounds.Width / 2.0, cy = bounds.Top + bounds.Height / 2.0;
            double rad = angle * Math.PI / 180.0, cos = Math.Cos(rad), sin = Math.Sin(rad);
            UserBlendOps.NormalBlendOp normal = new UserBlendOps.NormalBlendOp();
            for (int i = startIndex; i < startIndex + length; i++)
            {
                Rectangle rect = Rectangle.Intersect(rois[i], dst.Bounds);
                for (int y = rect.Top; y < rect.Bottom; y++)
                {
                    if (IsCancelRequested) return;
                    for (int x = rect.Left; x < rect.Right; x++)
                    {
                        // The pixel centre turned back by the angle (y runs down) and unscaled, in source pixel coordinates.
                        double dx = x + 0.5 - cx, dy = y + 0.5 - cy;
                        float sx = (float)(cx + (dx * cos - dy * sin) / zoom - 0.5);
                        float sy = (float)(cy + (dx * sin + dy * cos) / zoom - 0.5);
                        ColorBgra c = tiling ? src.GetBilinearSampleWrapped(sx, sy) : src.GetBilinearSample(sx, sy);
                        dst[x, y] = preserveBackground ? normal.Apply(src[x, y], c) : c;
                    }
                }
            }
        }
    }
}
