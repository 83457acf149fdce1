/*
 * Rotates pixels about the center of the selection bounds by the token's angle, optionally scaled
 * by a factor from CalcScale or its reciprocal. Pixels whose source falls outside the image are
 * filled by a padding rule. OnSetRenderInfo copies the token into fields and computes the scale
 * once per render setup. OnRender then hands each rectangle to RenderRectangle, which maps every
 * destination pixel back to a bilinearly sampled source position.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using static PaintDotNet.UserBlendOps;
using System;
using System.Drawing;

namespace Effects
{
    [PluginSupportInfo(typeof(PluginSupportInfo))]
    public sealed class SpiritLevelEffect : EffectWithContext<SpiritLevelToken>
    {
        private double optAngleDeg;
        private AutoScaleType optAutoScale;
        private double optScale;
        private PadAreasType optPadAreas;
        private ColorBgra optPrimaryColor;
        private ColorBgra optSecondaryColor;
        private ColorBgra optTransparentColor;

        public SpiritLevelEffect()
            : base(typeof(SpiritLevelEffect), Properties.Resources.SpiritLevel, EffectFlags.Configurable)
        {
        }
        
        public override EffectConfigDialog CreateConfigDialog()
        {
            return new SpiritLevelDialog(Context, Context.MapKeyToText(ClassType.Name));
        }

        protected override void OnSetRenderInfo(SpiritLevelToken token, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            optAngleDeg = token.Angle;
            optAutoScale = token.AutoScale;
            optPadAreas = token.PadAreas;

            // In uses CalcScale directly, Out uses its reciprocal and Off uses 1. For a square
            // image at 45 degrees, In gives about 1.414 and Out about 0.707.
            switch (optAutoScale)
            {
                case AutoScaleType.In:
                    optScale = SpiritLevelToken.CalcScale(optAngleDeg, dstArgs.Surface.Size);
                    break;
                case AutoScaleType.Off:
                    optScale = 1;
                    break;
                case AutoScaleType.Out:
                    optScale = 1 / SpiritLevelToken.CalcScale(optAngleDeg, dstArgs.Surface.Size);
                    break;
            }
            optPrimaryColor = ColorBgra.FromColor((Color)EnvironmentParameters.PrimaryColor);
            optSecondaryColor = ColorBgra.FromColor((Color)EnvironmentParameters.SecondaryColor);
            optTransparentColor = ColorBgra.FromColor(Color.Transparent);
            base.OnSetRenderInfo(token, dstArgs, srcArgs);
        }
        
        protected override void OnRender(Rectangle[] renderRects, int startIndex, int length)
        {
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                // At angle 0 every mode yields a scale of 1, so a plain copy gives the same pixels
                // as sampling would.
                if (optAngleDeg == 0)
                    DstArgs.Surface.CopySurface(SrcArgs.Surface, renderRects[i].Location, renderRects[i]);
                else
                    RenderRectangle(DstArgs.Surface, SrcArgs.Surface, renderRects[i]);
            }
        }

        private void RenderRectangle(Surface dst, Surface src, Rectangle renderRect)
        {
            // The cosine and sine are divided by the scale, so a scale above 1 samples nearer the
            // center and enlarges the image.
            double angleRad = optAngleDeg*Math.PI/180;
            double cos = Math.Cos(angleRad)/optScale;
            double sin = Math.Sin(angleRad)/optScale;
            BinaryPixelOp normalOp = new NormalBlendOp();
            Rectangle selectionBounds = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            // The center uses integer division before the float conversion, so bounds from 0 to
            // 101 give 50, not 50.5.
            float fx = (selectionBounds.Right - selectionBounds.Left)/2 + selectionBounds.Left;
            float fy = (selectionBounds.Bottom - selectionBounds.Top)/2 + selectionBounds.Top;
            for (int y = renderRect.Y; y < renderRect.Bottom; ++y)
            {
                if (IsCancelRequested)
                    return;
                for (int x = renderRect.X; x < renderRect.Right; ++x)
                {
                    // Maps the destination pixel back through the rotation about (fx, fy), offset
                    // by half a pixel.
                    float src_x = (float)((x - fx) * cos - (y - fy) * sin + fx + 0.5);
                    float src_y = (float)((x - fx) * sin + (y - fy) * cos + fy + 0.5);

                    // need to use black or mirror
                    if (src_x < 0 || src_x >= src.Width - 1 || src_y < 0 || src_y >= src.Height - 1)
                    {
                        ColorBgra c;
                        switch (optPadAreas)
                        {
                            case PadAreasType.None:
                                c = optTransparentColor;
                                break;
                            case PadAreasType.Primary:
                                c = optPrimaryColor;
                                break;
                            case PadAreasType.Secondary:
                                c = optSecondaryColor;
                                break;
                            // Keep, and any unknown value, uses the source pixel at the same
                            // destination position as the background.
                            case PadAreasType.Keep:
                            default:
                                c = src[x, y];
                                break;
                            case PadAreasType.Mirror:
                                {
                                    // Folds the coordinate back into 0..w, reversing every other
                                    // period; with w 99, -10 becomes 10 and 150 becomes 48. The
                                    // mirrored sample is written directly, and continue skips the
                                    // compositing below.
                                    int i;
                                    int w = src.Width - 1;
                                    i = (int) Math.Floor(src_x/w);
                                    src_x -= i*w;
                                    if (i%2 != 0)
                                        src_x = w - src_x;

                                    int h = src.Height - 1;
                                    i = (int) Math.Floor(src_y/h);
                                    src_y -= i*h;
                                    if (i%2 != 0)
                                        src_y = h - src_y;

                                    dst[x, y] = src.GetBilinearSample(src_x, src_y);
                                    continue;
                                }
                        }

                        // We have the background color in c, now composit it onto the destination
                        dst[x, y] = normalOp.Apply(c, src.GetBilinearSample(src_x, src_y));
                    }
                    else
                        // Copy pixel
                        dst[x, y] = src.GetBilinearSample(src_x, src_y);
                }
            }
        }
    }
}
