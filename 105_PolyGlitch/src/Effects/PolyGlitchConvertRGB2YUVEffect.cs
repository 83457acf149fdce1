/*
 * Converts every pixel in each region it is given by passing the source colour through
 * YUVColourSpaces.RGB888toIYU2 and storing the result at the same position in the destination. The
 * effect has no settings, so its property collection is empty and OnSetRenderInfo only hands the
 * token to the base class. Each output pixel depends only on the source pixel at the same spot, so
 * regions can be rendered independently and the effect is not flagged SingleThreaded.
 */
using PolyGlitch.ColourSpaces;
using PolyGlitch.Effects.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;
using PaintDotNet.IndirectUI;
using PaintDotNet.Rendering;

namespace PolyGlitch.Effects
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Convert RGB to YUV")]
    public class PolyGlitchConvertRGB2YUVEffect : PropertyBasedEffect
    {
        public static Image StaticIcon
        {
            get
            {
                return null;
            }
        }
        public static string StaticName
        {
            get
            {
                return "Convert RGB to YUV";
            }
        }

        public static string SubmenuName
        {
            get
            {
                return "PolyGlitch";
            }
        }
        public PolyGlitchConvertRGB2YUVEffect()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.None)
        {
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>
              {
            };

            return new PropertyCollection(props);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Change the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = "Convert RGB to YUV";

            base.OnCustomizeConfigUIWindowProperties(props);
        }
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;

            //  Each ROI is a rectangle, in the region that actually gets pixels rendered.
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                // This call handles only regions startIndex through startIndex + length - 1 of the
                // array.
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {


            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }
        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                // Cancellation is checked once per row, so a cancelled render leaves the region's
                // remaining rows unwritten.
                if (IsCancelRequested) return;
                for (int x = rect.Left; x < rect.Right; x++)
                {

                    // Only src is read and only dst is written, so a pixel's result never depends
                    // on pixels already converted.
                    dst[x, y] = YUVColourSpaces.RGB888toIYU2(src[x, y]);
                }
            }
        }
    }
}
