/*
 * Paint.NET effect that moves each colour channel separately: every destination pixel takes its
 * red, green and blue from source positions shifted by a per-channel vector scaled by the pixel's
 * intensity. The three vectors are declared as properties, copied into fields by OnSetRenderInfo,
 * and read by Render, which OnRender calls for each rectangle the host passes. Reads are clamped
 * to the selection's bounding rectangle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using PaintDotNet;
using PaintDotNet.Base;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace PolyGlitch.Effects
{
    [PaintDotNet.PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "3Displace")]
    public class PolyGlitch3DisplacePlugin : PropertyBasedEffect
    {
        public static Image StaticIcon
        {
            get { return Properties.Resources.icon_3displace; }
        }

        public static string StaticName
        {
            get { return "3Displace"; }
        }
        
        public static string SubmenuName
        {
            get { return "PolyGlitch"; }
        }

        /// <summary>
        /// Configurable makes the host show the dialog built by OnCreateConfigUI.
        /// </summary>
        public PolyGlitch3DisplacePlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);
            
            // Gives the controls readable labels in place of the enum member names.
            configUI.SetPropertyControlValue(PropertyNames.OffsetRed, ControlInfoPropertyNames.DisplayName, "Offset Red");
            configUI.SetPropertyControlValue(PropertyNames.OffsetGreen, ControlInfoPropertyNames.DisplayName, "Offset Green");
            configUI.SetPropertyControlValue(PropertyNames.OffsetBlue, ControlInfoPropertyNames.DisplayName, "Offset Blue");

            return configUI;
        }

        public enum PropertyNames
        {
            OffsetRed,
            OffsetGreen,
            OffsetBlue
        }

        /// <summary>
        /// Each offset is an x,y pair defaulting to (0,0), each axis limited to -128..128.
        /// </summary>
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            var propertyList = new List<Property>
            {
                new DoubleVectorProperty(PropertyNames.OffsetRed, new Pair<double,double>(0,0), new Pair<double,double>(-128d,-128d), new Pair<double,double>(128d,128d)),
                new DoubleVectorProperty(PropertyNames.OffsetGreen, new Pair<double,double>(0,0), new Pair<double,double>(-128d,-128d), new Pair<double,double>(128d,128d)),
                new DoubleVectorProperty(PropertyNames.OffsetBlue, new Pair<double,double>(0,0), new Pair<double,double>(-128d,-128d), new Pair<double,double>(128d,128d))
            };

            return new PropertyCollection(propertyList);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            props[ControlInfoPropertyNames.WindowTitle].Value = "3Displace";

            base.OnCustomizeConfigUIWindowProperties(props);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;

            // Handles only the slice rois[startIndex] through rois[startIndex + length - 1].
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                this.Render(this.DstArgs.Surface, this.SrcArgs.Surface, rois[i]);
            }
        }

        /// <summary>
        /// Set from the token in OnSetRenderInfo and only read while rendering.
        /// </summary>
        Pair<double, double> OffsetRed;
        Pair<double, double> OffsetGreen;
        Pair<double, double> OffsetBlue;

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // The cast exposes the typed Value of the vector property, its First being x and
            // Second y.
            OffsetRed = ((Property<Pair<double, double>>)newToken.GetProperty<DoubleVectorProperty>(PropertyNames.OffsetRed)).Value;
            OffsetGreen = ((Property<Pair<double, double>>)newToken.GetProperty<DoubleVectorProperty>(PropertyNames.OffsetGreen)).Value;
            OffsetBlue = ((Property<Pair<double, double>>)newToken.GetProperty<DoubleVectorProperty>(PropertyNames.OffsetBlue)).Value;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        /// <summary>
        /// E.g. Clamp(-5, 0, 99) gives 0 and Clamp(120, 0, 99) gives 99.
        /// </summary>
        private int Clamp(int value, int min, int max)
        {
            return Math.Min(Math.Max(value, min), max);
        }

        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            // Bounds are exclusive at Right and Bottom, hence the Right - 1 and Bottom - 1 limits
            // below.
            var selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();

            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                // Cancellation is checked once per row, so a cancel leaves later rows of this
                // rectangle unwritten.
                if (IsCancelRequested) return;

                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    // A copy of the source pixel; changing it leaves src alone and keeps its
                    // alpha.
                    var pixel = src[x, y];

                    // Source coordinates are clamped to the selection bounds, so a displaced read
                    // never leaves them. Order matters: green and blue use the intensity of a pixel
                    // whose earlier channels were already replaced, so reordering these lines
                    // changes the output.
                    pixel.R = src[Clamp(x - (int)(OffsetRed.First * pixel.GetIntensity()), selection.Left, selection.Right - 1), Clamp(y - (int)(OffsetRed.Second * pixel.GetIntensity()),  selection.Top, selection.Bottom - 1)].R;
                    // E.g. OffsetGreen (10, 0) with current intensity 0.55 gives x - (int)5.5 = x
                    // - 5; at x = 2 with selection left 0 the read is clamped to column 0.
                    pixel.G = src[Clamp(x - (int)(OffsetGreen.First * pixel.GetIntensity()), selection.Left, selection.Right - 1), Clamp(y - (int)(OffsetGreen.Second * pixel.GetIntensity()), selection.Top, selection.Bottom - 1)].G;
                    pixel.B = src[Clamp(x - (int)(OffsetBlue.First * pixel.GetIntensity()), selection.Left, selection.Right - 1), Clamp(y - (int)(OffsetBlue.Second * pixel.GetIntensity()), selection.Top, selection.Bottom - 1)].B;

                    dst[x, y] = pixel;
                }
            }
        }
    }
}
