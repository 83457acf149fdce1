/*
 * Implements a Paint.NET distortion effect that remaps each destination pixel through polar
 * coordinates around the selection centre, giving a tunnel-like warp of the source image. Seven
 * values are declared in OnCreatePropertyCollection, labelled in OnCreateConfigUI, and copied into
 * the Amount fields by OnSetRenderInfo before rendering. OnRender passes each region of interest
 * to Render. Render turns each pixel's offset from the centre into an angle and an inverted
 * radius, scales them into source coordinates, folds those back into the image with mirror, and
 * samples through quality. Render stores the source surface and its last usable indices in fields
 * that quality reads, so quality relies on Render having set them first.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;



namespace __polar_tunnelEffect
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
                // Takes the first AssemblyCopyrightAttribute found on the assembly, so the
                // assembly has to carry one for this getter to return a value.
                return ((AssemblyCopyrightAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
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
                return new Uri("https://github.com/Fenletec23/Paint.net-Plugins");
            }
        }
    }
    /// <summary>
    /// Ties the effect to the metadata class above.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "__polar_tunnel")]
    public class __polar_tunnelEffectPlugin : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "Polar Singularity";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                // Loads the menu icon from a manifest resource named relative to this type's
                // namespace.
                return new Bitmap(typeof(__polar_tunnelEffectPlugin), "singularity.png");
            }
        }

        const double Amount1Default2 = 2;
        
        const double Amount2Default3 = 0.5;

        const double Amount3Default4 = 0.33;

        const int Amount4Default5 = 0;

        const double Amount5Default6 = 2.0;

        const int Amount7D8 = 2;

        /// <summary>
        /// Working copies of the dialog values; OnSetRenderInfo overwrites them from the token
        /// before rendering, so these initial values only hold until then.
        /// </summary>
        private double Amount1 = Amount1Default2;
        private double Amount2 = Amount2Default3;
        private double Amount3 = Amount3Default4;
        private int Amount4 = Amount4Default5;
        private double Amount5 = Amount5Default6;
        private Pair<double, double> Amount6 = Pair.Create<double, double>(0.0, 0.0);
        private int Amount7 = Amount7D8;

        /// <summary>
        /// Each key names one property in OnCreatePropertyCollection and the matching control in
        /// OnCreateConfigUI.
        /// </summary>
        public enum PropertyNames
        {
            Amount1,
            Amount2,
            Amount3,
            Amount4,
            Amount5,
            Amount6,
            Amount7
        }

        public __polar_tunnelEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuNames.Distort, EffectFlags.Configurable)
        {
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            // Intensity from 1 to 3 is an exponent in Render; at exactly 1 the radius term becomes
            // the constant 1 for every pixel.
            props.Add(new DoubleProperty(PropertyNames.Amount1, Amount1Default2, 1, 3));
            props.Add(new DoubleProperty(PropertyNames.Amount2, Amount2Default3, 0.01, 5));
            props.Add(new DoubleProperty(PropertyNames.Amount3, Amount3Default4, 0.01, 3));
            // Rotation in whole degrees, added to the angle before the modulo in Render.
            props.Add(new Int32Property(PropertyNames.Amount4, Amount4Default5, -180, 180));
            props.Add(new DoubleProperty(PropertyNames.Amount5, Amount5Default6, 0.1, 10));
            // Pan is a pair in [-1, 1] on each axis; Render multiplies it by the source span to
            // get the centre's pixel offset.
            props.Add(new DoubleVectorProperty(PropertyNames.Amount6, Pair.Create<double, double>(0.0, 0.0), Pair.Create<double, double>(-1.0, -1.0), Pair.Create<double, double>(1.0, 1.0)));
            // Quality from 1 to 5 sets the neighbour spacing in quality to the level minus one, so
            // 1 means no blur.
            props.Add(new Int32Property(PropertyNames.Amount7, Amount7D8, 1, 5));

            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Intensity");
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Complexity");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Source Zoom//");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Source Rotate");

            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Destination Zoom");
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "Destination Pan");
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.UpDownIncrementY, 0.01);

            // Puts the current source image behind the pan control so the offset can be picked
            // against the picture.
            Surface srfsrc = this.EnvironmentParameters.SourceSurface;
            Bitmap imgsrc = srfsrc.CreateAliasedBitmap();
            ImageResource resource = ImageResource.FromImage(imgsrc);
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.StaticImageUnderlay, resource);

            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, "Quality v0");
            return configUI;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // Copied into fields because Render reads the fields, not the token.
            Amount1 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount1).Value;
            Amount2 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount2).Value;
            Amount3 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount3).Value;
            Amount4 = newToken.GetProperty<Int32Property>(PropertyNames.Amount4).Value;
            Amount5 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount5).Value;
            Amount6 = newToken.GetProperty<DoubleVectorProperty>(PropertyNames.Amount6).Value;
            Amount7 = newToken.GetProperty<Int32Property>(PropertyNames.Amount7).Value;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Change the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = "Polar Singularity";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0)
            {
                return;
            }
            // Each call covers only the slice from startIndex to startIndex + length of rois; the
            // other slices arrive in other calls.
            for (int i = startIndex; i < startIndex + length; i++)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }

        }


        /// <summary>
        /// Set at the start of each Render call and read by quality, which takes no surface
        /// argument.
        /// </summary>
        Surface src;

        /// <summary>
        /// Last valid index of the sampled span, which quality uses to clamp its neighbour offsets.
        /// </summary>
        int width;
        int height;
        void Render(Surface dst, Surface src, Rectangle rect)
        {
            this.src = src;

            Rectangle selection = this.EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();

            // Integer midpoint of the selection bounds; for Left 100 and Right 501 this is 401 / 2
            // + 100 = 300.
            int centerX = (selection.Right - selection.Left) / 2 + selection.Left;
            int centerY = (selection.Bottom - selection.Top) / 2 + selection.Top;

            int qualityLevel = Amount7;

            int sourceX = 0;
            int sourceY = 0;

            int destX = 0;
            int destY = 0;

            // Twice the centre distance, capped at the image size, minus one is the last pixel
            // index of the span from 0 toward the selection's far edge; for a selection at 0 that is 800 wide, centerX is 400 and
            // this is 799.
            int sourceOffsetX = Math.Min(centerX * 2, src.Width) - 1;
            int sourceOffsetY = Math.Min(centerY * 2, src.Height) - 1;



            // Stored in the fields so quality clamps to the same span that mirror folds into.
            width = sourceOffsetX;
            height = sourceOffsetY;

            double distance = 0;
            double angle = 0;

            double x;
            double y;

            double intensity = Amount1;
            double complexity = Amount2;
            // Source zoom turns the radius into rows: 0.33 of a 799 span gives 263.67 rows per
            // unit of inverted radius.
            double dist = Amount3 * sourceOffsetX;
            int rotate = Amount4;
            double zoom = Amount5;
            // Pan fraction times span, truncated; 0.5 across 799 gives 399 pixels.
            int offx = (int)(Amount6.First * sourceOffsetX);
            int offy = (int)(Amount6.Second * sourceOffsetY);

            double srcWidth = sourceOffsetX;


            // The centre moves only after the span has been computed, so panning shifts where the
            // tunnel sits but not the span that is sampled.
            centerX = centerX + offx;
            centerY = centerY + offy;
            for (int dsty = rect.Top; dsty < rect.Bottom; dsty++)
            {
                for (int dstx = rect.Left; dstx < rect.Right; dstx++)
                {
                    destX = dstx - centerX;
                    destY = dsty - centerY;

                    distance = Math.Sqrt(Math.Pow(destX, 2) + Math.Pow(destY, 2));

                    // asin gives -90 to 90 degrees and acos gives 0 to 180; x only tells which
                    // side of the centre the pixel is on, and taking the absolute value of y makes
                    // pixels above and below the centre map alike.
                    y = Math.Asin(destY / distance) * 180 / Math.PI;
                    x = Math.Acos(destX / distance) * 180 / Math.PI;
                    angle = Math.Abs(y);

                    // Together with the next step this gives (srcWidth * zoom / distance) raised
                    // to intensity - 1; with intensity 2, zoom 2, span 799 and a pixel 100 away,
                    // distance becomes 1598 / 100 = 15.98, so pixels near the centre get large
                    // values and far ones small.
                    distance = distance / Math.Pow(distance, intensity);

                    double zoomintensity = zoom;
                    distance = distance * Math.Pow(srcWidth * zoomintensity, intensity - 1);



                    // The angle grows with the inverted radius, so the twist tightens toward the
                    // centre, and complexity scales how fast.
                    angle = angle * distance * complexity;
                    angle = angle + rotate;

                    // The C# remainder on a double keeps the sign of the left operand, so a
                    // negative rotation can leave the angle below zero; the check below adds a
                    // full turn.
                    angle = angle % 360;

                    // conditions
                    if (x < 90)
                    {
                        angle = 180 - angle;
                    }

                    if (angle < 0)
                    {
                        angle = angle + 360;
                    }



                    // One full turn of 360 degrees covers four source widths; with span 799, an
                    // angle of 90 gives column 799.
                    sourceX = (int)((srcWidth * angle) / 360 * 4);

                    // Row is the inverted radius times the zoomed span: 15.98 * 263.67 gives about
                    // 4213.
                    sourceY = (int)(distance * dist);

                    // For non-negative input mirror folds into [0, amt]; for 4213 with span 799
                    // the period is 1598, 4213 % 1598 = 1017, and 1598 - 1017 = 581.
                    sourceX = mirror(sourceX, sourceOffsetX);
                    sourceY = mirror(sourceY, sourceOffsetY);

                    // A negative input keeps its sign through the remainder and comes back
                    // negative; the absolute value and the second mirror bring it into range, so
                    // -1000 becomes 1000 and then 598.
                    if (sourceX < 0)
                        sourceX = Math.Abs(sourceX);
                    if (sourceY < 0)
                        sourceY = Math.Abs(sourceY);
                    if (sourceX > sourceOffsetX)
                        sourceX = mirror(sourceX, sourceOffsetX);
                    if (sourceY > sourceOffsetY)
                        sourceY = mirror(sourceY, sourceOffsetY);



                    dst[dstx, dsty] = quality(sourceX, sourceY, qualityLevel);




                }
            }

        }

        /// <summary>
        /// Averages the pixel with eight neighbours on a 3 by 3 grid whose spacing is the level
        /// minus one, each neighbour clamped to [0, width] and [0, height]. At level 3 the
        /// neighbours are 2 pixels away; at level 1 all nine reads hit the same pixel and the
        /// colour comes back unchanged.
        /// </summary>
        ColorBgra quality(int x, int y, int qual)
        {
            qual--;
            if (qual < 0)
                qual = 0;
            
            ColorBgra baseColor = src[x, y];

            ColorBgra bottom = src[x, Math.Min(y + qual, height)];
            ColorBgra left;
            ColorBgra bottoml;
            ColorBgra bottomr;
            ColorBgra top = src[x, Math.Max(y - qual, 0)];
            ColorBgra right;

            ColorBgra topl;
            ColorBgra topr;

            right = src[Math.Min(x + qual, width), y];
            left = src[Math.Max(x - qual, 0), y];
            bottomr = src[Math.Min(x + qual, width), Math.Min(y + qual, height)];
            topr = src[Math.Min(x + qual, width), Math.Max(y - qual, 0)];
            bottoml = src[Math.Max(x - qual, 0), Math.Min(y + qual, height)];
            topl = src[Math.Max(x - qual, 0), Math.Max(y - qual, 0)];

            ColorBgra c = baseColor;
            // Nine bytes sum to at most 2295, so the int sum cannot overflow and the truncating
            // division by 9 stays within a byte; alpha is kept from the base pixel.
            c.R = (byte)((baseColor.R + (bottomr.R + bottom.R + bottoml.R + left.R + topl.R + top.R + topr.R + right.R)) / 9);
            c.G = (byte)((baseColor.G + (bottomr.G + bottom.G + bottoml.G + left.G + topl.G + top.G + topr.G + right.G)) / 9);
            c.B = (byte)((baseColor.B + (bottomr.B + bottom.B + bottoml.B + left.B + topl.B + top.B + topr.B + right.B)) / 9);

            return c;
        }
        
        /// <summary>
        /// Folds num into a triangle wave of period 2 * amt, so values from 0 to amt count up and
        /// values from amt to 2 * amt count back down; Render handles negative results.
        /// </summary>
        int mirror(int num, int amt)
        {
            int range = amt * 2;
            
            num = num % range;

            if (num > amt)
            {
                num = range - num;
            }
            return num;
        }
    }
}
