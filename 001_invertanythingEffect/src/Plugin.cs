/*
 * Implements a Paint.NET adjustment with fourteen checkboxes that each invert one channel of every
 * pixel, either plainly (255 − x) or by a "contrast" fold around a midpoint. OnSetRenderInfo
 * copies the ticked state of each box from the config token into fields, and OnRender hands each
 * region of interest to Render, which reads those fields. Render works in a fixed order: RGB
 * contrast inverts, then plain RGB inverts, then an HSV round trip for the hue, saturation and
 * value options, and finally alpha. Each pixel is read from the source surface and written to the
 * destination, so one pixel's result never depends on its neighbours.
 */
using System;
using System.Collections.Generic;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using __invert_anythingEffect;

namespace __invert_anythingEffect
{
    /// <summary>
    /// Supplies the plugin's metadata to the host. Two of the properties are read from attributes
    /// on the plugin's own assembly.
    /// </summary>
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return "Sam Rivers";
            }
        }

        public string Copyright
        {
            get
            {
                // Indexing [0] requires the assembly to carry an AssemblyCopyrightAttribute;
                // without one this getter throws instead of returning null.
                return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }
        public string DisplayName
        {
            get
            {
                return ((AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
            }
        }
        public Version Version
        {
            get
            {
                return GetType().Assembly.GetName().Version;
            }
        }
        public Uri WebsiteUri
        {
            get
            {
                return new Uri("https://plugins.example/");
            }
        }
    }

    /// <summary>
    /// The Adjustment category files the effect with the adjustments rather than under a submenu of
    /// effects.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "__invert_anything")]
    [EffectCategory(EffectCategory.Adjustment)]
    public class __invert_anythingEffectPlugin : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "Invert Anything";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                // Loads an embedded resource named "invertanything.png", resolved relative to this
                // type's namespace; the Bitmap constructor fails if the resource is not embedded
                // under that name. A new Bitmap is created on every read.
                return new Bitmap(typeof(__invert_anythingEffectPlugin), "invertanything.png");
            }
        }

        /// <summary>
        /// Configurable makes the host open the settings dialog before applying the effect. The
        /// null argument leaves the effect without a submenu.
        /// </summary>
        public __invert_anythingEffectPlugin()
            : base(StaticName, StaticIcon, null, EffectFlags.Configurable)
        {
        }

        /// <summary>
        /// One boolean option per member. The labels shown in the dialog are Red, Green, Blue,
        /// Red/Green/Blue Contrast, Hue, Saturation, Value, Hue/Saturation/Value Contrast, Alpha
        /// and Alpha Contrast, in member order from Amount1 to Amount14.
        /// </summary>
        public enum PropertyNames
        {
            Amount1,
            Amount2,
            Amount3,
            Amount4,
            Amount5,
            Amount6,
            Amount7,
            Amount8,
            Amount9,
            Amount10,
            Amount11,
            Amount12,
            Amount13,
            Amount14
        }

        // These are the settings for each plugin.
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            // Every option defaults to unticked, so opening the effect with no change leaves the
            // image as it is.
            List<Property> props = new List<Property>();
            props.Add(new BooleanProperty(PropertyNames.Amount1, false));
            props.Add(new BooleanProperty(PropertyNames.Amount2, false));
            props.Add(new BooleanProperty(PropertyNames.Amount3, false));
            props.Add(new BooleanProperty(PropertyNames.Amount4, false));
            props.Add(new BooleanProperty(PropertyNames.Amount5, false));
            props.Add(new BooleanProperty(PropertyNames.Amount6, false));
            props.Add(new BooleanProperty(PropertyNames.Amount7, false));
            props.Add(new BooleanProperty(PropertyNames.Amount8, false));
            props.Add(new BooleanProperty(PropertyNames.Amount9, false));
            props.Add(new BooleanProperty(PropertyNames.Amount10, false));
            props.Add(new BooleanProperty(PropertyNames.Amount11, false));
            props.Add(new BooleanProperty(PropertyNames.Amount12, false));
            props.Add(new BooleanProperty(PropertyNames.Amount13, false));
            props.Add(new BooleanProperty(PropertyNames.Amount14, false));
            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            // Starts from the default controls, one checkbox per property, and then relabels them.
            ControlInfo configUI = CreateDefaultConfigUI(props);

            ControlInfoPropertyNames FONT = ControlInfoPropertyNames.DisplayName;
            ControlInfoPropertyNames DESC = ControlInfoPropertyNames.Description;
            // Each checkbox gets an empty display name, so the description string is the only
            // label the box carries; the pattern repeats for all fourteen options.
            configUI.SetPropertyControlValue(PropertyNames.Amount1, FONT, "");
            configUI.SetPropertyControlValue(PropertyNames.Amount1, DESC, "Red");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, FONT, "");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, DESC, "Green");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, FONT, "");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, DESC, "Blue");
            configUI.SetPropertyControlValue(PropertyNames.Amount4, FONT, "");
            configUI.SetPropertyControlValue(PropertyNames.Amount4, DESC, "Red Contrast");
            configUI.SetPropertyControlValue(PropertyNames.Amount5, FONT, "");
            configUI.SetPropertyControlValue(PropertyNames.Amount5, DESC, "Green Contrast");
            configUI.SetPropertyControlValue(PropertyNames.Amount6, FONT, "");
            configUI.SetPropertyControlValue(PropertyNames.Amount6, DESC, "Blue Contrast");
            configUI.SetPropertyControlValue(PropertyNames.Amount7, FONT, "");
            configUI.SetPropertyControlValue(PropertyNames.Amount7, DESC, "Hue");
            configUI.SetPropertyControlValue(PropertyNames.Amount8, FONT, "");
            configUI.SetPropertyControlValue(PropertyNames.Amount8, DESC, "Saturation");
            configUI.SetPropertyControlValue(PropertyNames.Amount9, FONT, "");
            configUI.SetPropertyControlValue(PropertyNames.Amount9, DESC, "Value");
            configUI.SetPropertyControlValue(PropertyNames.Amount10, FONT, "");
            configUI.SetPropertyControlValue(PropertyNames.Amount10, DESC, "Hue Contrast");
            configUI.SetPropertyControlValue(PropertyNames.Amount11, FONT, "");
            configUI.SetPropertyControlValue(PropertyNames.Amount11, DESC, "Saturation Contrast");
            configUI.SetPropertyControlValue(PropertyNames.Amount12, FONT, "");
            configUI.SetPropertyControlValue(PropertyNames.Amount12, DESC, "Value Contrast");
            configUI.SetPropertyControlValue(PropertyNames.Amount13, FONT, "");
            configUI.SetPropertyControlValue(PropertyNames.Amount13, DESC, "Alpha");
            configUI.SetPropertyControlValue(PropertyNames.Amount14, FONT, "");
            configUI.SetPropertyControlValue(PropertyNames.Amount14, DESC, "Alpha Contrast");
            return configUI;
        }
        /// <summary>
        /// These hold the box states between OnSetRenderInfo and rendering. They are written only
        /// by OnSetRenderInfo and read only by Render.
        /// </summary>
        bool Amount1;
        bool Amount2;
        bool Amount3;
        bool Amount4;
        bool Amount5;
        bool Amount6;
        bool Amount7;
        bool Amount8;
        bool Amount9;
        bool Amount10;
        bool Amount11;
        bool Amount12;
        bool Amount13;
        bool Amount14;

        /// <summary>
        /// The host calls this with the current settings before rendering. The casts assume every
        /// property is the BooleanProperty created in OnCreatePropertyCollection.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Amount1 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount1)).Value;
            Amount2 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount2)).Value;
            Amount3 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount3)).Value;
            Amount4 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount4)).Value;
            Amount5 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount5)).Value;
            Amount6 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount6)).Value;
            Amount7 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount7)).Value;
            Amount8 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount8)).Value;
            Amount9 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount9)).Value;
            Amount10 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount10)).Value;
            Amount11 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount11)).Value;
            Amount12 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount12)).Value;
            Amount13 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount13)).Value;
            Amount14 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount14)).Value;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }
        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Set the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = "Invert Anything";
            base.OnCustomizeConfigUIWindowProperties(props);
        }
        /// <summary>
        /// rois[startIndex .. startIndex+length) is the slice this call must render. Each rectangle
        /// is processed independently against the full source and destination surfaces.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        void Render(Surface dst, Surface src, Rectangle rect)
        {
            // The fields are copied once into locals, and the per-pixel tests below read only
            // these copies.
            bool ia1 = Amount1;
            bool ia2 = Amount2;
            bool ia3 = Amount3;
            bool ia4 = Amount4;
            bool ia5 = Amount5;
            bool ia6 = Amount6;
            bool ia7 = Amount7;
            bool ia8 = Amount8;
            bool ia9 = Amount9;
            bool ia10 = Amount10;
            bool ia11 = Amount11;
            bool ia12 = Amount12;
            bool ia13 = Amount13;
            bool ia14 = Amount14;
            Rectangle selbounds = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();

            int SelectionX = selbounds.Right - selbounds.Left;
            int SelectionY = selbounds.Bottom - selbounds.Top;

            int sx = SelectionX / 2 + selbounds.Left;
            int sy = SelectionY / 2 + selbounds.Top;

            // Right and Bottom are exclusive, so the loops cover exactly the rectangle's pixels.
            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                for (int x = rect.Left; x < rect.Right; ++x)
                {

                    // ColorBgra is a struct, so pixel is a local copy; edits reach the image only
                    // through the write to dst at the end.
                    ColorBgra pixel = src[x, y];
                    int BinaryPixelR = (int)pixel.R;
                    int BinaryPixelG = (int)pixel.G;
                    int BinaryPixelB = (int)pixel.B;
                    int BinaryPixelA = (int)pixel.A;

                    // Contrast Invert (Pixel)
                    int ColorAvg = 127;
                    if (ia4 == true)
                    {
                        if (BinaryPixelR < ColorAvg)
                        {
                            BinaryPixelR = ColorAvg - BinaryPixelR;
                        }
                        else
                        {
                            BinaryPixelR = 255 - (BinaryPixelR - ColorAvg);
                        }
                    }
                    if (ia5 == true)
                    {
                        if (BinaryPixelG < ColorAvg)
                        {
                            BinaryPixelG = ColorAvg - BinaryPixelG;
                        }
                        else
                        {
                            BinaryPixelG = 255 - (BinaryPixelG - ColorAvg);
                        }
                    }
                    if (ia6 == true)
                    {
                        if (BinaryPixelB < ColorAvg)
                        {
                            BinaryPixelB = ColorAvg - BinaryPixelB;
                        }
                        else
                        {
                            BinaryPixelB = 255 - (BinaryPixelB - ColorAvg);
                        }
                    }
                    // Normal Invert (Pixel)
                    if (ia1 == true)
                    {
                        BinaryPixelR = 255 - BinaryPixelR;
                    }
                    if (ia2 == true)
                    {
                        BinaryPixelG = 255 - BinaryPixelG;
                    }
                    if (ia3 == true)
                    {
                        BinaryPixelB = 255 - BinaryPixelB;
                    }
                    // Set RGB
                    pixel.R = (byte)BinaryPixelR;
                    pixel.G = (byte)BinaryPixelG;
                    pixel.B = (byte)BinaryPixelB;

                    // Convert RGB to HSV
                    HsvColor HSVConvert = HsvColor.FromColor((Color)pixel);
                    int BinaryPixelH = HSVConvert.Hue;
                    int BinaryPixelS = HSVConvert.Saturation;
                    int BinaryPixelV = HSVConvert.Value;

                    // Contrast Invert with Hue
                    int ColorHueAvg = 180;
                    if (ia10 == true)
                    {
                        if (BinaryPixelH < ColorHueAvg)
                        {
                            BinaryPixelH = ColorHueAvg - BinaryPixelH;
                        }
                        else
                        {
                            BinaryPixelH = 360 - (BinaryPixelH - ColorHueAvg);
                        }
                    }

                    // Normal Invert (Hue)
                    if (ia7 == true)
                    {
                        // A hue of 90 becomes 270, and a hue of 0 becomes 360.
                        BinaryPixelH = 360 - BinaryPixelH;
                    }

                    // Normal Invert (Saturation)
                    if (ia8 == true)
                    {
                        // Saturation is inverted before its contrast fold. With both ticked, S=20
                        // becomes 80 and then 70.
                        BinaryPixelS = 100 - BinaryPixelS;
                    }

                    // Contrast Invert (Saturation)
                    if (ia11 == true)
                    {
                        // The fold uses a midpoint of 50: S=20 gives 30, and S=80 gives 70.
                        int ColorPercentAvg = 50;
                        if (BinaryPixelS < ColorPercentAvg)
                        {
                            BinaryPixelS = ColorPercentAvg - BinaryPixelS;
                        }
                        else
                        {
                            BinaryPixelS = 100 - (BinaryPixelS - ColorPercentAvg);
                        }
                    }
                    // Normal Invert (Value)
                    if (ia9 == true)
                    {
                        // As with saturation, the plain value inversion comes before the fold, so
                        // V=30 becomes 70 and then 80.
                        BinaryPixelV = 100 - BinaryPixelV;
                    }

                    // Contrast Invert (Value)
                    if (ia12 == true)
                    {
                        int ColorPercentAvg = 50;
                        if (BinaryPixelV < ColorPercentAvg)
                        {
                            BinaryPixelV = ColorPercentAvg - BinaryPixelV;
                        }
                        else
                        {
                            BinaryPixelV = 100 - (BinaryPixelV - ColorPercentAvg);
                        }
                    }
                    // Convert HSV back to RGB
                    HsvColor HSVConvertBack = new HsvColor(BinaryPixelH, BinaryPixelS, BinaryPixelV);
                    // The pixel is rebuilt from HSV only when an HSV option is ticked. The integer
                    // saturation and value have far fewer steps than the 0–255 channels, so
                    // converting every pixel would shift colours even for RGB-only or alpha-only
                    // settings.
                    if (ia7 || ia8 || ia9 || ia10 || ia11 || ia12)
                    {
                        pixel = ColorBgra.FromColor(HSVConvertBack.ToColor());
                    }

                    // Normal Invert (Alpha)
                    if (ia13 == true)
                    {
                        BinaryPixelA = 255 - BinaryPixelA;
                    }

                    // Contrast Invert (Alpha)
                    if (ia14 == true)
                    {
                        if (BinaryPixelA < ColorAvg)
                        {
                            BinaryPixelA = ColorAvg - BinaryPixelA;
                        }
                        else
                        {
                            BinaryPixelA = 255 - (BinaryPixelA - ColorAvg);
                        }
                    }
                    pixel.A = (byte)BinaryPixelA;

                    // Writing to dst instead of back into src means each pixel is computed from
                    // unmodified source data.
                    dst[x, y] = pixel;
                }
            }
        }
    }
}
