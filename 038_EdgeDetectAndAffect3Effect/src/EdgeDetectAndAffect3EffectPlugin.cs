/*
 * Implements a Paint.NET effect that marks a pixel as an edge when it differs enough from a nearby
 * sample taken at a random offset. OnCreatePropertyCollection and OnCreateConfigUI define eight
 * settings and their labels. OnSetRenderInfo copies the chosen values into the Amount fields, and
 * OnRender passes them on to Render one rectangle at a time. Render paints a background for each
 * pixel while recording edge coordinates, then, once the whole rectangle is scanned, paints each
 * recorded coordinate in a contrasting color. Because the offsets are random, running it twice on
 * the same image can give different edges.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.Drawing;
using EdgeDetectAndAffect3Effect;
using PaintDotNet.IndirectUI;

namespace EdgeDetectAndAffect3Effect
{
    /// <summary>
    /// Links the effect to PluginSupportInfo, which supplies its author, version and website
    /// details.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Edge Detect (fuzzy)")]
    public class EdgeDetectAndAffect3EffectPlugin : PropertyBasedEffect
    {
        public static string StaticName

        {

            get { return "Edge Detect (fuzzy)"; }

        }



        public static Image StaticIcon

        {

            // The Bitmap(Type, string) constructor loads a resource embedded in the assembly and
            // scoped to this class's namespace, and a new Bitmap is built on every read.
            get { return new Bitmap(typeof(EdgeDetectAndAffect3EffectPlugin), "EdgeDetectRandomIco.png"); }

        }



        /// <summary>
        /// These keys tie together each property in the collection, its dialog control and the
        /// value read back in OnSetRenderInfo.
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

            Amount8

        }



        // knobs on the page

        private double Amount1 = 1.0;

        private int Amount2 = 3;

        /// <summary>
        /// Holds the background choice as an Amount3Options index: 0 paints black, 1 paints
        /// transparent, 2 copies the source pixel.
        /// </summary>
        private byte Amount3;

        /// <summary>
        /// This is the minimum intensity difference, from 0 to 1, that marks an edge; Render skips
        /// the intensity test when the value is 1.
        /// </summary>
        private double Amount4 = 0.10;

        /// <summary>
        /// These are the red, green, blue and alpha thresholds, each from 0 to 255; at 255 that
        /// channel's test is skipped.
        /// </summary>
        private double Amount5 = 255;

        private double Amount6 = 255;

        private double Amount7 = 255;

        private double Amount8 = 255;





        /// <summary>
        /// Registers the effect under the Stylize submenu, and the Configurable flag makes it show
        /// a settings dialog before rendering.
        /// </summary>
        public EdgeDetectAndAffect3EffectPlugin()

            : base(StaticName, StaticIcon, SubmenuNames.Stylize, EffectFlags.Configurable)

        {

        }



        protected override PropertyCollection OnCreatePropertyCollection()

        {

            List<Property> props = new List<Property>();



            // The sampling range may be negative, which only mirrors the random offset because it
            // scales both cosine and sine.
            props.Add(new DoubleProperty(PropertyNames.Amount1, 1, -10, 10));

            // This is the number of random samples taken per pixel, from 1 to 10.
            props.Add(new Int32Property(PropertyNames.Amount2, 3, 1, 10));

            // Default index 0 selects the first enum member, the black background.
            props.Add(StaticListChoiceProperty.CreateForEnum<Amount3Options>(PropertyNames.Amount3, 0, false));

            props.Add(new DoubleProperty(PropertyNames.Amount4, 0.1, 0.0, 1.0));

            props.Add(new DoubleProperty(PropertyNames.Amount5, 255.0, 0.0, 255.0));

            props.Add(new DoubleProperty(PropertyNames.Amount6, 255.0, 0.0, 255.0));

            props.Add(new DoubleProperty(PropertyNames.Amount7, 255.0, 0.0, 255.0));

            props.Add(new DoubleProperty(PropertyNames.Amount8, 255.0, 0.0, 255.0));



            return new PropertyCollection(props);

        }



        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)

        {

            // Builds the default controls from the property collection and then replaces their
            // labels and step sizes.
            ControlInfo configUI = CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Sampling range");

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderSmallChange, 0.25);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.IncrementSmallChange, 0.05);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DecimalPlaces, 0.01);



            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Quality");



            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Background Color");

            // Gives each background option a readable label in the dialog's list.
            PropertyControlInfo colorControl = configUI.FindControlForPropertyName(PropertyNames.Amount3);

            colorControl.SetValueDisplayName(Amount3Options.Amount3Option1, "Black");

            colorControl.SetValueDisplayName(Amount3Options.Amount3Option2, "Transparent, no image");

            colorControl.SetValueDisplayName(Amount3Options.Amount3Option3, "Transparent, with image");



            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Intensity threshold");

            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderSmallChange, 0.25);

            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.IncrementSmallChange, 0.05);

            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DecimalPlaces, 0.01);

             

            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Red threshold");

            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.SliderSmallChange, 0.25);

            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.IncrementSmallChange, 0.05);

            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DecimalPlaces, 0.01);



            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "Green threshold");

            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.SliderSmallChange, 0.25);

            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.IncrementSmallChange, 0.05);

            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DecimalPlaces, 0.01);



            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, "Blue threshold");

            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.SliderSmallChange, 0.25);

            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.IncrementSmallChange, 0.05);

            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DecimalPlaces, 0.01);



            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, "Alpha threshold");

            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.SliderSmallChange, 0.25);

            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.IncrementSmallChange, 0.05);

            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DecimalPlaces, 0.01);



            return configUI;

        }



        /// <summary>
        /// Runs before rendering, so Render reads plain fields rather than looking up the token
        /// once per pixel.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken,

                                                RenderArgs dstArgs, RenderArgs srcArgs)

        {

            Amount1 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount1).Value;

            Amount2 = newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value;

            // The choice arrives as a boxed enum value; casting to int and then to byte yields 0,
            // 1 or 2, the numbers Render compares against.
            Amount3 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount3).Value;

            Amount4 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount4).Value;

            Amount5 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount5).Value;

            Amount6 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount6).Value;

            Amount7 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount7).Value;

            Amount8 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount8).Value;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);

        }



        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)

        {

            // Change the effect's window title

            props[ControlInfoPropertyNames.WindowTitle].Value = "Fuzzy Edge Detect";



            base.OnCustomizeConfigUIWindowProperties(props);

        }



        /// <summary>
        /// Each rectangle in the slice from startIndex to startIndex + length is rendered on its
        /// own, so edge lists never span rectangles.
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
        /// Scans one rectangle, writes the background for each pixel and collects edge coordinates,
        /// then paints those edges over the background.
        /// </summary>
        void Render(Surface dst, Surface src, Rectangle rect)

        {

            ColorBgra CurrentPixel = ColorBgra.White;

            ColorBgra SamplePixel;

            ColorBgra SamplePixel2;



            // Creates a new generator for each rectangle.
            Random Randomize = new Random();

            // EdgeX and EdgeY are parallel lists, where entry k of each forms one coordinate; a
            // pixel can appear many times, once per test passed in each sample.
            List<int> EdgeX = new System.Collections.Generic.List<int>();

            List<int> EdgeY = new System.Collections.Generic.List<int>();



            // Float counters can be passed straight to bilinear sampling and have the random
            // fractional offset added to them.
            for (float y = rect.Top; y < rect.Bottom; y++)

            {

                // Cancellation is checked once per row, so a stopped render leaves the rest of the
                // rectangle and its edges unpainted.
                if (IsCancelRequested) return;

                for (float x = rect.Left; x < rect.Right; x++)

                {

                    // Every sample can record the pixel again and rewrites the same background
                    // value.
                    for (int i = 0; i < Amount2; i++)

                    {

                        CurrentPixel = src[(int)x, (int)y];



                        // compare current pixel to a random point on a circle of the sampling range

                        double randomx = Math.Cos(Randomize.NextDouble() * 2 * Math.PI) * Amount1;

                        // Each offset stays within the absolute value of Amount1; for example,
                        // with Amount1 = 2, angles 0 and π/2 give an offset of (2, 2).
                        double randomy = Math.Sin(Randomize.NextDouble() * 2 * Math.PI) * Amount1;



                        // Clamped sampling reads the nearest in-bounds pixels when an offset
                        // points outside the image, so border pixels still get a sample.
                        SamplePixel = src.GetBilinearSampleClamped(x, y);

                        SamplePixel2 = src.GetBilinearSampleClamped(x + (float)randomx, y + (float)randomy);



                        // check for edges and remember the edge pixel

                        if (Amount4 < 1 && Math.Abs(SamplePixel.GetIntensity() - SamplePixel2.GetIntensity()) > Amount4)

                        {

                            // GetIntensity returns a value from 0 to 1, so with a threshold of
                            // 0.1, intensities 0.50 and 0.35 differ by 0.15 and record this pixel.
                            EdgeX.Add((int)x);

                            EdgeY.Add((int)y);

                        }



                        // Subtracting two bytes gives an int, so the difference runs from 0 to
                        // 255; for example, R values 200 and 120 differ by 80, which exceeds a
                        // threshold of 50.
                        if (Amount5 < 255 && Math.Abs(SamplePixel.R - SamplePixel2.R) > Amount5)

                        {

                            EdgeX.Add((int)x);

                            EdgeY.Add((int)y);

                        }



                        if (Amount6 < 255 && Math.Abs(SamplePixel.G - SamplePixel2.G) > Amount6)

                        {

                            EdgeX.Add((int)x);

                            EdgeY.Add((int)y);

                        }



                        if (Amount7 < 255 && Math.Abs(SamplePixel.B - SamplePixel2.B) > Amount7)

                        {

                            EdgeX.Add((int)x);

                            EdgeY.Add((int)y);

                        }



                        if (Amount8 < 255 && Math.Abs(SamplePixel.A - SamplePixel2.A) > Amount8)

                        {

                            EdgeX.Add((int)x);

                            EdgeY.Add((int)y);

                        }



                        // draw background

                        if (Amount3 == 0)

                        {

                            dst[(int)x, (int)y] = ColorBgra.Black;

                        }

                        else if (Amount3 == 1)

                        {

                            dst[(int)x, (int)y] = ColorBgra.Transparent;

                        }

                        else if (Amount3 == 2)

                        {

                            // Copying the source pixel keeps the image visible underneath the edge
                            // marks.
                            dst[(int)x, (int)y] = CurrentPixel;

                        }

                    }

                }

            }



            // make all the edge pixels

            for (int CurrentPoint = 0; CurrentPoint <  EdgeX.Count; CurrentPoint++)

            {

                // Edges are drawn only after the scan, so no later background write can cover
                // them; they are white on a black background and black otherwise, and every
                // coordinate lies inside the current rectangle.
                if (Amount3 == 0)

                {

                    dst[EdgeX[CurrentPoint], EdgeY[CurrentPoint]] = ColorBgra.White;

                }

                else

                {

                    dst[EdgeX[CurrentPoint], EdgeY[CurrentPoint]] = ColorBgra.Black;

                }

            }



        }



        /// <summary>
        /// The declaration order gives the indices 0, 1 and 2 that Render tests Amount3 against.
        /// </summary>
        public enum Amount3Options

        {

            Amount3Option1,

            Amount3Option2,

            Amount3Option3

        }

    }

}
