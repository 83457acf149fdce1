/*
 * Draws text from the configuration token into an offscreen 32-bit ARGB bitmap the size of the
 * selection bounds, adding a watermark when the token asks. It then blends that bitmap over the
 * source pixels into the destination surface. The bitmap is built on the first Render call that
 * passes the token checks, under a lock, and later calls on this instance reuse it.
 */
using Velnefen;
using PaintDotNet;
using PaintDotNet.Effects;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace PaintDotNet.Effects
{
    public class TP : Effect
    {
        /// <summary>
        /// Offscreen text image, null until first built; its pixel (0,0) matches the top-left
        /// corner of the selection bounds.
        /// </summary>
        private System.Drawing.Bitmap srcImg;
        /// <summary>
        /// Serializes bitmap creation and LockBits across concurrent Render calls on this instance,
        /// so two calls cannot both create the bitmap or lock its bits at once.
        /// </summary>
        private readonly object renderLock = new object();

        public static Bitmap StaticImage
        {
            get
            {
                return TextProResource.TextToolIcon;
            }
        }

        public static string StaticName
        {
            get
            {
                return "Text Pro";
            }
        }

        public static string StaticSubMenuName
        {
            get
            {
                return SubmenuNames.Render;
            }
        }

        public TP()
            : base(StaticName, StaticImage, StaticSubMenuName, EffectFlags.Configurable | unchecked((EffectFlags)long.MinValue))
        {
        }

        public override EffectConfigDialog CreateConfigDialog()
        {
            return new TextForm();
        }

        public unsafe override void Render(EffectConfigToken parameters, PaintDotNet.RenderArgs dstArgs, PaintDotNet.RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length)
        {
            try
            {
                TextProConfigToken tct = (TextProConfigToken)parameters;
                // When the token says not to render or has no text tool, nothing is written to the
                // destination.
                if (!tct.Render)
                    return;
                if (tct.textTool == null)
                    return;

                Rectangle r = EnvironmentParameters.GetSelection(srcArgs.Surface.Bounds).GetBoundsInt();

                lock (renderLock)
                {
                if (srcImg == null)
                {
                    srcImg = new System.Drawing.Bitmap(r.Width, r.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                    using (Graphics g = Graphics.FromImage(srcImg))
                    {
                        tct.textTool.Draw(g, tct.TextRect, null, 0f);
                        if (tct.Watermark)
                        {
                            Util.DrawWaterMark(g, srcImg.Width, srcImg.Height);
                        }
                    }
                }

                // GDI+ keeps Format32bppArgb in memory as B, G, R, A bytes, so d[0] is blue and
                // d[3] is alpha.
                BitmapData destDat = srcImg.LockBits(new Rectangle(0, 0, srcImg.Width, srcImg.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                int stride = destDat.Stride;
                byte* dest = (byte*)destDat.Scan0.ToPointer();

                int yg = 0;
                for (int y = r.Top; y < r.Bottom; y++)
                {
                    int xg = 0;
                    for (int x = r.Left; x < r.Right; x++)
                    {
                        ColorBgra pixel = srcArgs.Surface[x, y];
                        // xg and yg count from the selection's corner, so surface (r.Left, r.Top)
                        // reads bitmap byte 0; pixels are 4 bytes and rows are stride bytes apart.
                        byte* d = dest + yg * stride + xg * 4;
                        float a = (float)d[3];
                        if (a == (float)255)
                        {
                            pixel.R = d[2];
                            pixel.G = d[1];
                            pixel.B = d[0];
                        }
                        else
                        {
                            // The source alpha is kept. For a = 128, a source red of 200 and a
                            // text red of 0 give (127 * 200 + 128 * 0) / 255 = 99.6, truncated to
                            // 99.
                            float pa = (float)(255 - a);
                            pixel.R = (byte)((pa * pixel.R + a * d[2]) / 255);
                            pixel.G = (byte)((pa * pixel.G + a * d[1]) / 255);
                            pixel.B = (byte)((pa * pixel.B + a * d[0]) / 255);
                        }
                        dstArgs.Surface[x, y] = pixel;
                        xg += 1;
                    }
                    yg++;
                }
                srcImg.UnlockBits(destDat);
                }
            }
            catch
            {
            }
        }
    }
}
