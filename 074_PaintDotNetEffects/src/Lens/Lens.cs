using System;
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;

namespace Lens
{
    /// <summary>
    /// Radial lens distortion correction. A pixel at distance r (in pixels) from the image's centre takes
    /// the colour found at distance r * (a + b r + c r^2 + d r^3) along the same ray, with a..d worked out
    /// from amount2..amount5 as the dialog shows them (0 gives a = 1 and b = c = d = 0). Token k is 2
    /// while the dialog's controls move: then only the photo loaded in the dialog is corrected, into its
    /// preview, and the canvas keeps the source; OK and Apply (k 1), like the first token, correct the canvas.
    /// </summary>
    public class Lens : Effect
    {
        /// <summary>Set once a corrected photo has been shown in the dialog's preview.</summary>
        public static bool ohohoh;

        private double a, b, c, d;
        private bool correctCanvas;

        public static string StaticName
        {
            get { return "Lens Distortion Correction"; }
        }

        public Lens()
            : base(StaticName, null, SubmenuNames.Photo, EffectFlags.Configurable)
        {
        }

        public override EffectConfigDialog CreateConfigDialog()
        {
            return new LensConfigDialog();
        }

        protected override void OnSetRenderInfo(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            LensConfigToken token = (LensConfigToken)parameters;
            a = token.amount2 == 0 ? 1.0 : 0.99158790588378 + token.amount2 / 50000f;
            b = token.amount3 == 0 ? 0.0 : 0.00075633612424 + token.amount3 / 60000f;
            c = token.amount4 == 0 ? 0.0 : -0.00000383034311 - token.amount4 / 700000f;
            d = token.amount5 == 0 ? 0.0 : 0.0000000030412800 + token.amount5 / 8000000000f;
            correctCanvas = token.k != 2;
            if (token.k == 2 && token.Image2 != null)
            {
                Surface photo = new Surface(token.Image2.Size);
                Correct(token.Image2, photo, photo.Bounds);
                LensConfigDialog.ake = photo;
                LensConfigDialog.PictureBox5Gogo(photo);
            }
            base.OnSetRenderInfo(parameters, dstArgs, srcArgs);
        }

        public override void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length)
        {
            for (int i = startIndex; i < startIndex + length; i++)
            {
                if (correctCanvas)
                {
                    Correct(srcArgs.Surface, dstArgs.Surface, rois[i]);
                }
                else
                {
                    dstArgs.Surface.CopySurface(srcArgs.Surface, rois[i]);
                }
            }
        }

        private void Correct(Surface src, Surface dst, Rectangle rect)
        {
            double cx = (src.Width - 1) / 2.0, cy = (src.Height - 1) / 2.0;
            for (int y = rect.Top; y < rect.Bottom; y++)
            {
                for (int x = rect.Left; x < rect.Right; x++)
                {
                    double dx = x - cx, dy = y - cy;
                    double r = Math.Sqrt(dx * dx + dy * dy);
                    double scale = a + r * (b + r * (c + r * d));
                    dst[x, y] = src.GetBilinearSampleClamped((float)(cx + dx * scale), (float)(cy + dy * scale));
                }
            }
        }
    }
}
