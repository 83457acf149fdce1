/*
 * Builds a Paint.NET effect that smears each pixel rightward along its row over a length
 * proportional to its brightness. OnSetRenderInfo stores Amount, the longest possible smear.
 * Render walks each row of a rectangle from right to left, copying each source pixel into its own
 * position and the positions after it. Because pixels further left are handled later, their
 * streaks overwrite those of pixels to their right.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using PolyGlitch.Effects.Properties;
using PolyGlitch.Helpers;
using PolyGlitch.Effects;

namespace PolyGlitch
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Lumisort")]
    public class PolyGlitchLumisortPlugin : PropertyBasedEffect
    {
        public static Image StaticIcon
        {
            get { return Resources.icon_lumisort; }
        }

        public static string StaticName
        {
            get { return "Lumisort"; }
        }

        public static string SubmenuName
        {
            get { return "PolyGlitch"; }
        }

        public enum PropertyNames
        {
            Amount,
        }

        /// <summary>
        /// Maximum smear length in pixels, 1 to 1000 in the dialog; replaced from the token before
        /// rendering.
        /// </summary>
        private int Amount = 5;

        public PolyGlitchLumisortPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable | EffectFlags.SingleThreaded)
        {
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);
            configUI.SetPropertyControlValue(PropertyNames.Amount, ControlInfoPropertyNames.DisplayName, "Amount");
            return configUI;
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property> 
            {
                new Int32Property(PropertyNames.Amount, 5, 1, 1000),
            };
            return new PropertyCollection(props);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            props[ControlInfoPropertyNames.WindowTitle].Value = "Lumisort";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Amount = newToken.GetProperty<Int32Property>(PropertyNames.Amount).Value;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                if (IsCancelRequested) return;
                // The right-to-left order makes the leftmost pixel's streak win wherever streaks
                // overlap; going left to right would let the right-hand pixel win instead.
                for (int x = rect.Right - 1; x >= rect.Left; --x)
                {
                    double intensity = src[x, y].GetIntensity();
                    // GetIntensity gives brightness as a fraction of full, so i runs from 0 to
                    // Amount. For example, intensity 0.5 with Amount 5 gives 2.5, which truncates
                    // to 2.
                    int i = (int)((double)intensity * Amount);
                    // A zero length still writes the pixel at its own position, so every column is
                    // written at least once.
                    if (i > 0)
                    {
                        // Clipping at rect.Right keeps every write inside this rectangle, so a
                        // streak stops at its edge. With i = 2 at x, columns x and x + 1 receive
                        // the pixel.
                        int end = Math.Min(rect.Right, x + i);
                        for (int e = x; e < end; ++e) dst[e, y] = src[x, y];
                    }
                    else dst[x, y] = src[x, y];
                }
            }
        }
    }
}
