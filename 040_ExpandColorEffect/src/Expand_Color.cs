/*
 * Builds a configurable Paint.NET color effect that finds pixels whose red, green and blue values
 * all lie within a tolerance band around the primary or secondary palette color and snaps the
 * selected channels to that color, or to its inverse. OnCreatePropertyCollection defines the
 * settings and OnCreateConfigUI labels them. OnSetRenderInfo copies the chosen values into private
 * fields. OnRender then hands each region of interest to Render, which reads those fields for
 * every pixel. Text shown to the user is picked by matching the UI culture's English name against
 * French and Russian, with English for everything else.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Reflection;

namespace ExpandColorEffect {
    public class PluginSupportInfo : IPluginSupportInfo {
        public string Author { get { return "PixelSmith"; } }
        public string Copyright { get { return ((AssemblyCopyrightAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright; } }
        public string DisplayName { get { return ((AssemblyProductAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product; } }
        public Version Version { get { return this.GetType().Assembly.GetName().Version; } }
        public Uri WebsiteUri { get { return new Uri("http://forums.getpaint.net/index.php?showtopic=111716"); } }
    }

    /// <summary>
    /// Links the support info above to the effect class so the host can show it alongside the
    /// effect.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo))]
    public class ExpandColorEffectPlugin : PropertyBasedEffect {
        /// <summary>
        /// Menu title in the culture chosen through CICC; it is read by the constructor, so the
        /// text is fixed when the effect is created.
        /// </summary>
        public static string StaticName {
            get {
                if (CICC == "French")
                    return "Etendre les couleurs";
                else if (CICC == "Russian")
                    return "Усилить цвет";
                else
                    return "Expand Color";
            }
        }

        /// <summary>
        /// Loads the icon from an embedded resource looked up relative to this class's namespace,
        /// creating a new bitmap on every read.
        /// </summary>
        public static Image StaticIcon {
            get { return new Bitmap(typeof(ExpandColorEffectPlugin), "Expand Color.png"); }
        }

        public static string SubmenuName {
            get { return "Color"; }
        }

        public ExpandColorEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable) {
        }

        /// <summary>
        /// Keys shared by the property collection, the config UI and the render token; a renamed
        /// member must be renamed in all three places.
        /// </summary>
        public enum PropertyNames {
            min,
            max,
            pcol,
            scol,
            inv,
            red,
            green,
            blue
        }

        /// <summary>
        /// Both tolerances run from 0 to 255, the full range of a channel difference, and default
        /// to a 0–40 band. Primary matching, and all three channels, start enabled.
        /// </summary>
        protected override PropertyCollection OnCreatePropertyCollection() {
            List<Property> props = new List<Property>();
            props.Add(new Int32Property(PropertyNames.min, 0, 0, 255));
            props.Add(new Int32Property(PropertyNames.max, 40, 0, 255));
            props.Add(new BooleanProperty(PropertyNames.pcol, true));
            props.Add(new BooleanProperty(PropertyNames.scol, false));
            props.Add(new BooleanProperty(PropertyNames.inv, false));
            props.Add(new BooleanProperty(PropertyNames.red, true));
            props.Add(new BooleanProperty(PropertyNames.green, true));
            props.Add(new BooleanProperty(PropertyNames.blue, true));
            List<PropertyCollectionRule> propertyRules = new List<PropertyCollectionRule>();
            // Keeps the two tolerances mutually bound so the lower bound cannot pass the upper one
            // in the dialog.
            propertyRules.Add(new SoftMutuallyBoundMinMaxRule<int, Int32Property>(PropertyNames.min, PropertyNames.max));
            return new PropertyCollection(props, propertyRules);
        }

        /// <summary>
        /// Blank display names on the checkboxes leave their Description text as the only label, so
        /// each checkbox reads as a single localized sentence.
        /// </summary>
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props) {
            ControlInfo configUI = CreateDefaultConfigUI(props);
            configUI.SetPropertyControlValue(PropertyNames.pcol, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.scol, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.inv, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.red, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.green, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.blue, ControlInfoPropertyNames.DisplayName, string.Empty);
            // An exact string comparison on the culture name; any other value falls through to the
            // English labels.
            if (CICC == "French") {
                configUI.SetPropertyControlValue(PropertyNames.min, ControlInfoPropertyNames.DisplayName, "Tolérance mini");
                configUI.SetPropertyControlValue(PropertyNames.max, ControlInfoPropertyNames.DisplayName, "Tolérance maxi");
                configUI.SetPropertyControlValue(PropertyNames.pcol, ControlInfoPropertyNames.Description, "Comparer avec couluer primaire");
                configUI.SetPropertyControlValue(PropertyNames.scol, ControlInfoPropertyNames.Description, "Comparer avec couluer secondaire");
                configUI.SetPropertyControlValue(PropertyNames.inv, ControlInfoPropertyNames.Description, "Inverser le changement des couleurs");
                configUI.SetPropertyControlValue(PropertyNames.red, ControlInfoPropertyNames.Description, "Agir sur le canal rouge");
                configUI.SetPropertyControlValue(PropertyNames.green, ControlInfoPropertyNames.Description, "Agir sur le canal vert");
                configUI.SetPropertyControlValue(PropertyNames.blue, ControlInfoPropertyNames.Description, "Agir sur le canal bleu");
            } else if (CICC == "Russian") {
                configUI.SetPropertyControlValue(PropertyNames.min, ControlInfoPropertyNames.DisplayName, "Минимальный допуск");
                configUI.SetPropertyControlValue(PropertyNames.max, ControlInfoPropertyNames.DisplayName, "Максимальный допуск");
                configUI.SetPropertyControlValue(PropertyNames.pcol, ControlInfoPropertyNames.Description, "Использовать основной цвет");
                configUI.SetPropertyControlValue(PropertyNames.scol, ControlInfoPropertyNames.Description, "Использовать допольнительный цвет");
                configUI.SetPropertyControlValue(PropertyNames.inv, ControlInfoPropertyNames.Description, "Инвертировать измененные цвета");
                configUI.SetPropertyControlValue(PropertyNames.red, ControlInfoPropertyNames.Description, "Применить к красному каналу");
                configUI.SetPropertyControlValue(PropertyNames.green, ControlInfoPropertyNames.Description, "Применить к зеленому каналу");
                configUI.SetPropertyControlValue(PropertyNames.blue, ControlInfoPropertyNames.Description, "Применить к синему каналу");
            } else {
                configUI.SetPropertyControlValue(PropertyNames.min, ControlInfoPropertyNames.DisplayName, "Tolerance mini");
                configUI.SetPropertyControlValue(PropertyNames.max, ControlInfoPropertyNames.DisplayName, "Tolerance maxi");
                configUI.SetPropertyControlValue(PropertyNames.pcol, ControlInfoPropertyNames.Description, "Check with Primary color");
                configUI.SetPropertyControlValue(PropertyNames.scol, ControlInfoPropertyNames.Description, "Check with Secondary color");
                configUI.SetPropertyControlValue(PropertyNames.inv, ControlInfoPropertyNames.Description, "Invert changed colors");
                configUI.SetPropertyControlValue(PropertyNames.red, ControlInfoPropertyNames.Description, "Apply on Red channel");
                configUI.SetPropertyControlValue(PropertyNames.green, ControlInfoPropertyNames.Description, "Apply on Green channel");
                configUI.SetPropertyControlValue(PropertyNames.blue, ControlInfoPropertyNames.Description, "Apply on Blue channel");
            }
            return configUI;
        }

        /// <summary>
        /// Runs before rendering; the private fields it fills are the only settings Render sees, so
        /// a new property must be copied here as well.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs) {
            min = newToken.GetProperty<Int32Property>(PropertyNames.min).Value;
            max = newToken.GetProperty<Int32Property>(PropertyNames.max).Value;
            pcol = newToken.GetProperty<BooleanProperty>(PropertyNames.pcol).Value;
            scol = newToken.GetProperty<BooleanProperty>(PropertyNames.scol).Value;
            inv = newToken.GetProperty<BooleanProperty>(PropertyNames.inv).Value;
            red = newToken.GetProperty<BooleanProperty>(PropertyNames.red).Value;
            green = newToken.GetProperty<BooleanProperty>(PropertyNames.green).Value;
            blue = newToken.GetProperty<BooleanProperty>(PropertyNames.blue).Value;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        /// <summary>
        /// Sets the plain-text help shown in the dialog's help window, localized through the same
        /// CICC branches as the labels.
        /// </summary>
        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props) {
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;
            if (CICC == "French") {
                props[ControlInfoPropertyNames.WindowHelpContent].Value = "Etendre les couleurs v1.2\nCopyright ©2017 PixelSmith\nTous droits réservés.";
            } else if (CICC == "Russian") {
                props[ControlInfoPropertyNames.WindowHelpContent].Value = "Усилить цвет v1.2\nCopyright ©PixelSmith, 2017\nВсе права защищены.";
            } else {
                props[ControlInfoPropertyNames.WindowHelpContent].Value = "Expand Color v1.2\nCopyright ©2017 PixelSmith\nAll rights reserved.";
            }
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        /// <summary>
        /// Processes only the slice of rois from startIndex for length entries, so the host can
        /// split the selection into separate calls.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length) {
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i) {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        #region property declarations

        /// <summary>
        /// Render-time copies of the token values, written by OnSetRenderInfo and only read
        /// afterward.
        /// </summary>
        int min;
        int max;
        bool pcol;
        bool scol;
        bool inv;
        bool red;
        bool green;
        bool blue;

        #endregion
        /// <summary>
        /// Read once, when the class is first used, so a later change of UI language is not picked
        /// up until the effect is loaded again.
        /// </summary>
        public static string CICC = CultureInfo.CurrentUICulture.EnglishName;
        #region main function
        /// <summary>
        /// Writes every pixel of rect into dst, either copied unchanged or with its selected
        /// channels replaced; alpha always comes from the source.
        /// </summary>
        void Render(Surface dst, Surface src, Rectangle rect) {
            ColorBgra primary = EnvironmentParameters.PrimaryColor;
            ColorBgra secondary = EnvironmentParameters.SecondaryColor;
            // The match test uses the real palette colors, while these copies hold the values that
            // are written into matched pixels.
            ColorBgra i_primary = primary;
            ColorBgra i_secondary = secondary;
            // Inverts only the color channels, for example a red of 200 becomes 55, so with inv
            // set, matched pixels take the complement of the palette color rather than the color
            // itself.
            if (inv) {
                i_primary.R = (byte)(255 - i_primary.R);
                i_primary.G = (byte)(255 - i_primary.G);
                i_primary.B = (byte)(255 - i_primary.B);
                i_secondary.R = (byte)(255 - i_secondary.R);
                i_secondary.G = (byte)(255 - i_secondary.G);
                i_secondary.B = (byte)(255 - i_secondary.B);
            }
            for (int y = rect.Top; y < rect.Bottom; ++y) {
                for (int x = rect.Left; x < rect.Right; ++x) {
                    ColorBgra src_col = src[x, y];
                    bool isPrimary = false;
                    // A match needs every channel difference inside [min, max]. With primary
                    // (100,100,100), min 0 and max 40, the pixel (120,90,135) gives differences
                    // 20, 10 and 35 and matches. With min set to 15, the 10 fails the test. A min
                    // above zero therefore also excludes pixels identical to the primary color.
                    if (pcol && Math.Abs(src_col.R - primary.R) >= min && Math.Abs(src_col.G - primary.G) >= min && Math.Abs(src_col.B - primary.B) >= min && Math.Abs(src_col.R - primary.R) <= max && Math.Abs(src_col.G - primary.G) <= max && Math.Abs(src_col.B - primary.B) <= max) {
                        // Channels whose box is cleared keep their source value, so a match with
                        // all three cleared leaves the pixel unchanged.
                        if (red)
                            src_col.R = i_primary.R;
                        if (green)
                            src_col.G = i_primary.G;
                        if (blue)
                            src_col.B = i_primary.B;
                        isPrimary = true;
                    }
                    // The secondary color is tried only when the primary test failed, so when both
                    // tests could match, primary wins. The comparison runs on the untouched source
                    // values.
                    if (scol && !isPrimary && Math.Abs(src_col.R - secondary.R) >= min && Math.Abs(src_col.G - secondary.G) >= min && Math.Abs(src_col.B - secondary.B) >= min && Math.Abs(src_col.R - secondary.R) <= max && Math.Abs(src_col.G - secondary.G) <= max && Math.Abs(src_col.B - secondary.B) <= max) {
                        if (red)
                            src_col.R = i_secondary.R;
                        if (green)
                            src_col.G = i_secondary.G;
                        if (blue)
                            src_col.B = i_secondary.B;
                    }
                    // Written even when nothing matched, so unmatched pixels are copied through
                    // and dst is fully defined for the region.
                    dst[x, y] = src_col;
                }
            }
        }
        #endregion
    }
}
