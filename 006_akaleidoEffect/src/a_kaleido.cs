/*
 * A Paint.NET distort effect builds a kaleidoscope by mapping each destination pixel back to a
 * source pixel. OnCreatePropertyCollection defines eleven settings and OnCreateConfigUI labels
 * them. OnSetRenderInfo copies the token values into fields before rendering. OnRender passes each
 * region to Render, which turns the pixel into polar form about the selection centre, folds the
 * angle into one wedge, converts it back, then shifts, reflects or wraps and zooms the point
 * before sampling through quality. Render stores src, width and height in fields that quality
 * reads, so quality relies on Render having set them first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace a_kaleidoEffect
{
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return "Fenletec";
            }
        }

        public string Copyright
        {
            get
            {
                // Takes element [0] of the attribute array, so the assembly must carry an
                // AssemblyCopyrightAttribute or this getter throws.
                return ((AssemblyCopyrightAttribute)base.GetType().Assembly.GetCustomAttributes((typeof(AssemblyCopyrightAttribute)), false)[0]).Copyright;
            }
        }

        public string DisplayName
        {
            get
            {
                return ((AssemblyProductAttribute)base.GetType().Assembly.GetCustomAttributes((typeof(AssemblyProductAttribute)), false)[0]).Product;
            }
        }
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
                return new Uri("https://plugins.example/effects");
            }
        }
    }

    /// <summary>
    /// Links this effect to the PluginSupportInfo class above so the host can show its metadata.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "a_kaleido")]
    public class a_kaleidoEffectPlugin : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "Advanced Kaleidoscope";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                // Loads the embedded resource "advkal.png", resolved against this type's
                // namespace, and builds a new Bitmap on every call.
                return new Bitmap(typeof(a_kaleidoEffectPlugin), "advkal.png");
            }
        }

        /// <summary>
        /// Keys that tie together the property collection, the config UI and the token read in
        /// OnSetRenderInfo; the trailing comments give each key's role.
        /// </summary>
        public enum PropertyNames
        {
            Amount1,  // Preview
            Amount2,  // Pieces
            Amount3,  // Source Rotate
            Amount4,  // Source Zoom
            Amount5,  // Piece
            Amount6,  // X reflect Zoom
            Amount7,  // Y reflect Zoom
            Amount8,  // Reflect Piece
            Amount9,  // Dest Zoom
            Amount10, // Wrapping settings
            Amount11  // Quality
        }

        /// <summary>
        /// Defaults match those in OnCreatePropertyCollection and are overwritten in
        /// OnSetRenderInfo before any render.
        /// </summary>
        bool Amount1 = false;
        int Amount2 = 6;
        int Amount3 = 0;
        double Amount4 = 1;
        Pair<double, double> Amount5 = Pair.Create(0.0, 0.0);
        double Amount6 = 1;
        double Amount7 = 1;
        Pair<double, double> Amount8 = Pair.Create(0.0, 0.0);
        double Amount9 = 1;
        int Amount11 = 2;

        /// <summary>
        /// Eight wrap modes whose ordinals 0..7 are stored in the Amount10 byte and decoded in
        /// Render.
        /// </summary>
        public enum Amount10Options
        {
            Amount10Option1,
            Amount10Option2,
            Amount10Option3,
            Amount10Option4,
            Amount10Option5,
            Amount10Option6,
            Amount10Option7,
            Amount10Option8
        }
        /// <summary>
        /// Set by Render. Here width and height hold the last valid index of the working area (size
        /// minus one), which quality uses as its clamp limits.
        /// </summary>
        Surface src;
        int width, height;
        byte Amount10 = (byte)Amount10Options.Amount10Option1; // [0,7] Wrap settings

        /// <summary>
        /// Registers the effect under the Distort submenu as configurable, so the host shows the
        /// dialog built below.
        /// </summary>
        public a_kaleidoEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuNames.Distort, EffectFlags.Configurable)
        {
        }

        /// <summary>
        /// Ranges: pieces 1..20, rotation -180..180 degrees, both zooms 0.2..7, reflect sizes
        /// 0.01..1, both vectors -1..1 per axis, quality 1..6.
        /// </summary>
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            props.Add(new BooleanProperty(PropertyNames.Amount1, false));
            props.Add(new Int32Property(PropertyNames.Amount2, 6, 1, 20));
            props.Add(new Int32Property(PropertyNames.Amount3, 0, -180, 180));
            props.Add(new DoubleProperty(PropertyNames.Amount4, 1, 0.2, 7));
            props.Add(new DoubleVectorProperty(PropertyNames.Amount5, Pair.Create(0.0, 0.0), Pair.Create(-1.0, -1.0), Pair.Create(1.0, 1.0)));
            props.Add(new DoubleProperty(PropertyNames.Amount6, 1, 0.01, 1));
            props.Add(new DoubleProperty(PropertyNames.Amount7, 1, 0.01, 1));
            props.Add(new DoubleVectorProperty(PropertyNames.Amount8, Pair.Create(0.0, 0.0), Pair.Create(-1.0, -1.0), Pair.Create(1.0, 1.0)));
            props.Add(new DoubleProperty(PropertyNames.Amount9, 1, 0.2, 7));
            props.Add(StaticListChoiceProperty.CreateForEnum<Amount10Options>(PropertyNames.Amount10, Amount10Options.Amount10Option1, false));
            props.Add(new Int32Property(PropertyNames.Amount11, 2, 1, 6));

            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = PropertyBasedEffect.CreateDefaultConfigUI(props);

            // An empty display name leaves the checkbox labelled only by its description text.
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.Description, "Preview Polygon v0");

            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Pieces");

            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Source Rotate");

            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Source Zoom");
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Kaleidoscope Piece");
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.UpDownIncrementY, 0.01);
            // Shows the source image behind the vector control, so the user picks the piece offset
            // over the picture; each axis value -1..1 becomes a pixel offset in Render.
            Surface surface = this.EnvironmentParameters.SourceSurface;
            Bitmap bitmap = surface.CreateAliasedBitmap();
            ImageResource background = ImageResource.FromImage(bitmap);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.StaticImageUnderlay, background);

            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "X reflect");
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, "Y reflect");
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, "Reflecting Piece");
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.UpDownIncrementY, 0.01);
            // Same underlay for the reflecting-piece vector.
            Surface surface2 = this.EnvironmentParameters.SourceSurface;
            Bitmap bitmap2 = surface2.CreateAliasedBitmap();
            ImageResource background2 = ImageResource.FromImage(bitmap2);
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.StaticImageUnderlay, background2);

            configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, "Dest Zoom");
            configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.DisplayName, "Wrap Settings");
            // Gives each wrap mode its label; the option order here must match the decoding in
            // Render.
            PropertyControlInfo ddWrapper = configUI.FindControlForPropertyName(PropertyNames.Amount10);
            ddWrapper.SetValueDisplayName(Amount10Options.Amount10Option1, "Reflect All");
            ddWrapper.SetValueDisplayName(Amount10Options.Amount10Option2, "Wrap Pieces");
            ddWrapper.SetValueDisplayName(Amount10Options.Amount10Option3, "Wrap X Reflect");
            ddWrapper.SetValueDisplayName(Amount10Options.Amount10Option4, "Wrap Y Reflect");
            ddWrapper.SetValueDisplayName(Amount10Options.Amount10Option5, "Wrap Pieces + X Reflect");
            ddWrapper.SetValueDisplayName(Amount10Options.Amount10Option6, "Wrap Pieces + Y Reflect");
            ddWrapper.SetValueDisplayName(Amount10Options.Amount10Option7, "Wrap X Reflect + Y Reflect");
            ddWrapper.SetValueDisplayName(Amount10Options.Amount10Option8, "Wrap All");

            configUI.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.DisplayName, "Quality v0");

            return configUI;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // Copies every setting into fields so Render reads plain values and not the token.
            Amount1 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount1).Value;
            Amount2 = newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value;
            Amount3 = newToken.GetProperty<Int32Property>(PropertyNames.Amount3).Value;
            Amount4 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount4).Value;
            Amount5 = newToken.GetProperty<DoubleVectorProperty>(PropertyNames.Amount5).Value;
            Amount6 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount6).Value;
            Amount7 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount7).Value;
            Amount8 = newToken.GetProperty<DoubleVectorProperty>(PropertyNames.Amount8).Value;
            Amount9 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount9).Value;
            // The choice value is the enum itself; casting through int gives its ordinal 0..7 as a
            // byte.
            Amount10 = (byte)(int)(newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount10).Value);
            Amount11 = newToken.GetProperty<Int32Property>(PropertyNames.Amount11).Value;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Change the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = "Advanced Kaleidoscope";

            base.OnCustomizeConfigUIWindowProperties(props);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // An empty batch does nothing; otherwise each rectangle from startIndex is rendered in
            // turn.
            if (length == 0) return;
            for (int i = startIndex; i < (startIndex + length); ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }
        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            this.src = src;
            // Rotate the input around the center creating the illusion of a kaleidoscope
            ColorBgra CurrentPixel;
            // Dynamic center
            Rectangle selection = this.EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            // Centre of the selection bounds; a selection from Left 100 to Right 300 gives cx 200.
            int cx = ((selection.Right - selection.Left) / 2) + selection.Left;
            int cy = ((selection.Bottom - selection.Top) / 2) + selection.Top;
            int X = 0;
            int Y = 0;
            // The working size is twice the centre coordinate, measured from the image origin, not
            // the selection's own width, and never more than the image size. A selection spanning
            // 100..300 gives cx 200 and width 400.
            int width = Math.Min(cx * 2, src.Width);
            int height = Math.Min(cy * 2, src.Height);
            // Fields keep the last index (width - 1), which quality uses to clamp its neighbour
            // samples.
            this.width = width - 1;
            this.height = height - 1;
            double r = 0;
            double theta = 0;
            double Angle2, Angle3;
            bool Preview = Amount1;
            int Parts = Amount2;
            int SourceRotate = Amount3;
            double SourceSize = Amount4;
            // Offsets span at most half the working size each way; width 400 with First 0.5 gives
            // (399 * 0.5) / 2 = 99.75, truncated to 99.
            int SourceXOffset = (int)(((width - 1) * Amount5.First) / 2);
            int SourceYOffset = (int)(((height - 1) * Amount5.Second) / 2);
            double XReflectSize = Amount6;
            double YReflectSize = Amount7;
            int YReflectXOffset = (int)(((width - 1) * Amount8.First) / 2);
            int YReflectYOffset = (int)(((height - 1) * Amount8.Second) / 2);
            double DestSize = Amount9;
            byte Wrapping = Amount10;
            int Quality = Amount11;

            // Decode wrap setting
            bool WrapXR = false;
            bool WrapPieces = false;
            bool WrapYR = false;
            // Ordinal 0 leaves all three flags false, so every stage reflects; values 1..7 turn on
            // the combinations named in the dropdown.
            if (Wrapping == 1) WrapPieces = true;
            if (Wrapping == 2) WrapXR = true;
            if (Wrapping == 3) WrapYR = true;
            if (Wrapping == 4) { WrapPieces = true; WrapXR = true; }
            if (Wrapping == 5) { WrapPieces = true; WrapYR = true; }
            if (Wrapping == 6) { WrapXR = true; WrapYR = true; }
            if (Wrapping == 7) { WrapPieces = true; WrapXR = true; WrapYR = true; }

            // Each kaleidoscope piece is duplicated with a mirror 
            // (two parts is twice the number of pieces)
            int PartSize = Parts * 2;
            // Wedge angle is 360 / (2 * Parts), built in two steps because 360 / PartSize is
            // integer division. Parts 7 gives PartSize 14, 360 / 14 = 25 with remainder 10, and 25
            // + 10 / 14 is about 25.714, the exact wedge size.
            double Rotate = 360 / PartSize;
            double RotateOut = 360 % PartSize;
            Rotate += RotateOut / PartSize;
            int x1, y1;

            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    // Get polar coordinates of the destination point on the image
                    x1 = x - cx;
                    y1 = y - cy;
                    // Angle2 from Asin lies in -90..90 and Angle3 from Acos in 0..180; together
                    // they fix the quadrant without Atan2.
                    r = Math.Sqrt(Math.Pow(x1, 2) + Math.Pow(y1, 2));
                    Angle2 = Math.Asin(y1 / r) * 180 / Math.PI;
                    Angle3 = Math.Acos(x1 / r) * 180 / Math.PI;
                    // The result equals 180 minus the standard angle, taken mod 360, in 0..360.
                    // For x1 = 1, y1 = 1: Angle2 45, Angle3 45 < 90 gives 135. For x1 = 1, y1 =
                    // -1: 45 becomes 135, then -135, then 225.
                    theta = Math.Abs(Angle2);
                    if (Angle3 < 90) theta = 180 - theta;
                    if (Angle2 < 0) theta = -theta;
                    if (theta < 0) theta += 360;
                    if (!WrapPieces)
                    {
                        // Folding reflects alternate wedges, so neighbouring pieces are mirror
                        // images; with Rotate 30, theta 50 becomes 10.
                        theta = dmirror(theta, Rotate);
                    }
                    else
                    {
                        // Wrapping repeats a double-width wedge in 0..2 * Rotate without mirroring
                        // it.
                        theta %= (Rotate * 2);
                    }
                    // Apply rotation before scaling, though this anomaly is not visible most of the time
                    theta += SourceRotate; // Apply source rotation
                    theta /= 57.29577951308232; // 180 over pi (cos and sin need radians)
                    // DestSize above 1 samples further from the centre, which shrinks the pattern
                    // on screen.
                    r *= DestSize; // Apply destination scaling

                    // Get Cartesian coordinates from a polar point
                    X = cx + (int)(r * Math.Cos(theta));
                    Y = cy + (int)(r * Math.Sin(theta));
                    // Source position offset
                    X += SourceXOffset;
                    Y += SourceYOffset;
                    // Since some points are outside of the image and might be outside the source
                    //  because of zooming, they need to be mirrored back into the image, this is
                    //  also called reflection
                    // Get the reflecting piece
                    int xr, yr;
                    // Reflect period as a share of the working size; width 400 with XReflectSize
                    // 0.5 gives 199. Math.Max keeps it at least 1 so the mirror and modulo below
                    // never divide by zero.
                    xr = Math.Max(1, (int)((width - 1) * XReflectSize));
                    yr = Math.Max(1, (int)((height - 1) * YReflectSize));
                    if (!WrapXR)
                    {
                        // mirror folds a non-negative X into 0..xr. A negative X stays negative
                        // because C# % keeps the sign of the dividend, and the Abs step further
                        // down handles it. The Amount8 offset is added after folding.
                        X = mirror(X, xr) + YReflectXOffset;
                    }
                    else
                    {
                        // Wrap mode repeats instead of reflecting; here too a negative X keeps its
                        // sign.
                        X = (X % xr) + YReflectXOffset;
                    }
                    if (!WrapYR)
                    {
                        Y = mirror(Y, yr) + YReflectYOffset;
                    }
                    else
                    {
                        Y = (Y % yr) + YReflectYOffset;
                    }
                    // Apply source zooming
                    X = (int)(X * SourceSize);
                    Y = (int)(Y * SourceSize);

                    // Reflects a negative position across zero.
                    if (X <= 0)
                    { // Somehow the result was still a negative position, deal with it
                        X = Math.Abs(X);
                    }
                    if (Y <= 0)
                    {
                        Y = Math.Abs(Y);
                    }
                    // Second fold onto 0..width - 1. With width 400, X 450 mirrors to 798 - 450 =
                    // 348; in wrap mode it becomes 450 % 399 = 51.
                    if (X >= width)
                    {
                        if (!WrapXR)
                        {
                            X = mirror(X, width - 1);
                        }
                        else
                        {
                            X = X % (width - 1);
                        }
                    }
                    if (Y >= height)
                    {
                        if (!WrapYR)
                        {
                            Y = mirror(Y, height - 1);
                        }
                        else
                        {
                            Y = Y % (height - 1);
                        }
                    }
                    // Normal mode writes the averaged sample. Preview mode writes the source pixel
                    // at alpha 125 and copies src[X, Y] to dst[X, Y], so the sampled positions
                    // show solid over the faded image.
                    if (!Preview)
                    {
                        dst[x, y] = quality(X, Y, Quality);
                    }
                    else
                    {
                        CurrentPixel = src[x, y];
                        CurrentPixel.A = 125;
                        dst[x, y] = CurrentPixel;
                        CurrentPixel = src[X, Y];
                        dst[X, Y] = CurrentPixel;
                    }
                }
            }
        } // Render Function

        /// <summary>
        /// Triangle wave with period 2 * amt: with amt 30, both 50 and 70 map to 10. A negative num
        /// keeps its sign through % and is returned unchanged if it is not above amt.
        /// </summary>
        private double dmirror(double num, double amt)
        {
            // Mirroring function, reflects num off a point in amt
            // If you get a position in x > amt, the position this
            // function returns is the same as the position you would 
            // get by mirroring amt x times.
            double tempW = amt * 2;
            num %= tempW;
            if (num > amt)
                num = tempW - num;
            return num;
        }
        /// <summary>
        /// Integer version of dmirror with the same sign behaviour; Render applies Math.Abs
        /// afterwards to negative results.
        /// </summary>
        private int mirror(int num, int amt)
        {
            // Same as dmirror, just returns an integer instead
            int tempW = amt * 2;
            num %= tempW;
            if (num > amt)
                num = tempW - num;
            return num;
        }
        /// <summary>
        /// Averages nine samples: the point and its eight neighbours, spaced qual - 1 pixels apart.
        /// Neighbour indices are clamped to 0 and to the width and height fields. Quality 1 gives
        /// spacing 0, so all nine reads hit one pixel and the colour is unchanged; quality 3
        /// samples at plus or minus 2.
        /// </summary>
        private ColorBgra quality(int x, int y, int qual)
        {
            // Turns the 1..6 setting into a spacing of 0..5; the clamp keeps the spacing from
            // going negative.
            qual--;
            if (qual < 0) qual = 0;
            // Getting the current pixel
            ColorBgra CurrentPixel = src[x, y];
            ColorBgra BottomPixel = src[x, Math.Min(y + qual, height)];
            ColorBgra TopPixel = src[x, Math.Max(y - qual, 0)];
            ColorBgra RightPixel = src[Math.Min(x + qual, width), y];
            ColorBgra LeftPixel = src[Math.Max(x - qual, 0), y];
            ColorBgra BottomRightPixel = src[Math.Min(x + qual, width), Math.Min(y + qual, height)];
            ColorBgra TopRightPixel = src[Math.Min(x + qual, width), Math.Max(y - qual, 0)];
            ColorBgra BottomLeftPixel = src[Math.Max(x - qual, 0), Math.Min(y + qual, height)];
            ColorBgra TopLeftPixel = src[Math.Max(x - qual, 0), Math.Max(y - qual, 0)];
            // Setting the current pixel
            ColorBgra pixel = CurrentPixel;
            pixel.R = (byte)((CurrentPixel.R + BottomRightPixel.R + BottomPixel.R + BottomLeftPixel.R + LeftPixel.R + TopLeftPixel.R + TopPixel.R + TopRightPixel.R + RightPixel.R) / 9);
            pixel.G = (byte)((CurrentPixel.G + BottomRightPixel.G + BottomPixel.G + BottomLeftPixel.G + LeftPixel.G + TopLeftPixel.G + TopPixel.G + TopRightPixel.G + RightPixel.G) / 9);
            pixel.B = (byte)((CurrentPixel.B + BottomRightPixel.B + BottomPixel.B + BottomLeftPixel.B + LeftPixel.B + TopLeftPixel.B + TopPixel.B + TopRightPixel.B + RightPixel.B) / 9);
            return pixel;
        }
    }
}
