/*
 * Registers a configurable effect under the Distort submenu, with its name and icon supplied by
 * static properties, and opens CalveRoDialog for its settings. All the work happens in
 * OnSetRenderInfo. It copies the token's Save flag and, when the flag is set, clears the whole
 * destination surface to transparent and draws TRSM.bmp from the temp folder at its top-left
 * corner. Render leaves the destination untouched, so when Save is false this class writes no
 * pixels itself.
 */
using PaintDotNet;
using PaintDotNet.Effects;

using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace SolroTia
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "CalveRo")]
    public class WelreTiaPlugin : PaintDotNet.Effects.Effect
    {
        /// <summary>
        /// Copied from the token on each OnSetRenderInfo call; it decides whether the temp bitmap
        /// is drawn.
        /// </summary>
        private bool dosave;

        public static string StaticName
        {
            get
            {
                return "TR's Smudger";
            }
        }

        public static Bitmap StaticImage
        {
            get
            {
                return SolroTia.Properties.Resources.icon;
            }
        }

        public static string StaticSubMenuName
        {
            get
            {
                return PaintDotNet.Effects.SubmenuNames.Distort;
            }
        }

        public WelreTiaPlugin() : base(StaticName, StaticImage, StaticSubMenuName, PaintDotNet.Effects.EffectFlags.Configurable)
        {
        }

        public override PaintDotNet.Effects.EffectConfigDialog CreateConfigDialog()
        {
            return new CalveRoDialog();
        }

        protected override void OnSetRenderInfo(PaintDotNet.Effects.EffectConfigToken parameters, PaintDotNet.RenderArgs dstArgs, PaintDotNet.RenderArgs srcArgs)
        {
            EffectPluginConfigToken token = (EffectPluginConfigToken)parameters;

            Rectangle ROI = this.EnvironmentParameters.GetSelection(srcArgs.Bounds).GetBoundsInt();
            Rectangle area = srcArgs.Bounds;

            this.dosave = token.Save;

            base.OnSetRenderInfo(parameters, dstArgs, srcArgs);

            if (dosave == true)
            {
                string tempLocation = System.IO.Path.GetTempPath();
                // The path must match tempImageLocation in CalveRoDialog. If TRSM.bmp is missing
                // or unreadable, the Bitmap constructor throws.
                Bitmap myBmp = new Bitmap(tempLocation + "TRSM.bmp");

                // Wrapping the destination surface gives a GDI+ Graphics over all of it, so the
                // clear covers the whole surface and not just the selection. For example, a
                // 100x100 bitmap on an 800x600 canvas leaves everything outside the top-left
                // 100x100 transparent.
                RenderArgs m_RenderArgs = new RenderArgs(dstArgs.Surface);
                Graphics g = m_RenderArgs.Graphics;
                g.Clear(Color.Transparent);
                g.DrawImage(myBmp, 0, 0);
                // Both objects are created in this call and disposed here. Disposing the bitmap
                // also releases the file handle GDI+ keeps open on TRSM.bmp.
                g.Dispose();
                myBmp.Dispose();
            }
        }

        /// <summary>
        /// Empty, so the per-region render passes add nothing; any output comes from
        /// OnSetRenderInfo.
        /// </summary>
        public override void Render(PaintDotNet.Effects.EffectConfigToken parameters, PaintDotNet.RenderArgs dstArgs, PaintDotNet.RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length)
        {
        }

        protected override void OnDispose(bool disposing)
        {
        }
    }
}
