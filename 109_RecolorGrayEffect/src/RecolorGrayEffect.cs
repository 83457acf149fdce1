/*
 * Implements a Paint.NET effect that recolors an image by turning each pixel into one weighted sum
 * of its red, green and blue values and then mapping that number back to a color.
 * OnCreatePropertyCollection and OnCreateConfigUI define and label five settings. OnSetRenderInfo
 * copies the chosen values into fields before OnRender runs. OnRender hands each rectangle to
 * Render, which picks one of three mapping helpers by color mode and writes the result to the
 * destination surface. The angle setting shifts the phase used by the sine and tangent mappings.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Resources;

namespace RecolorGrayEffect
{
    /// <summary>
    /// Supplies the effect's about information from the assembly's metadata attributes; each getter
    /// indexes [0], so the attribute it reads must be declared or the call throws
    /// IndexOutOfRangeException.
    /// </summary>
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return ((AssemblyCopyrightAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string Copyright
        {
            get
            {
                return ((AssemblyDescriptionAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false)[0]).Description;
            }
        }

        public string DisplayName
        {
            get
            {
                return ((AssemblyProductAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
            }
        }

        public Version Version
        {
            get
            {
                return this.GetType().Assembly.GetName().Version;
            }
        }

        public Uri WebsiteUri
        {
            get
            {
                return new Uri("http://www.getpaint.net/redirect/plugins.html");
            }
        }
    }

    /// <summary>
    /// Links the effect to PluginSupportInfo so the host can show its about details.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "RecolorGray")]
    public class RecolorGrayEffectPlugin : PropertyBasedEffect
    {

        /// <summary>
        /// These keys connect the property definitions, the dialog labels and the token reads in
        /// OnSetRenderInfo.
        /// </summary>
        public enum PropertyNames
        {
            Amount1,
            Amount2,
            Amount3,
            Amount4,
            Amount5
        }

        /// <summary>
        /// Declaration order matters: OnSetRenderInfo turns the choice into a number 0 to 3, which
        /// selects the matching case in Render.
        /// </summary>
        public enum Amount5Options
        {
            Amount5Option1,
            Amount5Option2,
            Amount5Option3,
            Amount5Option4
        }

        #region UI Initialization

        public static string StaticName
        {
            get
            {
                return "RecolorGray";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                // Loads an embedded image resource found relative to this type.
                return new Bitmap(typeof(RecolorGrayEffectPlugin), "RecolorGray.png");
            }
        }

        public static string SubmenuName
        {
            get
            {
                return "Color";
            }
        }

        /// <summary>
        /// Configurable makes the host show the dialog built by OnCreateConfigUI before rendering.
        /// </summary>
        public RecolorGrayEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }

        #endregion

        /// <summary>
        /// Working copies of the settings, overwritten from the token in OnSetRenderInfo; the
        /// starting values equal the property defaults.
        /// </summary>
        int Amount1 = 100;
        int Amount2 = 100;
        int Amount3 = 100;
        double Amount4 = 0;

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            // Channel weights are percentages from -100 to 100, so a channel can also reduce the
            // sum.
            props.Add(new Int32Property(PropertyNames.Amount1, 100, -100, 100));
            props.Add(new Int32Property(PropertyNames.Amount2, 100, -100, 100));
            props.Add(new Int32Property(PropertyNames.Amount3, 100, -100, 100));
            // Angle in degrees, -180 to 180, added to the phase in DoubleToColorSin and
            // DoubleToColorTan.
            props.Add(new DoubleProperty(PropertyNames.Amount4, 0, -180, 180));
            props.Add(StaticListChoiceProperty.CreateForEnum<Amount5Options>(PropertyNames.Amount5, Amount5Options.Amount5Option1, false));

            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = PropertyBasedEffect.CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "% Red");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "% Green");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "% Blue");
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Angle");
            configUI.SetPropertyControlType(PropertyNames.Amount4, PropertyControlType.AngleChooser);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DecimalPlaces, 3);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Color mode");

            PropertyControlInfo Amount5Control = configUI.FindControlForPropertyName(PropertyNames.Amount5);
            Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option1, "Rainbow");
            Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option2, "RGB");
            Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option3, "Green-purple");
            Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option4, "Gray?");

            return configUI;
        }

        byte Amount5;
        /// <summary>
        /// Runs before rendering, so Render always sees the current dialog values in the fields.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Amount1 = newToken.GetProperty<Int32Property>(PropertyNames.Amount1).Value;
            Amount2 = newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value;
            Amount3 = newToken.GetProperty<Int32Property>(PropertyNames.Amount3).Value;
            Amount4 = (double)newToken.GetProperty<DoubleProperty>(PropertyNames.Amount4).Value;
            Amount5 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount5).Value;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Change the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = "Recolor Gray";
            // Add help button to effect UI
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;
            props[ControlInfoPropertyNames.WindowHelpContent].Value =
                "RecolorGray v1,0\nCopyright ©2017 by MelraRio\n" +
                "All rights reserved.";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // An empty batch returns early; otherwise rectangles startIndex through
            // startIndex+length-1 are drawn in turn.
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }
        void Render(Surface dst, Surface src, Rectangle rect)
        {
            for (int y = rect.Top; y < rect.Bottom; y++)
            {
                // Cancellation is checked once per row, so a cancelled render stops after
                // finishing at most the current row.
                if (IsCancelRequested) return;
                for (int x = rect.Left; x < rect.Right; x++)
                {
                    ColorBgra c = src[x, y];
                    switch (Amount5)
                    {
                        // With default weights of 100% the sum is R+G+B, so white (255,255,255)
                        // gives 765; weights of -100 can push the sum as low as -765.
                        case (0): c = DoubleToColorSin(Amount1 / 100.0 * c.R + Amount2 / 100.0 * c.G + Amount3 / 100.0 * c.B);
                            break;
                        case (1): c = DoubleToColorRGB(Amount1 / 100.0 * c.R + Amount2 / 100.0 * c.G + Amount3 / 100.0 * c.B);
                            break;
                        case (2): c = DoubleToColorTan((Amount1 / 100.0 * c.R + Amount2 / 100.0 * c.G + Amount3 / 100.0 * c.B));
                            break;
                        case (3):
                            c = DoubleToColorTan((Amount1 / 100.0 * c.R + Amount2 / 100.0 * c.G + Amount3 / 100.0 * c.B));
                            // Averages the tangent color's channels with integer division, e.g.
                            // (255,1,255) gives 511/3 = 170 for all three channels.
                            byte d = (byte)((c.R + c.G + c.B) / 3);
                            c = ColorBgra.FromBgr(d, d, d);
                            break;
                    }

                    dst[x, y] = c;
                }
            }
        }

        /// <summary>
        /// Treats the weighted sum as an angle in degrees and reads red, green and blue from sine
        /// waves offset by a quarter and a half turn.
        /// </summary>
        ColorBgra DoubleToColorSin(double w)
        {

            int r,g,b;
            double w2;
            
            var a = (double)Amount4 * Math.PI / 180.0;
            w2 = (w * Math.PI/ 180)+ a;
            
            // Ranbow
            r = (int)(128 + 127 * Math.Sin(w2));
            g = (int)(128 + 127 * Math.Sin(Math.PI / 2 + w2));
            b = (int)(128 + 127 * Math.Sin(Math.PI + w2));
            // Each channel lies between 1 and 255, so the clamp leaves it unchanged; for example
            // w=90 with angle 0 gives red 255, green 128 and blue 1.
            return (ColorBgra.FromBgr(Int32Util.ClampToByte(b), Int32Util.ClampToByte(g), Int32Util.ClampToByte(r)));
        }

        ColorBgra DoubleToColorRGB(double t)
        {

            int r,g,b;
            // Uses the sum as a fixed-point number: t=1.5 gives u=98304 (0x018000), so red=1,
            // green=128 and blue=0. Red takes the whole part mod 256, and green and blue take the
            // fraction.
            int u = (int)(t * 65536);
            r = (u & 0xFF0000) >> 16; // R
            g = (u & 0x00FF00) >> 8; // G
            b = (u & 0x0000FF); // B
            return (ColorBgra.FromBgr(Int32Util.ClampToByte(b), Int32Util.ClampToByte(g), Int32Util.ClampToByte(r)));
        }

        /// <summary>
        /// Works like DoubleToColorSin but uses tangents, which are unbounded, so large channel
        /// results are cut to the byte range.
        /// </summary>
        ColorBgra DoubleToColorTan(double w)
        {
            int r, g, b;
            var a = (double)Amount4 * Math.PI / 180.0;
            var w2 = (w * Math.PI/180) + a;
            
            // Tan 
            r = (int)(128 + 127 * Math.Tan(w2));
            g = (int)(128 + 127 * Math.Tan(w2 + Math.PI / 2));
            // Tangent repeats every half turn, so blue ends up equal to red apart from rounding;
            // w=45 with angle 0 gives red 255, green 1 and blue 255.
            b = (int)(128 + 127 * Math.Tan(w2 + Math.PI));
            // ClampToByte limits each channel to 0 to 255 when the tangent pushes it outside that
            // range.
            return (ColorBgra.FromBgr(Int32Util.ClampToByte(b), Int32Util.ClampToByte(g),Int32Util.ClampToByte(r)));
        }

    }
}
