/*
 * Registers a configurable Distort effect for Paint.NET that remaps each pixel through polar
 * coordinates around the selection's center and fills it with an averaged source sample.
 * OnCreatePropertyCollection and OnCreateConfigUI describe six settings and their labels.
 * OnSetRenderInfo copies the chosen values into the Amount fields, which Render reads for each
 * rectangle that OnRender passes it. Render stores the source surface and the clamp limits in the
 * src, width and height fields before it calls quality, which reads them, so quality only works
 * when called from inside Render.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace a_rectangle_transformEffect
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "a_rectangle_transform")]
    public class a_rectangle_transformEffectPlugin : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "Cubic Transformation";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                return new Bitmap(typeof(a_rectangle_transformEffectPlugin), "cubtrans.png");
            }
        }

        /// <summary>
        /// Passing EffectFlags.Configurable makes Paint.NET show the dialog built by
        /// OnCreateConfigUI.
        /// </summary>
        public a_rectangle_transformEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuNames.Distort, EffectFlags.Configurable)
        {
        }

        public enum PropertyNames
        {
            Amount1, Amount2, Amount3, Amount4, Amount5, Amount6
        }

        /// <summary>
        /// Working copies of the settings, overwritten by OnSetRenderInfo; the initial values match
        /// the property defaults. Amount1 is 0 for Pyramid and 1 for Tube, and Amount2 is 0 for
        /// Concave and 1 for Convex, following enum order.
        /// </summary>
        byte Amount1 = 0;
        byte Amount2 = 0;
        double Amount3 = 2;
        Pair<double, double> Amount4 = Pair.Create(0.0, 0.0);
        double Amount5 = 1.0;
        int Amount6 = 2;

        public enum Amount1Options
        {
            Amount1Option1,
            Amount1Option2
        }
        public enum Amount2Options
        {
            Amount2Option1,
            Amount2Option2
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            props.Add(StaticListChoiceProperty.CreateForEnum<a_rectangle_transformEffectPlugin.Amount1Options>(PropertyNames.Amount1, a_rectangle_transformEffectPlugin.Amount1Options.Amount1Option1, false));
            props.Add(StaticListChoiceProperty.CreateForEnum<a_rectangle_transformEffectPlugin.Amount2Options>(PropertyNames.Amount2, a_rectangle_transformEffectPlugin.Amount2Options.Amount2Option1, false));
            // These ranges bound the values Render sees: intensity 0 to 5, zoom 0.05 to 5 and
            // quality 1 to 6. Each pan component runs from -1 to 1, as a fraction of the doubled
            // selection center.
            props.Add(new DoubleProperty(PropertyNames.Amount3, 2.0, 0.0, 5.0));
            props.Add(new DoubleVectorProperty(PropertyNames.Amount4, Pair.Create(0.0, 0.0), Pair.Create(-1.0, -1.0), Pair.Create(1.0, 1.0)));
            props.Add(new DoubleProperty(PropertyNames.Amount5, 1.0, 0.05, 5.0));
            props.Add(new Int32Property(PropertyNames.Amount6, 2, 1, 6));

            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Shape Type");
            PropertyControlInfo Amount1Control = configUI.FindControlForPropertyName(PropertyNames.Amount1);

            Amount1Control.SetValueDisplayName(a_rectangle_transformEffectPlugin.Amount1Options.Amount1Option1, "Pyramid");
            Amount1Control.SetValueDisplayName(a_rectangle_transformEffectPlugin.Amount1Options.Amount1Option2, "Tube");

            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Curve Type");
            PropertyControlInfo Amount2Control = configUI.FindControlForPropertyName(PropertyNames.Amount2);

            Amount2Control.SetValueDisplayName(a_rectangle_transformEffectPlugin.Amount2Options.Amount2Option1, "Concave");
            Amount2Control.SetValueDisplayName(a_rectangle_transformEffectPlugin.Amount2Options.Amount2Option2, "Convex");

            // Amount3
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Intensity");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            // Amount4
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Pan/Rotate");
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.UpDownIncrementY, 0.01);
            // The source image is drawn beneath the pan control so the user can place the pan
            // point over the picture.
            Surface input = this.EnvironmentParameters.SourceSurface;
            Bitmap bmp = input.CreateAliasedBitmap();
            ImageResource img = ImageResource.FromImage(bmp);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.StaticImageUnderlay, img);

            // Amount5
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Zoom");
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            // Amount6
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "Quality v0");

            return configUI;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
          // Enum values are unboxed to int and narrowed to byte; Render compares them against 0
          // and 1.
          Amount1 = (Byte)(int)((StaticListChoiceProperty)newToken.GetProperty(PropertyNames.Amount1)).Value;
          Amount2 = (Byte)(int)((StaticListChoiceProperty)newToken.GetProperty(PropertyNames.Amount2)).Value;
          Amount3 = ((DoubleProperty)newToken.GetProperty(PropertyNames.Amount3)).Value;
          Amount4 = ((DoubleVectorProperty)newToken.GetProperty(PropertyNames.Amount4)).Value;
          Amount5 = ((DoubleProperty)newToken.GetProperty(PropertyNames.Amount5)).Value;
          Amount6 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount6)).Value;


          base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
          // Change the effect's window title
          props[ControlInfoPropertyNames.WindowTitle].Value = "Cubic Transformation";
          base.OnCustomizeConfigUIWindowProperties(props);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
          if (length == 0) return;

            for (int i = startIndex; i < startIndex + length; ++i)
            {
                // Each rectangle is processed on its own, and Render recomputes the selection
                // geometry on every call.
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }


        /// <summary>
        /// Set by Render and read by quality; width and height are the largest x and y that quality
        /// may sample.
        /// </summary>
        Surface src;
        int width;
        int height;

        void Render(Surface dst, Surface src, Rectangle rect)
        {
            this.src = src;
            Rectangle selection = this.EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            // Integer midpoint of the selection bounds. For a selection from x 10 to 110 it is 60,
            // so full_x is 120, twice the center measured from the surface origin.
            int center_x = ((selection.Right - selection.Left) / 2) + selection.Left;
            int center_y = ((selection.Bottom - selection.Top) / 2) + selection.Top;
            int new_x = 0;
            int new_y = 0;
            int panx = 0;
            int pany = 0;
            int full_x = center_x * 2;
            int full_y = center_y * 2;

            byte amt1 = Amount1;
            byte amt2 = Amount2;
            double amt3 = Amount3;
            // Pan is a fraction of full size: with full_x 200 and a pan of 0.5, amt4x is 100,
            // which moves the pivot (where panx is zero) to center_x - 100.
            int amt4x = (int)(Amount4.First * full_x);
            int amt4y = (int)(Amount4.Second * full_y);
            double amt5 = Amount5;
            int amt6 = Amount6;

            // Upper clamp bounds for quality(); they come from the selection center, limited to
            // the surface size.
            width = Math.Min(full_x, src.Width) - 1;
            height = Math.Min(full_y, src.Height) - 1;

            double radius = 0;
            double radians = 0;

            // shape is the selection's aspect ratio, so center_y * shape equals center_x, and t *
            // shape converts a vertical distance to horizontal units.
            double shape = (double)center_x / (double)center_y;

            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    panx = x - center_x + amt4x;
                    pany = y - center_y + amt4y;

                    radius = Math.Sqrt(Math.Pow(panx, 2) + Math.Pow(pany, 2));

                    // degB and degC give the angle in degrees, and the steps below turn it into
                    // the angle of the point mirrored left to right about the pivot, in 0 to 360.
                    // For example, panx 10 and pany 0 give 180, panx -10 and pany 0 give 0, and
                    // panx 10 and pany -10 give 225.
                    double degB = Math.Asin((double)pany / radius) * 180 / Math.PI;
                    double degC = Math.Acos((double)panx / radius) * 180 / Math.PI;

                    radians = Math.Abs(degB);

                    if (degC < 90)
                    {
                        radians = 180 - radians;
                    }

                    if (degB < 0)
                    {
                        radians = -1 * radians;
                    }

                    if (radians < 0)
                    {
                        radians += 360;
                    }

                    // s and t measure from the selection center, not from the panned pivot, so the
                    // shape profile stays fixed while panning.
                    double s = Math.Abs(center_x - x);
                    double t = Math.Abs(center_y - y);
                    double test = t * shape;
                    double p;

                    // s < test holds when s / center_x < t / center_y, which puts the pixel in the
                    // top or bottom triangle cut by the diagonals. Concave uses the first formula
                    // there and Convex swaps the two; a point exactly on a diagonal gets the
                    // average of both.
                    if (s < test && amt2 == 0 || s > test && amt2 == 1)
                    {
                        // With center_x 100, center_y 50, s 20 and t 30, test is 60, so Concave
                        // gives p = sqrt(400 + 10000), about 102.
                        p = Math.Sqrt(Math.Pow(s, 2) + Math.Pow(center_y * shape, 2));
                    }
                    else if (s > test && amt2 == 0 || s < test && amt2 == 1)
                    {
                        p = Math.Sqrt(Math.Pow(center_x, 2) + Math.Pow(t * shape, 2));
                    }
                    else
                    {
                        p = (Math.Sqrt(Math.Pow(s, 2) + Math.Pow(center_y * shape, 2)) + Math.Sqrt(Math.Pow(center_x, 2) + Math.Pow(t * shape, 2))) / 2;
                    }

                    // r is center_x times √2, about 141 in that example; for pixels inside the
                    // selection, p stays between center_x and r.
                    double r = Math.Sqrt(Math.Pow(center_x, 2) + Math.Pow(center_y * shape, 2));
                    double prod;

                    // Pyramid takes r / p, which runs from 1 to √2 inside the selection, and Tube
                    // takes p / r, from 1/√2 to 1; in the example, Pyramid gives about 1.387.
                    if (amt1 == 0)
                    {
                        prod = r / p;
                    }
                    else
                    {
                        prod = p / r;
                    }

                    double x1 = amt3;

                    // Intensity is the exponent: with 1.387 and intensity 2 the radius is divided
                    // by about 1.92, then scaled by p / center_x (1.02) and by zoom. Intensity 0
                    // leaves only the p / center_x and zoom factors.
                    radius /= Math.Pow(prod, x1);
                    radius *= p / center_x;
                    radius *= amt5;
                    
                    // Converts the angle from degrees to radians for Math.Cos and Math.Sin.
                    radians /= 180 / Math.PI;



                    // The sample point is placed around the unpanned selection center, so panning
                    // changes the angle and distance used but not this reference point.
                    new_x = center_x + (int)(radius * Math.Cos(radians));
                    new_y = center_y + (int)(radius * Math.Sin(radians));

                    // Negative coordinates reflect across zero, so -5 becomes 5.
                    if (new_x < 0) new_x = Math.Abs(new_x);
                    if (new_y < 0) new_y = Math.Abs(new_y);

                    // Coordinates past the far edge fold back through mirror(); the limit is full
                    // - 1, derived from the selection center; past the surface they stop at its edge.
                    if (new_x >= full_x) new_x = mirror(new_x, full_x - 1);
                    if (new_y >= full_y) new_y = mirror(new_y, full_y - 1);
                    if (new_x > src.Width - 1) new_x = src.Width - 1;
                    if (new_y > src.Height - 1) new_y = src.Height - 1;

                    dst[x, y] = quality(new_x, new_y, amt6);
                }
            }
        }

        /// <summary>
        /// Folds num into 0..amt by bouncing off both ends with period 2 * amt; with amt 99, 120
        /// becomes 78 and 250 becomes 52.
        /// </summary>
        int mirror(int num, int amt)
        {
            int z = amt * 2;

            num = num % z;

            if (num > amt)
            {
                num = z - num;
            }

            return num;
        }

        /// <summary>
        /// Averages nine source samples at an offset of qual - 1 in each direction, clamped to 0
        /// and to the width and height limits that Render stored. Quality 1 samples the same pixel
        /// nine times and returns it unchanged, and quality 2 averages the 3×3 block. Quality 4
        /// uses an offset of 3 and skips the pixels in between.
        /// </summary>
        ColorBgra quality(int x, int y, int qual)
        {
            qual--;

            if (qual < 0)
            {
                qual = 0;
            }

            ColorBgra c5 = src[x, y];
            ColorBgra c2 = src[x, Math.Min(y + qual, height)];
            ColorBgra c6 = src[Math.Min(x + qual, width), Math.Min(y + qual, height)];
            ColorBgra c1 = src[x, Math.Max(y - qual, 0)];
            ColorBgra c7 = src[Math.Min(x + qual, width), Math.Max(y - qual, 0)];
            ColorBgra c3 = src[Math.Max(x - qual, 0), Math.Min(y + qual, height)];
            ColorBgra c9 = src[Math.Max(x - qual, 0), Math.Max(y - qual, 0)];
            ColorBgra c4 = src[Math.Max(x - qual, 0), y];
            ColorBgra c8 = src[Math.Min(x + qual, width), y];

            // Only R, G and B are replaced, so alpha stays that of the center sample. Integer
            // division truncates, and the sum of nine bytes, at most 2295, fits in an int.
            ColorBgra color = c5;

            color.R = (byte)((c5.R + c6.R + c2.R + c3.R + c4.R + c9.R + c1.R + c7.R + c8.R) / 9);
            color.G = (byte)((c5.G + c6.G + c2.G + c3.G + c4.G + c9.G + c1.G + c7.G + c8.G) / 9);
            color.B = (byte)((c5.B + c6.B + c2.B + c3.B + c4.B + c9.B + c1.B + c7.B + c8.B) / 9);

            return color;
        }
    }
}
