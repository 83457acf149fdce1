/*
 * Paint.NET effect with no settings that reads each source pixel as BT.601 YUV packed with luma in
 * green, U in blue and V in red, and writes the RGB colour that YUVColourSpaces.IYU2toRGB888
 * computes. OnRender passes each rectangle to Render, which converts pixels one at a time without
 * looking at neighbours.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

using PolyGlitch.ColourSpaces;

namespace PolyGlitch.Effects
{
    [PaintDotNet.PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Convert YUV to RGB")]
    public class PolyGlitchConvertYUV2RGBEffect : PropertyBasedEffect
    {
        public static Image StaticIcon
        {
            get { return null; }
        }

        public static string StaticName
        {
            get { return "Convert YUV to RGB"; }
        }
        
        public static string SubmenuName
        {
            get { return "PolyGlitch"; }
        }

        /// <summary>
        /// EffectFlags.None means no configuration dialog; the effect runs directly.
        /// </summary>
        public PolyGlitchConvertYUV2RGBEffect()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.None)
        {
        }

        /// <summary>
        /// The property collection is empty since the conversion takes no parameters.
        /// </summary>
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            var propertyList = new List<Property>
            {
            };

            return new PropertyCollection(propertyList);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            props[ControlInfoPropertyNames.WindowTitle].Value = "Convert YUV to RGB";

            base.OnCustomizeConfigUIWindowProperties(props);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;

            for (int i = startIndex; i < startIndex + length; ++i)
            {
                this.Render(this.DstArgs.Surface, this.SrcArgs.Surface, rois[i]);
            }
        }
  
        /// <summary>
        /// There are no settings to copy from the token, so only the base call remains.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                // Checked per row, so a cancelled run leaves later rows of this rectangle
                // unwritten.
                if (IsCancelRequested) return;

                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    // Each output pixel depends only on the source pixel at the same position.
                    dst[x, y] = YUVColourSpaces.IYU2toRGB888(src[x, y]);
                }
            }
        }
    }
}
