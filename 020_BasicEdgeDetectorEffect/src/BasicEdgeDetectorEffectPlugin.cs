/*
 * Implements a Paint.NET effect that marks edges by comparing each pixel with a bilinearly sampled
 * point a set distance away along a chosen angle. OnCreatePropertyCollection declares the dialog's
 * values and OnCreateConfigUI labels them. OnSetRenderInfo copies the chosen values into the
 * Amount fields, and OnRender hands each region of interest to Render, which reads only those
 * fields. A pixel turns white when the source sample exceeds the displaced sample by more than any
 * enabled threshold; otherwise it takes the selected background. PluginSupportInfo supplies the
 * plugin's credits from assembly attributes.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;

namespace BasicEdgeDetectorEffect
{
    /// <summary>
    /// Plugin credits read from this assembly's attributes. Each string getter indexes the first
    /// attribute found, so it throws if that attribute is absent from the assembly.
    /// </summary>
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return ((AssemblyCopyrightAttribute)base.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string Copyright
        {
            get
            {
                return ((AssemblyDescriptionAttribute)base.GetType().Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false)[0]).Description;
            }
        }

        public string DisplayName
        {
            get
            {
                return ((AssemblyProductAttribute)base.GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
            }
        }

        /// <summary>
        /// Taken from the assembly name, so it follows the assembly version rather than any
        /// attribute.
        /// </summary>
        public Version Version
        {
            get
            {
                return base.GetType().Assembly.GetName().Version;
            }
        }

        public Uri WebsiteUri
        {
            get
            {
                return new Uri("http://forums.getpaint.net/index.php?/topic/29780-basic-edge-detector/");
            }
        }
    }

    /// <summary>
    /// Links the effect to PluginSupportInfo so the host can show its credits under this display
    /// name.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Basic Edge Detect")]
    public class BasicEdgeDetectorEffectPlugin : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "Basic Edge Detect";
            }
        }
        /// <summary>
        /// Loads the icon from a resource embedded in this assembly and looked up relative to this
        /// type's namespace. Each read builds a new Bitmap.
        /// </summary>
        public static Image StaticIcon
        {
            get
            {
                return new Bitmap(typeof(BasicEdgeDetectorEffectPlugin), "EdgeDetectIco.png");
            }
        }

        /// <summary>
        /// Keys tying each property to its dialog control and to its value in the config token.
        /// Their order sets the order of the controls.
        /// </summary>
        public enum PropertyNames
        {
            Amount1, Amount2, Amount3, Amount4, Amount5, Amount6, Amount7, Amount8, Amount9
        }
        public enum Amount9Options
        {
            Amount9Option1, Amount9Option2, Amount9Option3
        }

        /// <summary>
        /// Working copies of the dialog values, refreshed by OnSetRenderInfo before rendering. The
        /// initial values match the property defaults.
        /// </summary>
        private double Amount1 = 1; //units
        private bool Amount2 = false;
        private double Amount3 = 45;  //degrees
        private double Amount4 = 0.05;
        private double Amount5 = 255;
        private double Amount6 = 255;
        private double Amount7 = 255;
        private double Amount8 = 255;
        /// <summary>
        /// Holds the background option as 0, 1 or 2, in the order of Amount9Options.
        /// </summary>
        private byte Amount9 = 0; //a combo box...

        /// <summary>
        /// Places the effect in the Stylize submenu. Configurable makes the host open the dialog
        /// before rendering.
        /// </summary>
        public BasicEdgeDetectorEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuNames.Stylize, EffectFlags.Configurable)
        {

        }
        
        /// <summary>
        /// Each DoubleProperty gives a default followed by a minimum and maximum. A threshold at
        /// its maximum (1 for intensity, 255 for a channel) switches that test off in Render.
        /// </summary>
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();
            
            // Negative sampling ranges are allowed and move the second sample to the opposite
            // side.
            props.Add(new DoubleProperty(PropertyNames.Amount1, 1, -10, 10));
            props.Add(new BooleanProperty(PropertyNames.Amount2, false));
            props.Add(new DoubleProperty(PropertyNames.Amount3, 45, -180, 180));
            props.Add(new DoubleProperty(PropertyNames.Amount4, 0.05, 0, 1));
            props.Add(new DoubleProperty(PropertyNames.Amount5, 255, 0, 255));
            props.Add(new DoubleProperty(PropertyNames.Amount6, 255, 0, 255));
            props.Add(new DoubleProperty(PropertyNames.Amount7, 255, 0, 255));
            props.Add(new DoubleProperty(PropertyNames.Amount8, 255, 0, 255));
            // Option1 is the default background, which Render treats as black.
            props.Add(StaticListChoiceProperty.CreateForEnum<Amount9Options>(PropertyNames.Amount9, Amount9Options.Amount9Option1, false));
                    
            return new PropertyCollection(props);
            
        }

        /// <summary>
        /// Sets the labels and step sizes of the controls created from the property collection.
        /// </summary>
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = PropertyBasedEffect.CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Sampling range");
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            // The checkbox shows its description as its text, so its display name is left empty.
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.Description, "Detect opposite edge");

            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Edge angle");
            configUI.SetPropertyControlType(PropertyNames.Amount3, PropertyControlType.AngleChooser);

            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Intensity threshold");
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Red threshold");
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "Green threshold");
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, "Blue threshold");
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, "Alpha threshold");
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, "Background Color");
            // The option controls are looked up so each enum value shows a readable name instead
            // of its identifier.
            PropertyControlInfo Amount9Control = configUI.FindControlForPropertyName(PropertyNames.Amount9);
            Amount9Control.SetValueDisplayName(Amount9Options.Amount9Option1, "Black");
            Amount9Control.SetValueDisplayName(Amount9Options.Amount9Option2, "Transparent, no image");
            Amount9Control.SetValueDisplayName(Amount9Options.Amount9Option3, "Transparent, with image");

            return configUI;
        }

        /// <summary>
        /// Runs before rendering with the user's current values. The Render loop reads only the
        /// fields set here, not the token.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Amount1 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount1).Value;
            Amount2 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount2).Value;
            Amount3 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount3).Value;
            Amount4 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount4).Value;
            Amount5 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount5).Value;
            Amount6 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount6).Value;
            Amount7 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount7).Value;
            Amount8 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount8).Value;
            // The enum value is unboxed to int, then narrowed to byte. Option1 becomes 0, Option2
            // becomes 1 and Option3 becomes 2.
            Amount9 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount9).Value;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }
        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Change the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = "Basic Edge Detection";

            base.OnCustomizeConfigUIWindowProperties(props);
        }

        /// <summary>
        /// Renders the slice of rois from startIndex for length entries. The early return skips
        /// empty slices.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        /// <summary>
        /// Works out the offset once per region. For example, an angle of 45 and a range of 1 give
        /// u = v ≈ 0.707, so each pixel is compared with the point about 0.707 right and 0.707
        /// down. Rows increase downward.
        /// </summary>
        void Render(Surface dst, Surface src, Rectangle rect)
        {            
            double radians = Amount3 * Math.PI / 180.0;
            double u = Math.Cos(radians) * Amount1;
            double v = Math.Sin(radians) * Amount1;
            float ofs_x;
            float ofs_y;

            // Adding π points the offset the other way. At 45 degrees, u and v both become about
            // -0.707. Since each test marks only one direction of difference, this detects the
            // opposite edge.
            if (Amount2)
            {
                u = Math.Cos(radians + Math.PI) * Amount1;
                v = Math.Sin(radians + Math.PI) * Amount1;
            }

            // The counters are floats so they can go straight to bilinear sampling. They are cast
            // back to int when indexing whole pixels.
            for (float y = rect.Top; y < rect.Bottom; y++)
            {
                // Cancellation is checked once per row. Rows already written stay in dst.
                if (IsCancelRequested)
                {

                    return;
                }
                for (float x = rect.Left; x < rect.Right; x++)
                {

                    ColorBgra bgColor;
                    // Picks the default colour for this pixel: opaque black, fully transparent, or
                    // the unchanged source pixel for the third option.
                    if (Amount9 == 0)
                    {
                        bgColor = ColorBgra.Black;
                    }
                    else if (Amount9 == 1)
                    {
                        bgColor = ColorBgra.FromBgra(0, 0, 0, 0);
                    }
                    else
                    {
                        bgColor = src[(int)x, (int)y];
                    }


                    //sample from first pixel
                    ColorBgra src_pixel = src.GetBilinearSampleClamped(x, y);

                    //displace
                    ofs_x = x + (float)u;
                    // The displaced point may lie outside the image. Clamped sampling keeps the
                    // read in bounds.
                    ofs_y = y + (float)v;

                    //sample from second (displaced) pixel
                    ColorBgra ofs_pixel = src.GetBilinearSampleClamped(ofs_x, ofs_y);

                    //check for incidence
                    if (Amount4 < 1)
                    {
                        // Both clauses test the same thing. The pixel is marked only when the
                        // source's intensity is higher than the displaced sample's by more than
                        // the threshold, which uses the slider's 0 to 1 range.
                        if (src_pixel.GetIntensity() - ofs_pixel .GetIntensity() > Amount4 ||
                            ofs_pixel.GetIntensity() - src_pixel .GetIntensity() < -Amount4)
                        {
                            bgColor = ColorBgra.White;
                        }
                    }
                    // Each channel test runs only when its threshold is below 255. Any one test
                    // that passes marks the pixel white. For example, red 200 against a displaced
                    // red of 100 differs by 100, which exceeds a red threshold of 50.
                    if (Amount5 < 255)
                    {
                        if (src_pixel.R - ofs_pixel.R > Amount5 ||
                            ofs_pixel.R - src_pixel.R < -Amount5)
                        {
                            bgColor = ColorBgra.White;
                        }
                    }
                    if (Amount6 < 255)
                    {
                        if (src_pixel.G - ofs_pixel.G > Amount6 ||
                            ofs_pixel.G - src_pixel.G < -Amount6)
                        {
                            bgColor = ColorBgra.White;
                        }
                    }
                    if (Amount7 < 255)
                    {
                        if (src_pixel.B - ofs_pixel.B > Amount7 ||
                            ofs_pixel.B - src_pixel.B < -Amount7)
                        {
                            bgColor = ColorBgra.White;
                        }
                    }
                    // Alpha is compared the same way, so a drop in opacity along the offset can
                    // also mark an edge.
                    if (Amount8 < 255)
                    {
                        if (src_pixel.A - ofs_pixel.A > Amount8 ||
                            ofs_pixel.A - src_pixel.A < -Amount8)
                        {
                            bgColor = ColorBgra.White;
                        }
                    }
                    
                    // handle the anomaly
                    if (Amount9 == 1 && bgColor.Equals(ColorBgra.White))
                        bgColor = ColorBgra.Black;

                    // When the background is transparent with no image, a marked pixel is turned
                    // from white into opaque black before it is written. With the third option,
                    // unmarked pixels keep the source colour.
                    dst[(int)x, (int)y] = bgColor;
                }
            }
        }
    }
}
