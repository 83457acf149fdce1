/*
 * Builds a mandala by mirroring one triangle of the top-left quadrant into all eight symmetric
 * positions of the image. The host calls OnRender with batches of rectangles, and each one leads
 * to a Render pass. Render builds the picture from the source surface and does not use its
 * rectangle. It writes pixels only when the halves of the width and the height are equal.
 */
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;

namespace ForCrossMirrorEffect
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName ="Mandala Creator")]
    public class ForCrossMirrorEffectPlugin : PropertyBasedEffect
    {
        public static string StaticName => "Mandala Creator";

        public static Image StaticIcon => null;

        public static string SubmenuName => SubmenuNames.Artistic;
        
        public ForCrossMirrorEffectPlugin()
            : base(ForCrossMirrorEffectPlugin.StaticName, ForCrossMirrorEffectPlugin.StaticIcon, SubmenuName, EffectFlags.None)
        {
        }

        #region Properties
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            // The effect has no settings, so every run uses the same mapping.
            return PropertyCollection.CreateEmpty();
        }

        #endregion

        #region Rendering
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // An empty batch gives no work to do.
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(this.DstArgs.Surface, this.SrcArgs.Surface, rois[i]);
            }
        }

        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            var HalfWidth = src.Width / 2;
            var HalfHeight = src.Height / 2;

            // Integer division lets sizes such as 100 by 101 pass, since both halves are 50; any
            // other shape writes no pixels.
            if (HalfWidth == HalfHeight)
            {
                for (int CanvasIndex = 0; CanvasIndex < HalfWidth; CanvasIndex++)
                {
                    // Cancellation is checked once per column, so a stop takes effect after at
                    // most one column of writes.
                    if (this.IsCancelRequested) return;
                        // LineIndex runs only up to CanvasIndex, so the pixels read (x =
                        // CanvasIndex, y = LineIndex with y <= x) form the triangle on and above
                        // the diagonal of the top-left quadrant.
                        for (int LineIndex = 0; LineIndex <= CanvasIndex; LineIndex++)
                        {
                            var c = src[CanvasIndex, LineIndex];

                            // On a 4 by 4 image, the pixel at (1,0) goes to (1,0), (0,1), (0,2),
                            // (1,3), (2,3), (3,2), (3,1) and (2,0).
                            dst[CanvasIndex, LineIndex] = c;
                            dst[LineIndex, CanvasIndex] = c;
                            dst[LineIndex, src.Height - 1 - CanvasIndex] = c;
                            dst[CanvasIndex, src.Height -1 - LineIndex] = c;
                            dst[src.Width - 1 - CanvasIndex, src.Height - 1 - LineIndex] = c;
                            dst[src.Width - 1 - LineIndex, src.Height - 1 - CanvasIndex] = c;
                            dst[src.Width - 1 - LineIndex, CanvasIndex] = c;
                            dst[src.Width - 1 - CanvasIndex, LineIndex] = c;
                        }
                }
            }
        }
        #endregion
    }
}
