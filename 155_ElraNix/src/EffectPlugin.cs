/*
 * Runs as a configurable Photo-submenu effect that does its drawing once per run in
 * OnSetRenderInfo, not per tile. When the token's Save flag is set and the dialog has left a
 * captured bitmap in the temp folder, the bitmap is drawn onto the destination surface, either
 * scaled to the layer bounds or unscaled from the top-left, and the file is deleted. A run without
 * Save, or one that has just drawn, is then stopped with SignalCancelRequest.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using PaintDotNet;
using PaintDotNet.Effects;

namespace ElraNix
{
    public class EffectPlugin
        : Effect
    {
        public static string StaticName
        {
            get
            {
                return "Kestrel's SelfEeZ";
            }
        }

        public static Bitmap StaticImage
        {
            get
            {
                return ElraNix.Properties.Resources.Icon;
            }
        }

        public static string StaticSubMenuName
        {
            get
            {
                return SubmenuNames.Photo;
            }
        }

        /// <summary>
        /// The Configurable flag makes the host open the dialog from CreateConfigDialog before
        /// rendering.
        /// </summary>
        public EffectPlugin()
            : base(EffectPlugin.StaticName, EffectPlugin.StaticImage, EffectPlugin.StaticSubMenuName, EffectFlags.Configurable)
        {
            
        }

        public override EffectConfigDialog CreateConfigDialog()
        {
            return new ElraNix.EffectPluginConfigDialog();
        }
        /// <summary>
        /// Both flags are copied from the token in OnSetRenderInfo on each run.
        /// </summary>
        private bool dosave = false;
        private bool stretch = false;

        protected override void OnSetRenderInfo(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            EffectPluginConfigToken effectInfo = (EffectPluginConfigToken)parameters;
            Rectangle selection = EnvironmentParameters.GetSelection(srcArgs.Bounds).GetBoundsInt();
            // Covers the whole layer and is used only as the stretch target; for example, an
            // 800x600 layer scales a 640x480 capture up to 800x600.
            Rectangle dstRect = new Rectangle(srcArgs.Bounds.X, srcArgs.Bounds.Y, srcArgs.Bounds.Width, srcArgs.Bounds.Height);
            this.dosave = effectInfo.Save;
            this.stretch = effectInfo.Stretch;

            base.OnSetRenderInfo(parameters, dstArgs, srcArgs);
            if (!dosave) this.SignalCancelRequest();
            else
                if (File.Exists(Path.GetTempPath() + "RalveMex.bmp"))
                {
                    Bitmap src = new Bitmap(Path.GetTempPath() + "RalveMex.bmp");
                    Graphics g = new RenderArgs(dstArgs.Surface).Graphics;
                    if (stretch)
                    {
                        GraphicsUnit units = GraphicsUnit.Pixel;
                        g.DrawImage(src, dstRect, src.GetBounds(ref units), units);
                    }                    
                    else g.DrawImage(src, 0, 0);
                    g.Dispose();
                    // A Bitmap built from a file path keeps that file open, so it is disposed
                    // before File.Delete runs.
                    src.Dispose();
                    Application.DoEvents();
                    File.Delete(Path.GetTempPath() + "RalveMex.bmp");
                    this.SignalCancelRequest(); 
                }

        }

        /// <summary>
        /// All drawing already happened in OnSetRenderInfo, so tile rendering has no work.
        /// </summary>
        public override void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length)
        {
        }

        protected override void OnDispose(bool disposing)
        {
        }
    }
}
