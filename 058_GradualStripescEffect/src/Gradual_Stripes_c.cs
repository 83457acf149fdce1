/*
 * Fills each region of interest with vertical stripes of solid color that step from one chosen
 * color toward another, repeating the sequence across the region. OnCreatePropertyCollection
 * defines six settings seeded from the current primary and secondary colors, and OnCreateConfigUI
 * gives them labels and color wheels. OnSetRenderInfo copies the chosen values into fields, and
 * OnRender passes each rectangle to Render, which reads only those fields, so OnSetRenderInfo must
 * run before OnRender. PluginSupportInfo reports assembly metadata for the plugin listing.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;

namespace Gradual_Stripes_cEffect
{
    /// <summary>
    /// Each string property reads one assembly-level attribute and takes the first match at index
    /// 0, so that attribute must be declared on the assembly or the lookup throws.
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
    /// Links the metadata class above to this effect so the host can show its author, version and
    /// display name.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Gradual Stripes")]

    public class Gradual_Stripes_cEffectPlugin : PropertyBasedEffect

    {
        public static string StaticName
        {
            get
            {
                return "Gradual Stripes";
            }
        }

        public static System.Drawing.Image StaticIcon
        {
            get
            {
                // Loads an image embedded in the assembly, looked up relative to this type's
                // namespace, so the resource must be embedded under this exact file name.
                return new Bitmap(typeof(Gradual_Stripes_cEffectPlugin), "gradual stripes.png");
            }
        }

        public static string SubmenuName
        {
            get
            {
                return SubmenuNames.Render;
            }
        }


        public Gradual_Stripes_cEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }

        /// <summary>
        /// These names are the property keys shared by OnCreatePropertyCollection, OnCreateConfigUI
        /// and OnSetRenderInfo, so all three must use the same entries.
        /// </summary>
        public enum PropertyNames
        {
            Amount1,
            Amount2,
            Amount3,
            Amount4,
            Amount5,
            Amount6
        }

        #region UICode
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();
            ColorBgra PrimaryColor = this.EnvironmentParameters.PrimaryColor;
            // Alpha is forced to full before the environment colors become the color defaults.
            PrimaryColor.A = byte.MaxValue;
            ColorBgra SecondaryColor = this.EnvironmentParameters.SecondaryColor;
            SecondaryColor.A = byte.MaxValue;

            // The minimum of 2 keeps Render's divisor, Amount1 - 1, at least 1.
            props.Add(new Int32Property(PropertyNames.Amount1, 5, 2, 64));
            props.Add(new Int32Property(PropertyNames.Amount2, 1, 1, 10));
            // Colors are kept as packed RGB integers in 0x000000..0xffffff so the color wheel can
            // edit them; the default comes from the current primary color.
            props.Add(new Int32Property(PropertyNames.Amount3, ColorBgra.ToOpaqueInt32(PrimaryColor), 0x000000, 0xffffff));
            props.Add(new Int32Property(PropertyNames.Amount4, ColorBgra.ToOpaqueInt32(SecondaryColor), 0x000000, 0xffffff));
            props.Add(new BooleanProperty(PropertyNames.Amount5, false));
			props.Add(new BooleanProperty(PropertyNames.Amount6, false));
            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = PropertyBasedEffect.CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Quantity of Gradual Stripes");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "No. of repeatation");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Primary Color");
            configUI.SetPropertyControlType(PropertyNames.Amount3, PropertyControlType.ColorWheel);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Secondary color");
            configUI.SetPropertyControlType(PropertyNames.Amount4, PropertyControlType.ColorWheel);
            // The checkbox text comes from Description, and the display name is left empty.
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "");
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.Description, "Invert");
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "");
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.Description, "Center");

            return configUI;
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Change the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = "Gradual Stripes";
            // Add help button to effect UI
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;
            props[ControlInfoPropertyNames.WindowHelpContent].Value = "Gradual Stripes v1.0" + "\n" + "Copyright ©2018 by Jordan Vale" + "\n" + "All rights reserved.";

            base.OnCustomizeConfigUIWindowProperties(props);
        }
        #endregion

        /// <summary>
        /// Placeholder values; OnSetRenderInfo replaces all six before any rendering.
        /// </summary>
        int Amount1 = 5;
        int Amount2 = 1;
        ColorBgra Amount3 = ColorBgra.FromBgr(0, 0, 0);
        ColorBgra Amount4 = ColorBgra.FromBgr(255, 255, 255);
		bool Amount5 = false;
		bool Amount6 = false;

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            this.Amount1 = newToken.GetProperty<Int32Property>(PropertyNames.Amount1).Value;
            this.Amount2 = newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value;
            // FromOpaqueInt32 yields alpha 255, and Render writes color1's alpha to every pixel
            // because dA is 0.
            this.Amount3 = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.Amount3).Value);
            this.Amount4 = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.Amount4).Value);
            this.Amount5 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount5).Value;
            this.Amount6 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount6).Value;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }


        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // An empty batch does nothing.
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }



        void Render(Surface dst, Surface src, Rectangle rect)
        {

            ColorBgra color1 = Amount3;
            ColorBgra color2 = Amount4;

            // Invert swaps the colors, so the gradient runs from the secondary color to the
            // primary one.
            if (Amount5 == true)
            {
                ColorBgra tmp = color1;
                color1 = color2;
                color2 = tmp;
            }

            // There are Amount1 stripes and n color steps between them. With Amount1 = 5, red
            // going from 0 to 255 gives dR = 255 / 4 = 63, because integer division truncates, so
            // the last stripe's red is 252 rather than 255.
            int n = Amount1 - 1;

            int dR = (((int)color2.R) - color1.R) / n;
            int dG = (((int)color2.G) - color1.G) / n;
            int dB = (((int)color2.B) - color1.B) / n;
            int dA = 0;

            // Stripe width is measured against the rectangle passed in, not the whole image. For a
            // 100-pixel-wide rect, Amount1 = 5 and Amount2 = 2, width is 100 / 5 / 2 = 10 pixels.
            float width = (float)rect.Width / (float)Amount1;

            width /= Amount2;

            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                // Cancellation is checked once per row, so a cancelled render stops with the
                // remaining rows unwritten.
                if (IsCancelRequested) return;

                ColorBgra src_pixel;

                int colorCode = 0;
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    src_pixel = src[x, y];
                    int offsetX = 0;
                    if (Amount6 == true)
                    {
                        offsetX = x - rect.Left + rect.Width / 2;
                        // x is counted from the selection's left edge. Adding half of rect.Width
                        // moves the stripe boundaries sideways by that many pixels before the
                        // stripe index is taken.
                        colorCode = (int)(offsetX / width);
                    }
                    else
                        colorCode = (int)((x - rect.Left) / width);
                    // Wrapping the stripe index restarts the color sequence for each repetition.
                    // With width 10 and Amount1 = 5, pixel 55 gives index 5, which wraps to 0.
                    colorCode %= Amount1;

                    // colorCode never exceeds n, so color1 plus the accumulated steps stays
                    // between the two colors' channel values and the byte cast cannot wrap.
                    src_pixel.R = (byte)(color1.R + dR * colorCode);
                    src_pixel.G = (byte)(color1.G + dG * colorCode);
                    src_pixel.B = (byte)(color1.B + dB * colorCode);
                    src_pixel.A = (byte)(color1.A + dA * colorCode);

                    dst[x, y] = src_pixel;
                }
            }
        }
    }
}
