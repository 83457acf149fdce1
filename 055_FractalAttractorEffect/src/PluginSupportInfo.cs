/*
 * Renders a Paint.NET effect that colours each pixel by how many steps an iterated trigonometric
 * map takes to move far from its starting point. PluginSupportInfo supplies the host with metadata
 * read from the assembly. FractalAttractorEffectPlugin declares ten numbered settings, labels them
 * in the dialog, and copies the chosen values into its fields in OnSetRenderInfo. OnRender hands
 * each region of interest to Render, which reads those fields and maps each pixel to a start point
 * relative to the selection centre. Render then iterates up to 256 times and turns the step count
 * into a grey or cyclic colour through one of the DoubleToColor helpers. The fields are the only
 * state shared between setup and rendering, so Render depends on OnSetRenderInfo having filled
 * them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace FractalAttractorEffect
{
    /// <summary>
    /// Each attribute getter below indexes element [0], so it relies on that attribute being
    /// present on the assembly.
    /// </summary>
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                // The value comes from AssemblyCopyrightAttribute. GetCustomAttributes returns an
                // empty array when the attribute is absent, and indexing [0] then throws.
                return ((AssemblyCopyrightAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string Copyright
        {
            get
            {
                // Reads AssemblyDescriptionAttribute, with the same reliance on the attribute
                // being present.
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

        public System.Version Version
        {
            get
            {
                // Taken from the assembly name, so it follows the assembly version set at build
                // time.
                return this.GetType().Assembly.GetName().Version;
            }
        }

        public System.Uri WebsiteUri
        {
            get
            {
                return new System.Uri("http://fractal-notes.example/fractals/thorn");
            }
        }
    }

    /// <summary>
    /// Links this effect to PluginSupportInfo so the host can show its metadata.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Fractal attractor")]
    public class FractalAttractorEffectPlugin : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "Fractal attractor";
            }
        }

        /// <summary>
        /// Builds a new Bitmap on every call from the embedded resource named relative to this
        /// type's namespace. A missing resource makes the constructor throw.
        /// </summary>
        public static System.Drawing.Image StaticIcon
        {
            get
            {
                return new System.Drawing.Bitmap(typeof(FractalAttractorEffectPlugin), "Fractal Attractor.png");
            }
        }

        public static string SubmenuName
        {
            get
            {
                return "Texture";
            }
        }
        /// <summary>
        /// Keys for the ten settings. OnCreateConfigUI gives them dialog labels, and
        /// OnSetRenderInfo reads each one back into the field of the same name.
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
            Amount10
        }

        /// <summary>
        /// Formula choices. Render tests the byte ordinal: 0 to 3 each pick one fixed function, and
        /// 4 to 7 cycle through them.
        /// </summary>
        public enum Amount4Options
        {
            Amount4Option1,
            Amount4Option2,
            Amount4Option3,
            Amount4Option4,
            Amount4Option5,
            Amount4Option6,
            Amount4Option7,
            Amount4Option8,
        }

        /// <summary>
        /// Colour-mode choices. Ordinal 0 is grey, and 1 to 3 select the sin, cos and tan palettes;
        /// Render treats any ordinal from 3 up as tan.
        /// </summary>
        public enum Amount8Options
        {
            Amount8Option1,
            Amount8Option2,
            Amount8Option3,
            Amount8Option4,
        }

        /// <summary>
        /// Channel orders for the palettes. The DoubleToColor helpers map ordinals 0 to 4
        /// explicitly and send 5 to their final else branch.
        /// </summary>
        public enum Amount10Options
        {
            Amount10Option1,
            Amount10Option2,
            Amount10Option3,
            Amount10Option4,
            Amount10Option5,
            Amount10Option6,
        }

        /// <summary>
        /// Working copies of the settings, overwritten in OnSetRenderInfo. The initialisers match
        /// the defaults declared in OnCreatePropertyCollection.
        /// </summary>
        int Amount1;
        int Amount2;
        int Amount3 = 1000;
        byte Amount4;
        int Amount5 = 50;
        int Amount6 = 100;
        /// <summary>
        /// Origin shift, with each component in -1..1. Render scales the selection-centre offset by
        /// (1 + component).
        /// </summary>
        Pair<double, double> Amount7 = Pair.Create(0.0, 0.0);
        byte Amount8;
        int Amount9;
        byte Amount10;

        /// <summary>
        /// Passes the name, a freshly loaded icon, the submenu and the configurable flag to the
        /// base.
        /// </summary>
        public FractalAttractorEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }

        /// <summary>
        /// Each Int32Property takes default, minimum and maximum in that order, so Details defaults
        /// to 1000 within 0..100000 and Level to 100 within 1..100. The enum lists start on their
        /// first option.
        /// </summary>
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            props.Add(new Int32Property(PropertyNames.Amount1, 0, -10000, 10000));
            props.Add(new Int32Property(PropertyNames.Amount2, 0, -10000, 10000));
            props.Add(new Int32Property(PropertyNames.Amount3, 1000, 0, 100000));
            props.Add(StaticListChoiceProperty.CreateForEnum<Amount4Options>(PropertyNames.Amount4, Amount4Options.Amount4Option1, false));
            props.Add(new Int32Property(PropertyNames.Amount5, 50, 0, 1000));
            // Level has a floor of 1. At 1 the grey value is i / 10 in integer arithmetic, so step
            // counts below 10 stay black.
            props.Add(new Int32Property(PropertyNames.Amount6, 100, 1, 100));
            props.Add(new DoubleVectorProperty(PropertyNames.Amount7, Pair.Create(0.0, 0.0), Pair.Create(-1.0, -1.0), Pair.Create(1.0, 1.0)));
            props.Add(StaticListChoiceProperty.CreateForEnum<Amount8Options>(PropertyNames.Amount8, Amount8Options.Amount8Option1, false));
            // Steps 0 leaves the coordinates as they are on each iteration; any positive value
            // enables the swap and negate pattern in Render.
            props.Add(new Int32Property(PropertyNames.Amount9, 0, 0, 100));
            props.Add(StaticListChoiceProperty.CreateForEnum<Amount10Options>(PropertyNames.Amount10, Amount10Options.Amount10Option1, false));

            return new PropertyCollection(props);
        }

        /// <summary>
        /// Starts from the default UI for the properties, then only relabels controls and tunes the
        /// origin picker.
        /// </summary>
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Distort X");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Distort Y");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Details");

            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Formula");
            PropertyControlInfo Amount4Control = configUI.FindControlForPropertyName(PropertyNames.Amount4);
            Amount4Control.SetValueDisplayName(Amount4Options.Amount4Option1, "Normal");
            Amount4Control.SetValueDisplayName(Amount4Options.Amount4Option2, "Flip H/V");
            Amount4Control.SetValueDisplayName(Amount4Options.Amount4Option3, "Tangeante");
            Amount4Control.SetValueDisplayName(Amount4Options.Amount4Option4, "ArcTan");
            Amount4Control.SetValueDisplayName(Amount4Options.Amount4Option5, "Chaos1");
            Amount4Control.SetValueDisplayName(Amount4Options.Amount4Option6, "Chaos2");
            Amount4Control.SetValueDisplayName(Amount4Options.Amount4Option7, "Chaos3");
            Amount4Control.SetValueDisplayName(Amount4Options.Amount4Option8, "Chaos4");

            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Zoom");
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "Level");

            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, "Origine");
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.UpDownIncrementY, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DecimalPlaces, 3);
            // Shows the source pixels inside the selection bounds behind the origin picker, so the
            // point can be placed over the image.
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.StaticImageUnderlay, ImageResource.FromImage(this.EnvironmentParameters.SourceSurface.CreateAliasedBitmap(this.EnvironmentParameters.GetSelection(this.EnvironmentParameters.SourceSurface.Bounds).GetBoundsInt())));

            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, "Color mode");
            PropertyControlInfo Amount8Control = configUI.FindControlForPropertyName(PropertyNames.Amount8);
            Amount8Control.SetValueDisplayName(Amount8Options.Amount8Option1, "Grey");
            Amount8Control.SetValueDisplayName(Amount8Options.Amount8Option2, "Rainbow S");
            Amount8Control.SetValueDisplayName(Amount8Options.Amount8Option3, "Rainbow C");
            Amount8Control.SetValueDisplayName(Amount8Options.Amount8Option4, "Rainbow T");

            configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, "Steps");

            configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.DisplayName, "Color channels");
            PropertyControlInfo Amount10Control = configUI.FindControlForPropertyName(PropertyNames.Amount10);
            Amount10Control.SetValueDisplayName(Amount10Options.Amount10Option1, "rgb");
            Amount10Control.SetValueDisplayName(Amount10Options.Amount10Option2, "rbg");
            Amount10Control.SetValueDisplayName(Amount10Options.Amount10Option3, "brg");
            Amount10Control.SetValueDisplayName(Amount10Options.Amount10Option4, "bgr");
            Amount10Control.SetValueDisplayName(Amount10Options.Amount10Option5, "gbr");
            Amount10Control.SetValueDisplayName(Amount10Options.Amount10Option6, "grb");

            return configUI;
        }

        /// <summary>
        /// Copies every setting out of the token before calling the base. Enum choices are narrowed
        /// to byte ordinals, which Render compares with numeric constants.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Amount1 = newToken.GetProperty<Int32Property>(PropertyNames.Amount1).Value;
            Amount2 = newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value;
            Amount3 = newToken.GetProperty<Int32Property>(PropertyNames.Amount3).Value;
            Amount4 = (byte)((Amount4Options)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount4).Value);
            Amount5 = newToken.GetProperty<Int32Property>(PropertyNames.Amount5).Value;
            Amount6 = newToken.GetProperty<Int32Property>(PropertyNames.Amount6).Value;
            Amount7 = newToken.GetProperty<DoubleVectorProperty>(PropertyNames.Amount7).Value;
            Amount8 = (byte)((Amount8Options)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount8).Value);
            Amount9 = newToken.GetProperty<Int32Property>(PropertyNames.Amount9).Value;
            Amount10 = (byte)((Amount10Options)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount10).Value);
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Change the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = "Fractal attractor";
            // Add help button to effect UI
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;
            props[ControlInfoPropertyNames.WindowHelpContent].Value = "Fractal attractor v1,0\nCopyright ©2017 by MelraRio\nAll rights reserved.";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // An empty batch returns at once. Otherwise each rectangle from startIndex, for length
            // entries, is rendered in turn.
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        /// <summary>
        /// Builds a colour from three sine waves a quarter turn and a half turn apart, then assigns
        /// them to channels in the Amount10 order. Example: w 0 gives pi_long 0, so h is 128, i is
        /// 255 and j is 128, and order 0 yields r 128, g 255, b 128.
        /// </summary>
        private ColorBgra DoubleToColorSin(double w)
        {

            int r, g, b;
            int h, i, j;
            // Dividing by pi stretches the period, so a full colour cycle needs w to grow by 2 pi
            // squared, about 19.7.
            double pi_long = w / Math.PI;
            // Each wave lies in 1..255 before the int cast truncates it toward zero.
            h = (int)(128.0 + 127.0 * Math.Sin(pi_long));
            i = (int)(128.0 + 127.0 * Math.Sin(Math.PI / 2.0 + pi_long));
            j = (int)(128.0 + 127.0 * Math.Sin(Math.PI + pi_long));

            // The six branches cover every permutation of h, i and j across red, green and blue.
            // Any Amount10 above 4 takes the last one, which gives r i, g h, b j.
            if (Amount10 == 0)
            {
                r = h;
                g = i;
                b = j;
            }
            else if (Amount10 == 1)
            {
                r = h;
                g = j;
                b = i;
            }
            else if (Amount10 == 2)
            {
                r = j;
                g = h;
                b = i;
            }
            else if (Amount10 == 3)
            {
                r = j;
                g = i;
                b = h;
            }
            else if (Amount10 == 4)
            {
                r = i;
                g = j;
                b = h;
            }
            else
            {
                r = i;
                g = h;
                b = j;
            }
            // FromBgr takes blue first. The sine waves already lie within byte range, so the
            // clamps do not change them here.
            return ColorBgra.FromBgr(
            Int32Util.ClampToByte(b),
            Int32Util.ClampToByte(g),
            Int32Util.ClampToByte(r)
            );

        }

        /// <summary>
        /// Same layout as DoubleToColorSin but with cosine, shifting the waves a quarter turn.
        /// Example: w 0 gives h 255, i 128 and j 1.
        /// </summary>
        private ColorBgra DoubleToColorCos(double w)
        {

            int r, g, b;
            int h, i, j;
            double pi_long = w / Math.PI;
            h = (int)(128.0 + 127.0 * Math.Cos(pi_long));
            i = (int)(128.0 + 127.0 * Math.Cos(pi_long + Math.PI / 2.0));
            j = (int)(128.0 + 127.0 * Math.Cos(pi_long + Math.PI));

            // Uses the same channel permutation as DoubleToColorSin.
            if (Amount10 == 0)
            {
                r = h;
                g = i;
                b = j;
            }
            else if (Amount10 == 1)
            {
                r = h;
                g = j;
                b = i;
            }
            else if (Amount10 == 2)
            {
                r = j;
                g = h;
                b = i;
            }
            else if (Amount10 == 3)
            {
                r = j;
                g = i;
                b = h;
            }
            else if (Amount10 == 4)
            {
                r = i;
                g = j;
                b = h;
            }
            else
            {
                r = i;
                g = h;
                b = j;
            }
            
            return ColorBgra.FromBgr(
            Int32Util.ClampToByte(b),
            Int32Util.ClampToByte(g),
            Int32Util.ClampToByte(r)
            );

        }

        /// <summary>
        /// Tangent variant. Tan is unbounded, and the wave a quarter turn on is minus the
        /// cotangent, so h, i and j can fall far outside 0..255.
        /// </summary>
        private ColorBgra DoubleToColorTan(double w)
        {

            int r, g, b;
            int h, i, j;
            double pi_long = w / Math.PI;
            h = (int)(128.0 + 127.0 * Math.Tan(pi_long));
            i = (int)(128.0 + 127.0 * Math.Tan(pi_long + Math.PI / 2.0));
            j = (int)(128.0 + 127.0 * Math.Tan(pi_long + Math.PI));

            if (Amount10 == 0)
            {
                r = h;
                g = i;
                b = j;
            }
            else if (Amount10 == 1)
            {
                r = h;
                g = j;
                b = i;
            }
            else if (Amount10 == 2)
            {
                r = j;
                g = h;
                b = i;
            }
            else if (Amount10 == 3)
            {
                r = j;
                g = i;
                b = h;
            }
            else if (Amount10 == 4)
            {
                r = i;
                g = j;
                b = h;
            }
            else
            {
                r = i;
                g = h;
                b = j;
            }

            // ClampToByte limits whatever ints the casts produced to 0..255, so many values land
            // on 0 or 255 and form hard bands.
            return ColorBgra.FromBgr(
            Int32Util.ClampToByte(b),
            Int32Util.ClampToByte(g),
            Int32Util.ClampToByte(r)
            );
        }

        /// <summary>
        /// Computes every pixel of one rectangle. For each pixel it iterates the chosen map from a
        /// start point derived from the pixel position. It stops when the Manhattan distance from
        /// the jiggle point exceeds Details or when 256 steps have passed, then colours the pixel
        /// by the step count.
        /// </summary>
        void Render(Surface dst, Surface src, Rectangle rect)
        {
            // Uses the bounds of the whole selection rather than rect, so coordinates stay
            // continuous across the separate rectangles that OnRender passes in.
            Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            // A larger Zoom divides the trig arguments by more, which stretches the pattern. Zoom
            // 50 gives a divisor of about 157.
            double scale = Amount5 * Math.PI;
            int selw = selection.Right - selection.Left;
            int selh = selection.Bottom - selection.Top;
            // Centre of the selection in image coordinates; integer division drops half a pixel on
            // odd sizes. Example: a selection from 100 to 501 gives selw 401 and offset_x 300.
            int offset_x = (selw / 2) + selection.Left;
            int offset_y = (selh / 2) + selection.Top;

            double modulus2;
            // With i <= max the loop makes 256 passes, and it leaves i at 256 if the point never
            // escapes.
            int max = 255;
            double xmin = selection.Left;
            double xmax = selection.Right;
            double ymin = selection.Top;
            double ymax = selection.Bottom;

            // Amount1 and Amount2 are added after every step and also serve as the centre for the
            // escape test.
            double xjiggle = Amount1;
            double yjiggle = Amount2;

            int i;
            double xnew, ynew;
            double sigox, sigoy;
            double ax, by;
            // ff is declared outside the pixel loops and is reset to 0 at the start of each pixel.
            // In Chaos modes every pixel therefore starts its formula cycle at the first formula.
            int ff = 0;

            ax = 0;
            by = 0;
            xnew = 0;
            ynew = 0;

            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                // Because ymax - ymin equals selh, the last term reduces to y, so cy is y -
                // offset_y * (1 + Amount7.Second). Example: offset_y 200, Second 0 and y 250 give
                // cy 50, while Second -1 makes cy equal to y.
                double cy = -offset_y + ((-offset_y) * Amount7.Second) + (y * (ymax - ymin)) / selh;
                // An exact zero is moved to 0.01, so the start point never sits exactly on the
                // axis.
                if (cy == 0) cy = 0.01;

                // Cancellation is checked once per row, so a cancel stops the rectangle without a
                // test on every pixel.
                if (IsCancelRequested) return;
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    // Same mapping horizontally, using Amount7.First.
                    double cx = -offset_x + ((-offset_x) * Amount7.First) + (x * (xmax - xmin)) / selw;
                    if (cx == 0) cx = 0.01;

                    xnew = cx;
                    ynew = cy;
                    ff = 0;
                    for (i = 0; i <= max; ++i)
                    {
                        // With Amount9 at 0 the coordinates pass through unchanged. Otherwise i %
                        // Amount9 equal to 1 negates both, a remainder above 1 passes them
                        // through, and 0 swaps x and y. Example: Amount9 3 gives swap, negate,
                        // pass, repeating, and Amount9 1 swaps on every pass.
                        if (Amount9 < 1)
                        {
                            sigox = xnew;
                            sigoy = ynew;
                        }
                        else
                        {
                            if (i % Amount9 == 1)
                            {
                                sigox = -xnew;
                                sigoy = -ynew;
                            }
                            else if (i % Amount9 > 1)
                            {
                                sigox = xnew;
                                sigoy = ynew;
                            }
                            else
                            {
                                sigoy = xnew;
                                sigox = ynew;
                            }
                        }

                        // Formulas 0 to 3 always use their own branch. Chaos values 4 to 7 pick
                        // the branch by ff, and when ff is 4 or more no branch matches, so ax and
                        // by keep the previous step's values.
                        if (Amount4 == 0 || (Amount4 > 3 && ff == 0))
                        {
                            ax = (double)(Math.Cos(sigoy / scale));
                            by = (double)(Math.Sin(sigox / scale));
                        }
                        else if (Amount4 == 1 || (Amount4 > 3 && ff == 1))
                        {
                            ax = (double)(Math.Sin(sigoy / scale));
                            by = (double)(Math.Cos(sigox / scale));
                        }
                        else if (Amount4 == 2 || (Amount4 > 3 && ff == 2))
                        {
                            ax = (double)(Math.Tan(sigoy / scale));
                            by = (double)(Math.Tan(sigox / scale));
                        }
                        else if (Amount4 == 3 || (Amount4 > 3 && ff == 3))
                        {
                            ax = (double)(Math.Atan(sigoy / scale));
                            by = (double)(Math.Atan(sigox / scale));
                        }

                        // A zero divisor is skipped, and the coordinate falls back to the jiggle
                        // value alone.
                        if (ax == 0)
                        {
                            xnew = xjiggle;
                        }
                        else
                        {
                            xnew = ((sigox / ax) + xjiggle);
                        }
                        if (by == 0)
                        {
                            ynew = yjiggle;
                        }
                        else
                        {
                            ynew = ((sigoy / by) + yjiggle);
                        }
                        // ff counts from 0 to Amount4 and then wraps to 0. Example: Chaos2,
                        // ordinal 5, runs cos/sin, sin/cos, tan and atan, then two more steps that
                        // reuse the atan values.
                        ++ff;
                        if (ff > Amount4) { ff = 0; }
                        // Sum of absolute offsets from the jiggle point, equal to |sigox / ax| +
                        // |sigoy / by| when neither divisor was zero.
                        modulus2 = (Math.Abs(xnew - xjiggle) + Math.Abs(ynew - yjiggle));
                        // Exceeding Details stops the loop, leaving i as the escape step. With
                        // Details 0 the loop stops on the first step that has any nonzero offset.
                        if (modulus2 > Amount3)
                        {
                            break;
                        }
                    }

                    // A point that never escaped leaves i at 256. Such pixels on the centre column
                    // are drawn as step 0 instead.
                    if ((i > 255) && x == offset_x) i = 0;
                    // The grey level scales the step count by Level / 10 with integer division. At
                    // Level 100, i 20 gives 200, and i 30 clamps to 255.
                    byte v = Int32Util.ClampToByte(i * Amount6 / 10);
                    // Palette modes pass i * Level / 100 to the helpers. At Level 100 that is i
                    // itself, so a full colour cycle spans about 20 steps.
                    if (Amount8 == 0) { dst[x, y] = ColorBgra.FromBgr(v, v, v); } else if (Amount8 == 1) { dst[x, y] = DoubleToColorSin(i * Amount6 / 100.0); } else if (Amount8 == 2) { dst[x, y] = DoubleToColorCos(i * Amount6 / 100.0); } else { dst[x, y] = DoubleToColorTan(i * Amount6 / 100.0); }
                    
                }
            }
        }
    }
}
