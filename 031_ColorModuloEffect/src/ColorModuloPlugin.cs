/*
 * Paint.NET effect that fills the selection with a repeating colour pattern computed only from
 * each pixel's coordinates. OnCreatePropertyCollection and OnCreateConfigUI define the twelve
 * settings and their localized dialog. OnSetRenderInfo copies the token values into private
 * fields, and Render relies on those fields, so it must run before OnRender. OnRender passes each
 * rectangle to Render. Render maps the stepped horizontal distance to red, the vertical distance
 * to green and their sum to blue, wraps each modulo its channel range, and takes alpha from a
 * slider or from brightness.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using PaintDotNet.PropertySystem;
using System.Globalization;
namespace ColorModuloEffect
{
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return "MelraRio";
            }
        }

        public string Copyright
        {
            get
            {
                // Takes the first AssemblyCopyrightAttribute on the assembly that contains this
                // type.
                return ((AssemblyCopyrightAttribute)(this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0])).Copyright;
            }
        }

        public string DisplayName
        {
            get
            {
                return ((AssemblyProductAttribute)(this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0])).Product;
            }
        }

        public Version Version
        {
            get
            {
                // Reports the assembly version, so the about box and the help text built in
                // OnCustomizeConfigUIWindowProperties show the same number.
                return this.GetType().Assembly.GetName().Version;
            }
        }

        public Uri WebsiteUri
        {
            get
            {
                return new Uri("http://forums.getpaint.net/index.php?showtopic=111782");
            }
        }
    }

    /// <summary>
    /// Links the support-info class above to this effect so the host can show its author, version
    /// and link.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Color Modulo")]
    public class ColorModuloEffectPlugin : PropertyBasedEffect
    {
        /// <summary>
        /// Holds the English name of the UI culture, read once when the class loads; the localized
        /// name, labels and help text all compare it exactly against "French" and "Russian", and
        /// any other value falls through to English.
        /// </summary>
        public static string CICC = CultureInfo.CurrentUICulture.EnglishName;
        public static string StaticName
        {
            get
            {
                if (CICC == "French") return "Modulo des couleurs";
                if (CICC == "Russian") return "??Color Modulo";
                return "Color Modulo"; //fallback
            }
        }

        /// <summary>
        /// Loads the embedded resource "ColorModulo.png", resolved relative to this type's
        /// namespace, and builds a new Bitmap on each access.
        /// </summary>
        public static Image StaticIcon
        {
            get
            {
                return new Bitmap(typeof(ColorModuloEffectPlugin), "ColorModulo.png");
            }
        }

        public static string SubmenuName
        {
            get
            {
                return "Texture";
            }
        }

        public ColorModuloEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }

        // Variables
        #region Variables
        public enum PropertyNames
        {
            /// <summary>
            /// The order of these names does not matter to rendering, because values are fetched by
            /// name in OnSetRenderInfo.
            /// </summary>
            MinRed,
            MaxRed,
            MinGrn,
            MaxGrn,
            MinBlu,
            MaxBlu,
            CLink,
            Wspectre,
            Centered,
            Alpha,
            AlphaLvl,
            Steps
        }


        /// <summary>
        /// Channel bounds as entered (0..255). Render sorts each pair itself, so a Min above its
        /// Max still gives a valid range.
        /// </summary>
        private int MinRed,
                    MaxRed,
                    MinGrn,
                    MaxGrn,
                    MinBlu,
                    MaxBlu;
        // Contrainte copie MinRed et MaxRed dans MinGrn, MaxGrn, MinBlu et MaxBlu
        private bool CLink,
                     Wspectre,
                     Centered;
        /// <summary>
        /// Ordinal of the chosen AlphaOptions value (0..4), obtained through the enum-to-int cast
        /// in OnSetRenderInfo.
        /// </summary>
        private byte Alpha;
        /// <summary>
        /// Alpha used when Alpha is 0 (AlphaOptionsNone), range 0..255.
        /// </summary>
        int AlphaLvl;
        /// <summary>
        /// Pattern quantum in pixels, at least 1, so Render never divides by zero when it divides
        /// by it.
        /// </summary>
        int Steps;


        /// <summary>
        /// Render tests the numeric ordinal of this enum (0 none, 1 and 2 dark, 3 and 4 light), so
        /// inserting or reordering members changes the transparency behaviour.
        /// </summary>
        public enum AlphaOptions
        {
            AlphaOptionsNone,
            AlphaOptionsDark1,
            AlphaOptionsDark2,
            AlphaOptionsLight1,
            AlphaOptionsLight2
        }

        #endregion

        // Here we provide a list of our properties to the host and we provide default values in the event that the host doesn't remember what they were.
        #region CreatePropertyCollection
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            // Each channel defaults to the range 0..100, linking is off, wide spectrum is on,
            // centering is off, alpha comes from the slider at 255, and the step is 1.
            List<Property> props = new List<Property>();
            // Arguments are PropertyName DefaultValue MinimumValue MaximumValue
            props.Add(new Int32Property(PropertyNames.MinRed, 0, 0, 255));
            props.Add(new Int32Property(PropertyNames.MaxRed, 100, 0, 255));
            props.Add(new Int32Property(PropertyNames.MinGrn, 0, 0, 255));
            props.Add(new Int32Property(PropertyNames.MaxGrn, 100, 0, 255));
            props.Add(new Int32Property(PropertyNames.MinBlu, 0, 0, 255));
            props.Add(new Int32Property(PropertyNames.MaxBlu, 100, 0, 255));
            props.Add(new BooleanProperty(PropertyNames.CLink, false));
            props.Add(new BooleanProperty(PropertyNames.Wspectre, true));
            props.Add(new BooleanProperty(PropertyNames.Centered, false));
            props.Add(StaticListChoiceProperty.CreateForEnum<AlphaOptions>(PropertyNames.Alpha, AlphaOptions.AlphaOptionsNone, false));
            props.Add(new Int32Property(PropertyNames.AlphaLvl, 255, 0, 255));
            props.Add(new Int32Property(PropertyNames.Steps, 1, 1, 255));

            // Adding rules
            List<PropertyCollectionRule> propRules = new List<PropertyCollectionRule>();
            // Keeps each Min/Max slider pair consistent with each other while the user drags
            // either one.
            propRules.Add(new SoftMutuallyBoundMinMaxRule<int, Int32Property>(PropertyNames.MinRed, PropertyNames.MaxRed));
            propRules.Add(new SoftMutuallyBoundMinMaxRule<int, Int32Property>(PropertyNames.MinGrn, PropertyNames.MaxGrn));
            propRules.Add(new SoftMutuallyBoundMinMaxRule<int, Int32Property>(PropertyNames.MinBlu, PropertyNames.MaxBlu));
            // Ties the read-only state of the green and blue sliders to the CLink checkbox,
            // because OnSetRenderInfo overwrites those values with red's when linking is on.
            propRules.Add(new ReadOnlyBoundToBooleanRule(PropertyNames.MinGrn, PropertyNames.CLink, false));
            propRules.Add(new ReadOnlyBoundToBooleanRule(PropertyNames.MinBlu, PropertyNames.CLink, false));
            propRules.Add(new ReadOnlyBoundToBooleanRule(PropertyNames.MaxGrn, PropertyNames.CLink, false));
            propRules.Add(new ReadOnlyBoundToBooleanRule(PropertyNames.MaxBlu, PropertyNames.CLink, false));

            return new PropertyCollection(props, propRules);

        }
        #endregion

        // Here we decide on a default order for the UI and we specify what controls we want for some of the properties.
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            // Starts from the default controls in the order the properties were added, then
            // adjusts labels and colours.
            ControlInfo configUI = CreateDefaultConfigUI(props);

            // clear the display names of some controls
            configUI.SetPropertyControlValue(PropertyNames.CLink, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Wspectre, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Centered, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.MaxRed, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.MaxGrn, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.MaxBlu, ControlInfoPropertyNames.DisplayName, string.Empty);

            // set the slider colors for RGB channels
            configUI.SetPropertyControlValue(PropertyNames.MinRed, ControlInfoPropertyNames.ControlColors, new ColorBgra[] { ColorBgra.FromBgr(100, 100, 255), ColorBgra.FromBgr(100, 100, 255) });
            configUI.SetPropertyControlValue(PropertyNames.MaxRed, ControlInfoPropertyNames.ControlColors, new ColorBgra[] { ColorBgra.FromBgr(100, 100, 255), ColorBgra.FromBgr(100, 100, 255) });
            configUI.SetPropertyControlValue(PropertyNames.MinGrn, ControlInfoPropertyNames.ControlColors, new ColorBgra[] { ColorBgra.FromBgr(100, 255, 100), ColorBgra.FromBgr(100, 255, 100) });
            configUI.SetPropertyControlValue(PropertyNames.MaxGrn, ControlInfoPropertyNames.ControlColors, new ColorBgra[] { ColorBgra.FromBgr(100, 255, 100), ColorBgra.FromBgr(100, 255, 100) });
            configUI.SetPropertyControlValue(PropertyNames.MinBlu, ControlInfoPropertyNames.ControlColors, new ColorBgra[] { ColorBgra.FromBgr(255, 100, 100), ColorBgra.FromBgr(255, 100, 100) });
            configUI.SetPropertyControlValue(PropertyNames.MaxBlu, ControlInfoPropertyNames.ControlColors, new ColorBgra[] { ColorBgra.FromBgr(255, 100, 100), ColorBgra.FromBgr(255, 100, 100) });

            if (CICC == "French")
            {
                configUI.SetPropertyControlValue(PropertyNames.MinRed, ControlInfoPropertyNames.DisplayName, "Rouge mini / maxi");
                configUI.SetPropertyControlValue(PropertyNames.MinGrn, ControlInfoPropertyNames.DisplayName, "Vert mini / maxi");
                configUI.SetPropertyControlValue(PropertyNames.MinBlu, ControlInfoPropertyNames.DisplayName, "Bleu mini / maxi");
                configUI.SetPropertyControlValue(PropertyNames.CLink, ControlInfoPropertyNames.Description, "Lier les couleurs");
                configUI.SetPropertyControlValue(PropertyNames.Wspectre, ControlInfoPropertyNames.Description, "Spectre large");
                configUI.SetPropertyControlValue(PropertyNames.Centered, ControlInfoPropertyNames.Description, "Centré");
                configUI.SetPropertyControlValue(PropertyNames.Alpha, ControlInfoPropertyNames.DisplayName, "Mode transparence");
                // Option labels can be set only after the property's control exists, hence the
                // lookup after CreateDefaultConfigUI.
                PropertyControlInfo alphaControl = configUI.FindControlForPropertyName(PropertyNames.Alpha);
                alphaControl.SetValueDisplayName(AlphaOptions.AlphaOptionsNone, "Selon niveau");
                alphaControl.SetValueDisplayName(AlphaOptions.AlphaOptionsDark1, "Sombre 1");
                alphaControl.SetValueDisplayName(AlphaOptions.AlphaOptionsDark2, "Sombre 2");
                alphaControl.SetValueDisplayName(AlphaOptions.AlphaOptionsLight1, "Clair 1");
                alphaControl.SetValueDisplayName(AlphaOptions.AlphaOptionsLight2, "Clair 2");
                configUI.SetPropertyControlValue(PropertyNames.AlphaLvl, ControlInfoPropertyNames.DisplayName, "Niveau transparence");
                configUI.SetPropertyControlValue(PropertyNames.Steps, ControlInfoPropertyNames.DisplayName, "Pas");

            }
            else if (CICC == "Russian")
            {
                configUI.SetPropertyControlValue(PropertyNames.MinRed, ControlInfoPropertyNames.DisplayName, "Red mini / maxi");
                configUI.SetPropertyControlValue(PropertyNames.MinGrn, ControlInfoPropertyNames.DisplayName, "Green mini / maxi");
                configUI.SetPropertyControlValue(PropertyNames.MinBlu, ControlInfoPropertyNames.DisplayName, "Blue mini / maxi");
                configUI.SetPropertyControlValue(PropertyNames.CLink, ControlInfoPropertyNames.Description, "Link the channels");
                configUI.SetPropertyControlValue(PropertyNames.Wspectre, ControlInfoPropertyNames.Description, "Width spectre");
                configUI.SetPropertyControlValue(PropertyNames.Centered, ControlInfoPropertyNames.Description, "Centered");
                configUI.SetPropertyControlValue(PropertyNames.AlphaLvl, ControlInfoPropertyNames.DisplayName, "Transparency level");
                configUI.SetPropertyControlValue(PropertyNames.Steps, ControlInfoPropertyNames.DisplayName, "Steps");
                configUI.SetPropertyControlValue(PropertyNames.Alpha, ControlInfoPropertyNames.DisplayName, "Режим прозрачности");
                PropertyControlInfo alphaControl = configUI.FindControlForPropertyName(PropertyNames.Alpha);
                alphaControl.SetValueDisplayName(AlphaOptions.AlphaOptionsNone, "Нет");
                alphaControl.SetValueDisplayName(AlphaOptions.AlphaOptionsDark1, "Темный 1");
                alphaControl.SetValueDisplayName(AlphaOptions.AlphaOptionsDark2, "Темный 2");
                alphaControl.SetValueDisplayName(AlphaOptions.AlphaOptionsLight1, "Светлый 1");
                alphaControl.SetValueDisplayName(AlphaOptions.AlphaOptionsLight2, "Светлый 2");
            }
            else
            {
                configUI.SetPropertyControlValue(PropertyNames.MinRed, ControlInfoPropertyNames.DisplayName, "Red mini / maxi");
                configUI.SetPropertyControlValue(PropertyNames.MinGrn, ControlInfoPropertyNames.DisplayName, "Green mini / maxi");
                configUI.SetPropertyControlValue(PropertyNames.MinBlu, ControlInfoPropertyNames.DisplayName, "Blue mini / maxi");
                configUI.SetPropertyControlValue(PropertyNames.CLink, ControlInfoPropertyNames.Description, "Link the channels");
                configUI.SetPropertyControlValue(PropertyNames.Wspectre, ControlInfoPropertyNames.Description, "Width spectre");
                configUI.SetPropertyControlValue(PropertyNames.Centered, ControlInfoPropertyNames.Description, "Centered");
                configUI.SetPropertyControlValue(PropertyNames.AlphaLvl, ControlInfoPropertyNames.DisplayName, "Transparency level");
                configUI.SetPropertyControlValue(PropertyNames.Steps, ControlInfoPropertyNames.DisplayName, "Steps");
                configUI.SetPropertyControlValue(PropertyNames.Alpha, ControlInfoPropertyNames.DisplayName, "Transparency mode");
                var alphaControl = configUI.FindControlForPropertyName(PropertyNames.Alpha);
                alphaControl.SetValueDisplayName(AlphaOptions.AlphaOptionsNone, "Using level slider");
                alphaControl.SetValueDisplayName(AlphaOptions.AlphaOptionsDark1, "Darken 1");
                alphaControl.SetValueDisplayName(AlphaOptions.AlphaOptionsDark2, "Darken 2");
                alphaControl.SetValueDisplayName(AlphaOptions.AlphaOptionsLight1, "Lighten 1");
                alphaControl.SetValueDisplayName(AlphaOptions.AlphaOptionsLight2, "Lighten 2");
            }

            return configUI;
        }

        /// <summary>
        /// Snapshots every setting into fields before rendering, so Render reads plain fields
        /// instead of querying the token per pixel.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            MinRed = newToken.GetProperty<Int32Property>(PropertyNames.MinRed).Value;
            MaxRed = newToken.GetProperty<Int32Property>(PropertyNames.MaxRed).Value;
            MinGrn = newToken.GetProperty<Int32Property>(PropertyNames.MinGrn).Value;
            MaxGrn = newToken.GetProperty<Int32Property>(PropertyNames.MaxGrn).Value;
            MinBlu = newToken.GetProperty<Int32Property>(PropertyNames.MinBlu).Value;
            MaxBlu = newToken.GetProperty<Int32Property>(PropertyNames.MaxBlu).Value;
            CLink = newToken.GetProperty<BooleanProperty>(PropertyNames.CLink).Value;
            //polish the Colorspace
            if (CLink)
            {
                MinGrn = MinRed;
                MinBlu = MinRed;
                MaxGrn = MaxRed;
                MaxBlu = MaxRed;
            } //forcing green and blue to be the same as red
            Wspectre = newToken.GetProperty<BooleanProperty>(PropertyNames.Wspectre).Value;
            Centered = newToken.GetProperty<BooleanProperty>(PropertyNames.Centered).Value;
            // The list property yields the enum value; casting through int gives its ordinal 0..4,
            // which fits in a byte.
            Alpha = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Alpha).Value;
            AlphaLvl = newToken.GetProperty<Int32Property>(PropertyNames.AlphaLvl).Value;
            Steps = newToken.GetProperty<Int32Property>(PropertyNames.Steps).Value;

            // Lets the base class store the token and render arguments after the fields are set.
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);

        }

        #region CustomizeConfigWindowProperties
        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {

            // Plain text keeps the "\n" breaks in the help strings as literal line breaks.
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;
            var PluginVer = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            var exeAssembly = typeof(PluginSupportInfo).Assembly;
            _ = exeAssembly.GetName().Name;
            // Reads the assembly description; its text is appended to the version line for the
            // French and English help.
            var desc = (System.Reflection.AssemblyDescriptionAttribute)Attribute.GetCustomAttribute(exeAssembly, typeof(System.Reflection.AssemblyDescriptionAttribute)); ;
            string plugVer = " V" + PluginVer.Major + "." + PluginVer.Minor + "." + PluginVer.Build + "." + PluginVer.Revision + "\n\n" + desc.Description + "\n";



            if (CICC == "French")
            {
                props[ControlInfoPropertyNames.WindowTitle].Value = "Modulo des couleurs";
                props[ControlInfoPropertyNames.WindowHelpContent].Value = "Modulo des couleurs " + plugVer + "\nCopyright ©2017 MelraRio (Pat Sample)\nTous droits réservés.";
            }
            else if (CICC == "Russian")
            {
                props[ControlInfoPropertyNames.WindowTitle].Value = "Color Modulo";
                // The Russian help builds its own version string and does not include the assembly
                // description.
                props[ControlInfoPropertyNames.WindowHelpContent].Value = "Color Modulo " + " V" + PluginVer.Major + "." + PluginVer.Minor + "." + PluginVer.Build + "." + PluginVer.Revision + "\n\n" + "Copyright ©MelraRio (Pat Sample), 2017" + "\n" + "Все права защищены.";
            }
            else
            {
                props[ControlInfoPropertyNames.WindowTitle].Value = "Color Modulo";
                props[ControlInfoPropertyNames.WindowHelpContent].Value = "Color Modulo " + plugVer + "\nCopyright ©2017 MelraRio (Pat Sample)\nAll rights reserved.";
            }

            // Called last, so the base class sees the title and help already filled in.
            base.OnCustomizeConfigUIWindowProperties(props);
        }
        #endregion

        // Here is where you actually do all the work.

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // An empty batch returns at once; otherwise it handles only rectangles startIndex
            // through startIndex + length - 1 of the shared array.
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(base.DstArgs.Surface, base.SrcArgs.Surface, rois[i]);
            }
        }

        #region Render Function
        /// <summary>
        /// Fills one rectangle of dst. Its value depends only on x, y, the selection bounds and the
        /// fields from OnSetRenderInfo, so rectangles can be rendered independently and in any
        /// order.
        /// </summary>
        private void Render(Surface dst, Surface src, Rectangle rect)
        {

            // Sorts each channel's pair into a low bound (Red1...) and a high bound (Red2...). For
            // example, MinRed 150 and MaxRed 50 give Red1 50 and Red2 150.
            var Red1 = MinRed;
            if (MaxRed < Red1) Red1 = MaxRed;
            var Grn1 = MinGrn;
            if (MaxGrn < Grn1) Grn1 = MaxGrn;
            var Blu1 = MinBlu;
            if (MaxBlu < Blu1) Blu1 = MaxBlu;
            var Red2 = MaxRed;
            if (MinRed > Red2) Red2 = MinRed;
            var Grn2 = MaxGrn;
            if (MinGrn > Grn2) Grn2 = MinGrn;
            var Blu2 = MaxBlu;
            if (MinBlu > Blu2) Blu2 = MinBlu;

            double rmodulRed = 1.0;
            double rmodulGrn = 1.0;
            double rmodulBlu = 1.0;
            double Step = Steps;
            // Wide spectrum shifts every range to start at 0 and keeps only its width. For
            // example, 50..150 becomes 0..100, and the scale factor below stretches that width
            // back over 0..255.
            if (Wspectre) {
                Red2 -= Red1;
                Grn2 -= Grn1;
                Blu2 -= Blu1;
                Red1 = 0;
                Grn1 = 0;
                Blu1 = 0; 
            }
            // The width becomes the modulus. A zero width (Min equal to Max) is forced to 1, which
            // avoids modulo by zero; any stepped distance modulo 1 is 0, so the channel then stays
            // at its low bound.
            var wmodulRed = Red2 - Red1;
            if (wmodulRed == 0) wmodulRed = 1;
            var wmodulGrn = Grn2 - Grn1;
            if (wmodulGrn == 0) wmodulGrn = 1;
            var wmodulBlu = Blu2 - Blu1;
            if (wmodulBlu == 0) wmodulBlu = 1;
            if (Wspectre)
            {
                // With the default width 100 the factor is 2.56, so remainders 0..99 map to
                // 0..253. The remainder is always below the width, so the product stays under 256
                // and the byte cast cannot wrap.
                rmodulRed = 256.0 / wmodulRed;
                rmodulGrn = 256.0 / wmodulGrn;
                rmodulBlu = 256.0 / wmodulBlu;
            }

            // Centering uses the bounding box of the whole selection, not the current rectangle,
            // so all rectangles share one centre.
            var ROI = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();

            // The centre is the midpoint of the pixel span. For example, Left 0 and Right 100 give
            // 49.5. Without centering the origin is 0, so the distance is just the coordinate and
            // the pattern starts at the top-left.
            var centeredX = Centered ? (((ROI.Right) - (ROI.Left) - 1.0) / 2.0 + ROI.Left) : 00;
            var centeredY = Centered ? (((ROI.Bottom) - (ROI.Top) - 1.0) / 2.0 + ROI.Top) : 00;

            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                // Checks for cancellation once per row, leaving the remaining rows of this
                // rectangle untouched.
                if (IsCancelRequested) return;
                // Rounds the distance down to a multiple of Step so each band of Step pixels
                // shares one value. For example, Step 4 and distance 10 give floor(2.5) * 4 = 8.
                // Because the absolute distance is used, a centred pattern mirrors around the
                // centre.
                var yStep = Step * Math.Floor(Math.Abs(y - centeredY) / Step);
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    var xStep = Step * Math.Floor(Math.Abs(x - centeredX) / Step);
                    // The source pixel only serves as a container; all four channels are
                    // overwritten below, so the result does not depend on the source colour.
                    ColorBgra pixel = src[x, y];
                    // Blue cycles diagonally along xStep + yStep, green along rows, and red along
                    // columns. Without wide spectrum the factor is 1, so with 50..150 and xStep
                    // 120, red is 50 + 120 % 100 = 70, always staying within [low, high).
                    int bValue = (int)(Blu1 + rmodulBlu * Math.Abs((xStep + yStep) % wmodulBlu));
                    int gValue = (int)(Grn1 + rmodulGrn * Math.Abs((yStep) % wmodulGrn));
                    int rValue = (int)(Red1 + rmodulRed * Math.Abs((xStep) % wmodulRed));
                    //alpha using threshold
                    int aLvl = AlphaLvl;
                    // Modes 1 and 2 make dark pixels opaque and light pixels transparent, while
                    // modes 3 and 4 do the reverse. For example, a sum of 0 in mode 1 gives 768 /
                    // 3 = 256, which the Min clamps to 255.
                    if (Alpha > 0)
                    {
                        if (Alpha == 1 || Alpha == 2)
                        {
                            aLvl = Math.Min(255, (768 - bValue - gValue - rValue) / 3);
                            // The second variant of each mode is a hard cut: any alpha below 128
                            // becomes fully transparent. For example, an average of 127 in mode 4
                            // gives 0, while 128 stays 128.
                            if (Alpha == 2 && aLvl < 128) aLvl = 0;
                        }
                        else
                        if (Alpha > 2)
                        {
                            // The average of three channels that are each at most 255 cannot
                            // exceed 255, so no clamp is needed here.
                            aLvl = (bValue + gValue + rValue) / 3;
                            if (Alpha == 4 && aLvl < 128) aLvl = 0;
                        }
                    }
                    // set values
                    pixel.R = (byte)(rValue);
                    pixel.G = (byte)(gValue);
                    pixel.B = (byte)(bValue);
                    // Every value assigned here already lies within 0..255, so the byte casts keep
                    // it unchanged.
                    pixel.A = (byte)(aLvl);

                    // Writes to the destination surface only; src is never modified.
                    dst[x, y] = pixel;
                }
            }
        }
        #endregion
    }
}
