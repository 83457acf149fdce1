using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using PaintDotNet;
using PaintDotNet.Effects;
using RalveLia;

namespace QualeRex
{
    /// <summary>
    /// Once OK set token.Save, draws the picture the dialog dodged and burned (passClass.nugget, the size of
    /// the image) over the image, clipped to the selection.
    /// </summary>
    public class EffectPlugin : Effect
    {
        // name, icon, submenu, flag
        public static string StaticName
        {
            get { return "TR's Dodge and Burn"; }
        }
        public static string StaticSubMenuName
        {
            get { return SubmenuNames.Photo; }
        }

        public EffectPlugin()
            : base(StaticName, null, StaticSubMenuName, EffectFlags.Configurable)
        {
        }

        public override EffectConfigDialog CreateConfigDialog()
        {
            return new EffectPluginConfigDialog();
        }

        /// <summary>
        /// All drawing happens here, once per render setup; Render writes nothing.
        /// </summary>
        protected override void OnSetRenderInfo(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            EffectPluginConfigToken token = (EffectPluginConfigToken)parameters;
            base.OnSetRenderInfo(parameters, dstArgs, srcArgs);

            if (token.Save && passClass.nugget != null)
            {
                PdnRegion selectionRegion = EnvironmentParameters.GetSelection(srcArgs.Bounds);
                using (RenderArgs results = new RenderArgs(dstArgs.Surface))
                {
                    using (Region roi = new Region(selectionRegion.GetRegionData()))
                    {
                        results.Graphics.SetClip(roi, CombineMode.Replace);
                    }
                    // The picture's pixels, alpha included, replace the image's.
                    results.Graphics.CompositingMode = CompositingMode.SourceCopy;
                    results.Graphics.DrawImage(passClass.nugget, 0, 0, passClass.nugget.Width, passClass.nugget.Height);
                }
            }
        }

        public override void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length)
        {
        }
    }
}
