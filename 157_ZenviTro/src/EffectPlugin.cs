using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using PaintDotNet;
using PaintDotNet.Effects;
using RalveLia;

namespace ZenviTro
{
    /// <summary>
    /// Draws the flake the dialog grew (passClass.nugget) once OK set token.Save: the flake's centre on
    /// the point picked in the preview (a fraction of the image's size), clipped to the selection.
    /// </summary>
    public class EffectPlugin : Effect
    {
        // name, icon, submenu, flag
        public static string StaticName
        {
            get { return "SnowFlake Incubator"; }
        }
        public static string StaticSubMenuName
        {
            get { return SubmenuNames.Render; }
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

            Bitmap flake = passClass.nugget;
            if (token.Save && flake != null)
            {
                PdnRegion selectionRegion = EnvironmentParameters.GetSelection(srcArgs.Bounds);
                using (RenderArgs results = new RenderArgs(dstArgs.Surface))
                {
                    using (Region roi = new Region(selectionRegion.GetRegionData()))
                    {
                        results.Graphics.SetClip(roi, CombineMode.Replace);
                    }
                    float x = token.PBPoint.X * srcArgs.Width - flake.Width / 2f;
                    float y = token.PBPoint.Y * srcArgs.Height - flake.Height / 2f;
                    results.Graphics.DrawImage(flake, x, y, flake.Width, flake.Height);
                }
            }
        }

        public override void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length)
        {
        }
    }
}
