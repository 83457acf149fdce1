/*
 * A Paint.NET color effect that rewrites each pixel of the selection. It can replace exact RGBA
 * colors from a typed list, set the alpha of pixels that are not fully opaque, snap RGB channels
 * to a step after adding an offset, and recolor fully transparent pixels.
 * OnCreatePropertyCollection and OnCreateConfigUI define the settings and the dialog.
 * OnSetRenderInfo copies the chosen values into fields. OnRender then calls Render for each
 * rectangle, and Render parses the replacement text again and applies the pixel steps in a fixed
 * order. PluginSupportInfo reports metadata read from the assembly's attributes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Collections.Generic;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;
using PaintDotNet.IndirectUI;
using PaintDotNet.Rendering;
using System.Text.RegularExpressions;

namespace fileEffect
{
    /// <summary>
    /// Supplies the plugin's metadata by reading this assembly's attributes.
    /// </summary>
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return ((AssemblyCopyrightAttribute)this.GetType().Assembly.GetCustomAttribute(typeof(AssemblyCopyrightAttribute))).Copyright;
            }
        }

        public string Copyright
        {
            get
            {
                return ((AssemblyDescriptionAttribute)this.GetType().Assembly.GetCustomAttribute(typeof(AssemblyDescriptionAttribute))).Description;
            }
        }

        public string DisplayName
        {
            get
            {
                return ((AssemblyProductAttribute)this.GetType().Assembly.GetCustomAttribute(typeof(AssemblyProductAttribute))).Product;
            }
        }

        public Version Version
        {
            get
            {
                // Follows whatever version the assembly is built with.
                return this.GetType().Assembly.GetName().Version;
            }
        }

        public Uri WebsiteUri
        {
            get
            {
                return new Uri("https://www.getpaint.net/redirect/plugins.html");
            }
        }
    }

    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Replace Colors + Palette")]
    public class fileEffectPlugin : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "Replace Colors + Palette";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                return null;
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
        /// The Configurable flag makes the host show the dialog built in OnCreateConfigUI before
        /// rendering.
        /// </summary>
        public fileEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, new EffectOptions { Flags = EffectFlags.Configurable })
        {

        }

        /// <summary>
        /// These names key the properties, their dialog controls and their reads in
        /// OnSetRenderInfo, so all three places must use the same members.
        /// </summary>
        public enum PropertyNames
        {
            ReplaceColors,
            ZeroAlphaSet,
            ZeroAlpha,
            ChangeAlphaSet,
            ChangeAlpha,
            Incremental,
            Increment
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();
            // An empty default means no rules match, and Render then takes its branch without a
            // lookup table.
            props.Add(new StringProperty(PropertyNames.ReplaceColors, "", 32767));
            props.Add(new BooleanProperty(PropertyNames.ZeroAlphaSet, false));
            // The color is kept as an int built from the packed BGRA value, so it needs the full
            // Int32 range. For example, opaque black 0xFF000000 is stored as -16777216.
            props.Add(new Int32Property(PropertyNames.ZeroAlpha, 
                (int)EnvironmentParameters.PrimaryColor.Bgra, 
                Int32.MinValue, 
                Int32.MaxValue));

            props.Add(new BooleanProperty(PropertyNames.ChangeAlphaSet, false));
            props.Add(new Int32Property(PropertyNames.ChangeAlpha, 255, 0, 255));
            // A step of 0 or 1 leaves quantization off, because Render only applies it when the
            // value is greater than 1.
            props.Add(new Int32Property(PropertyNames.Incremental, 0, 0, 255));
            props.Add(new Int32Property(PropertyNames.Increment, 0, 0, 255));
            List<PropertyCollectionRule> propRules = new List<PropertyCollectionRule>();
            // With the inverse flag set, the color picker stays read-only until its checkbox is
            // ticked. The next rule does the same for the alpha slider.
            propRules.Add(new ReadOnlyBoundToBooleanRule(PropertyNames.ZeroAlpha, PropertyNames.ZeroAlphaSet, true));
            propRules.Add(new ReadOnlyBoundToBooleanRule(PropertyNames.ChangeAlpha, PropertyNames.ChangeAlphaSet, true));
            return new PropertyCollection(props, propRules);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = PropertyBasedEffect.CreateDefaultConfigUI(props);

            // The label shows the text format that the pattern in Render expects.
            configUI.SetPropertyControlValue(PropertyNames.ReplaceColors, ControlInfoPropertyNames.DisplayName, "Replace Colors R,G,B,A=R,G,B,A ...");
            configUI.SetPropertyControlType(PropertyNames.ReplaceColors, PropertyControlType.MultiLineTextBox);
            configUI.SetPropertyControlValue(PropertyNames.ReplaceColors, ControlInfoPropertyNames.MultiLine, true);

            // An empty display name with a description shows the text beside the checkbox instead
            // of as a header.
            configUI.SetPropertyControlValue(PropertyNames.ZeroAlphaSet, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.ZeroAlphaSet, ControlInfoPropertyNames.Description, "Zero Alpha?");
            configUI.SetPropertyControlValue(PropertyNames.ZeroAlpha, ControlInfoPropertyNames.DisplayName, "Zero Alpha:");
            // Shows the packed int as a color picker, which is why OnSetRenderInfo converts it
            // back with FromUInt32.
            configUI.SetPropertyControlType(PropertyNames.ZeroAlpha, PropertyControlType.Color);
            configUI.SetPropertyControlValue(PropertyNames.ZeroAlpha, ControlInfoPropertyNames.ShowHeaderLine, false);

            configUI.SetPropertyControlValue(PropertyNames.ChangeAlphaSet, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.ChangeAlphaSet, ControlInfoPropertyNames.Description, "Change Alpha?");
            configUI.SetPropertyControlValue(PropertyNames.ChangeAlpha, ControlInfoPropertyNames.DisplayName, "Change Alpha:");
            // Sets the end colors of the slider's gradient. The next two sliders get their own
            // colors the same way.
            configUI.SetPropertyControlValue(PropertyNames.ChangeAlpha, ControlInfoPropertyNames.ColorWheelSet,
                new ColorBgra[2] { ColorBgra.White, ColorBgra.Red });
            configUI.SetPropertyControlValue(PropertyNames.Incremental, ControlInfoPropertyNames.DisplayName, "Incremental Palette:");
            configUI.SetPropertyControlValue(PropertyNames.Incremental, ControlInfoPropertyNames.ColorWheelSet,
                new ColorBgra[2] { ColorBgra.White, ColorBgra.Green });

            configUI.SetPropertyControlValue(PropertyNames.Increment, ControlInfoPropertyNames.DisplayName, "Increment:");
            configUI.SetPropertyControlValue(PropertyNames.Increment, ControlInfoPropertyNames.ColorWheelSet,
                new ColorBgra[2] { ColorBgra.White, ColorBgra.Blue });

            return configUI;
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Change the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = "Replace Colors + Palette";
            // The title is set before the base call so the base class sees the change.
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        /// <summary>
        /// These fields hold the token values copied in OnSetRenderInfo. Render reads them and
        /// never writes them.
        /// </summary>
        private string ReplaceColors = "";
        private bool ZeroAlphaSet;
        private ColorBgra ZeroAlpha = ColorBgra.FromBgra(0, 0, 0, 255);
        private bool ChangeAlphaSet;
        private int ChangeAlpha = 255;
        private int Incremental;
        private int Increment;

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            ReplaceColors = newToken.GetProperty<StringProperty>(PropertyNames.ReplaceColors).Value;
            ZeroAlphaSet = newToken.GetProperty<BooleanProperty>(PropertyNames.ZeroAlphaSet).Value;
            // Casting back to uint undoes the signed storage, so the full packed BGRA value, alpha
            // included, comes back.
            ZeroAlpha = ColorBgra.FromUInt32((uint)newToken.GetProperty<Int32Property>(PropertyNames.ZeroAlpha).Value);
            ChangeAlphaSet = newToken.GetProperty<BooleanProperty>(PropertyNames.ChangeAlphaSet).Value;
            ChangeAlpha = newToken.GetProperty<Int32Property>(PropertyNames.ChangeAlpha).Value;
            Incremental = newToken.GetProperty<Int32Property>(PropertyNames.Incremental).Value;
            Increment = newToken.GetProperty<Int32Property>(PropertyNames.Increment).Value;
            // The fields are filled before the base call, so they are ready before any rendering
            // uses them.
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;
            // Renders only the slice of rois from startIndex to startIndex + length - 1, and each
            // rectangle writes only its own pixels.
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        void Render(Surface dst, Surface src, Rectangle rect)
        {
            Rectangle r = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();

            int Count = 0;
            // Up to 128 rules. Each row holds R, G, B, A: rep is the color to find and posto is
            // the color to write.
            byte[,] rep = new byte[128, 4];
            byte[,] posto = new byte[128, 4];
            // Increment is limited to 0–255 by its property, so the conversion fits in a byte.
            byte inc = System.Convert.ToByte(Increment);

            // Each rule is four digit runs split by any single character, then "=" with at most
            // one whitespace on each side, then four more. For example, "255,0,0,255=0,0,255,255"
            // turns opaque red into opaque blue. The text is parsed again on every call, once per
            // rectangle.
            MatchCollection mc = Regex.Matches(ReplaceColors.ToString(), @"(\d+).(\d+).(\d+).(\d+)\s?=\s?(\d+).(\d+).(\d+).(\d+)");
            if (mc != null && mc.Count > 0)
            {
                foreach (Match m in mc)
                {
                    // Rules after the 128th are ignored.
                    if (Count >= 128) break;
                    // Values above 255 are clamped to 255. A digit run too long for Int32 makes
                    // ToInt32 throw OverflowException before the clamp.
                    rep[Count, 0] = System.Convert.ToByte(Math.Min(System.Convert.ToInt32(m.Groups[1].ToString()), 255));
                    rep[Count, 1] = System.Convert.ToByte(Math.Min(System.Convert.ToInt32(m.Groups[2].ToString()), 255));
                    rep[Count, 2] = System.Convert.ToByte(Math.Min(System.Convert.ToInt32(m.Groups[3].ToString()), 255));
                    rep[Count, 3] = System.Convert.ToByte(Math.Min(System.Convert.ToInt32(m.Groups[4].ToString()), 255));
                    posto[Count, 0] = System.Convert.ToByte(Math.Min(System.Convert.ToInt32(m.Groups[5].ToString()), 255));
                    posto[Count, 1] = System.Convert.ToByte(Math.Min(System.Convert.ToInt32(m.Groups[6].ToString()), 255));
                    posto[Count, 2] = System.Convert.ToByte(Math.Min(System.Convert.ToInt32(m.Groups[7].ToString()), 255));
                    posto[Count, 3] = System.Convert.ToByte(Math.Min(System.Convert.ToInt32(m.Groups[8].ToString()), 255));
                    Count = Count + 1;
                }
                for (int y = rect.Top; y < rect.Bottom; y++)
                {
                    // Cancellation is checked once per row, so rows already written stay in dst.
                    if (IsCancelRequested) return;
                    for (int x = rect.Left; x < rect.Right; x++)
                    {
                        ColorBgra pixelColor = src[x, y];
                        // Fully transparent pixels also get the new alpha. With ChangeAlpha 128,
                        // an alpha-0 pixel becomes 128 and no longer takes the zero-alpha color
                        // below.
                        if (ChangeAlphaSet && pixelColor.A < 255)
                        {
                            pixelColor.A = System.Convert.ToByte(ChangeAlpha);
                        }
                        if (Incremental > 1)
                        {
                            // Adds the offset, caps at 255, divides with integer division, then
                            // multiplies back. With step 32 and offset 16, R=100 gives 116/32=3
                            // and 3*32=96. The result never exceeds 255, and alpha is left
                            // unchanged.
                            pixelColor.R = System.Convert.ToByte(Incremental * System.Convert.ToInt32(Math.Min(pixelColor.R + inc, 255) / Incremental));
                            pixelColor.G = System.Convert.ToByte(Incremental * System.Convert.ToInt32(Math.Min(pixelColor.G + inc, 255) / Incremental));
                            pixelColor.B = System.Convert.ToByte(Incremental * System.Convert.ToInt32(Math.Min(pixelColor.B + inc, 255) / Incremental));
                        }
                        // When this option is on, fully transparent pixels take the chosen color
                        // and are never checked against the rules.
                        if (ZeroAlphaSet && pixelColor.A == 0)
                        {
                            pixelColor.Bgra = ZeroAlpha.Bgra;
                        }
                        else
                        {
                            // Matching uses the color after the alpha and quantizing steps, so
                            // rule colors must be written as those adjusted values. The first
                            // matching rule wins, and replaced colors are not matched again.
                            for (int i = 0; i < Count; i++)
                            {
                                if (pixelColor.R == rep[i, 0] && pixelColor.G == rep[i, 1] && pixelColor.B == rep[i, 2] && pixelColor.A == rep[i, 3])
                                {
                                    pixelColor.R = posto[i, 0];
                                    pixelColor.G = posto[i, 1];
                                    pixelColor.B = posto[i, 2];
                                    pixelColor.A = posto[i, 3];
                                    break;
                                }
                            }
                        }
                        dst[x, y] = pixelColor;
                    }
                }
            }
            else
            {
                // Taken when the text holds no rule. It runs the same steps as above, without the
                // lookup.
                for (int y = rect.Top; y < rect.Bottom; y++)
                {
                    if (IsCancelRequested) return;
                    for (int x = rect.Left; x < rect.Right; x++)
                    {
                        ColorBgra pixelColor = src[x, y];
                        if (ChangeAlphaSet && pixelColor.A < 255)
                        {
                            pixelColor.A = System.Convert.ToByte(ChangeAlpha);
                        }
                        if (Incremental > 1)
                        {
                            pixelColor.R = System.Convert.ToByte(Incremental * System.Convert.ToInt32(Math.Min(pixelColor.R + inc, 255) / Incremental));
                            pixelColor.G = System.Convert.ToByte(Incremental * System.Convert.ToInt32(Math.Min(pixelColor.G + inc, 255) / Incremental));
                            pixelColor.B = System.Convert.ToByte(Incremental * System.Convert.ToInt32(Math.Min(pixelColor.B + inc, 255) / Incremental));
                        }
                        if (ZeroAlphaSet && pixelColor.A == 0)
                        {
                            pixelColor.Bgra = ZeroAlpha.Bgra;
                        }
                        dst[x, y] = pixelColor;
                    }
                }
            }
        }

    }
}
