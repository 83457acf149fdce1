using System;
using PaintDotNet;
using PaintDotNet.Effects;
using RalveLia;
using System.Drawing;
using System.Windows.Forms;

namespace MarkupRenderer
{
    /// <summary>
    /// The EffectPlugin class is where you put the logic for rendering your effect.  It is
    /// also where you specify effect information such as its name, menu insertion point, and more.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Alex Carter's Markup Renderer")]
    public class EffectPlugin : Effect
    {
        /// <summary>
        /// Static, so one flag is shared by every instance of the effect; drawing in
        /// OnSetRenderInfo happens only while it is true.
        /// </summary>
        public static bool dosave;

        public static string StaticName
        {
            get
            {
                return "Alex Carter's Markup Renderer";
            }
        }

        public static Bitmap StaticImage
        {
            get
            {
                return Properties.Resources.Icon1;
            }
        }


        public static string StaticSubMenuName
        {
            get
            {
                                return "Advanced";
            }
        }

        public EffectPlugin()
            : base(StaticName, StaticImage, StaticSubMenuName, EffectFlags.Configurable)
        {
        }

        public override EffectConfigDialog CreateConfigDialog()
        {
            return new EffectPluginConfigDialog();
        }
        /// <summary>
        /// Drawing here runs once per render setup, before Render is called for any tile.
        /// </summary>
        protected override void OnSetRenderInfo(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            EffectPluginConfigToken token = (EffectPluginConfigToken)parameters;

            base.OnSetRenderInfo(parameters, dstArgs, srcArgs);

            PdnRegion selectionRegion = this.EnvironmentParameters.GetSelection(srcArgs.Bounds);
            // Bounds of the selection; the picture's top-left corner goes at its top-left corner.
            Rectangle selection = this.EnvironmentParameters.GetSelection(srcArgs.Bounds).GetBoundsInt();

            if (dosave == true)
            {
                try
                {
                    RenderArgs results = new RenderArgs(dstArgs.Surface);

                    // The 'using' keyword will automatically both call Dispose() once the block is exited (even if by exception).
                    // Region objects are unmanaged resources.  C#'s 'using' keyword guarantees they will be cleaned up properly.
                    using (Region roi = new Region(selectionRegion.GetRegionData()))
                    {
                        // Clipping is copied into the Graphics, so disposing the Region right
                        // after does not remove it.
                        results.Graphics.SetClip(roi, System.Drawing.Drawing2D.CombineMode.Replace);
                    }

                    // SourceCopy writes the picture's pixels, alpha included, instead of blending
                    // them over the existing ones.
                    results.Graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                    results.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    // Throws if nugget is null, which the empty catch below swallows, leaving the
                    // surface unchanged.
                    results.Graphics.DrawImage(passClass.nugget, selection.Left, selection.Top);
                    // Clean up
                    results.Graphics.Dispose();
                }
                catch
                {
                    // Something went SERIOUSLY wrong.
                }
            }
        }

        public void OnRender(RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length)
        {
        }

        /// <summary>
        /// Loops visit every pixel of each assigned rectangle but write nothing, so this pass
        /// leaves the destination as it is.
        /// </summary>
        public override void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length)
        {
            this.EnvironmentParameters.GetSelection(srcArgs.Bounds);

            for (int rectangleIndex = startIndex; rectangleIndex < startIndex + length; ++rectangleIndex)
            {
                Rectangle rect = rois[rectangleIndex];

                for (int y = rect.Top; y < rect.Bottom; ++y)
                {
                    for (int x = rect.Left; x < rect.Right; ++x)
                    {
                    }
                }
            }
        }
    }
}
