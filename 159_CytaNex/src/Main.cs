/*
 * Draws a jagged lightning bolt over a copy of the image as a Paint.NET Render effect. The
 * property collection defines the settings and the config UI labels them. OnSetRenderInfo copies
 * the chosen values into fields, and OnRender then calls Render for each tile it is given. Render
 * copies the source tile to the destination and calls spark, which builds a random polyline
 * between the From and To points, recursively adds side forks, and strokes it three times clipped
 * to that tile. Render seeds its generator only from the two checkbox values, so each tile
 * rebuilds the same bolt and the tiles join up.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using PaintDotNet.Effects;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using PaintDotNet;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace CytaNex
{
    public class PluginSupportInfo : IPluginSupportInfo
    { 
        public string Author 
        { 
            get 
            {
                return "Plugin Author";
            }
        } 

        public string Copyright 
        {
            get 
            {
                // Index 0 assumes the assembly carries this attribute; with none, the array is
                // empty and the lookup throws.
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
                return new Uri("http://www.plugin-author.example"); 
            }
        }
    }

    /// <summary>
    /// The bolt is stroked with GDI+ onto the destination surface, so only the Graphics setup,
    /// clipping and the generated points control the result.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "ZenteTec")] 
    public class CytaNexPlugin : PropertyBasedEffect 
    {
        public static string StaticName
        {
            get
            {
                return "TR's Tesla Coil";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Each render thread gets its own copy, set by OnRender from GetRandomNumberGenerator; the
        /// bolt itself is drawn from the generator made in Render.
        /// </summary>
        [ThreadStatic]
        private static Random RandomNumber = null;
        /// <summary>
        /// Set in OnSetRenderInfo from the checkbox values; it feeds the per-thread seed in
        /// GetRandomNumberGenerator.
        /// </summary>
        private int randomSeed;
        /// <summary>
        /// Low 32 bits of the clock ticks at construction, so each effect instance mixes a
        /// different value into the per-thread seed.
        /// </summary>
        private int instanceSeed;

        /// <summary>
        /// Field defaults match the property defaults below and are replaced from the token in
        /// OnSetRenderInfo before any rendering.
        /// </summary>
        private Pair<double, double> Amount1 = Pair.Create(0.0, 0.0);
        private Pair<double, double> Amount2 = Pair.Create(0.0, 0.0);
        private double Amount3 = 25;
        private int Amount4 = 2;
        private int Amount5 = 192;
        private byte Amount6 = 0;
        private byte Amount7 = 0;
        private int Amount8 = 4;
        private int Amount9 = 500;
        private byte Amount10 = 0;
        //Arc Color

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

        public enum Amount10Options
        {
            Amount10Option1 = 0,
            Amount10Option2 = 1,
            Amount10Option3 = 2,
            Amount10Option4 = 3
        }

        public CytaNexPlugin()
            : base(StaticName, StaticIcon, SubmenuNames.Render, EffectFlags.Configurable)
        {
            // The cast keeps only the low 32 bits of the tick count.
            instanceSeed = (int)DateTime.Now.Ticks;
        }

        /// <summary>
        /// Ranges set here bound what Render receives: vectors within [-1, 1] on both axes, Amount3
        /// in 10..75, Amount9 in 100..1000, and Amount10 one of the four enum values.
        /// </summary>
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            props.Add(new DoubleVectorProperty(PropertyNames.Amount1, Pair.Create(0.0, 0.0),
                                                          Pair.Create(-1.0, -1.0), Pair.Create(1.0, 1.0)));

            props.Add(new DoubleVectorProperty(PropertyNames.Amount2, Pair.Create(0.0, 0.0),
                                                          Pair.Create(-1.0, -1.0), Pair.Create(1.0, 1.0)));

            props.Add(new DoubleProperty(PropertyNames.Amount3, 25.0, 10.0, 75.0));

            props.Add(new Int32Property(PropertyNames.Amount4, 2, 1, 10));

            props.Add(new Int32Property(PropertyNames.Amount5, 192, 30, 255));

            props.Add(new Int32Property(PropertyNames.Amount6, 0, 0, 255));

            props.Add(new Int32Property(PropertyNames.Amount7, 0, 0, 255));

            props.Add(new Int32Property(PropertyNames.Amount8, 4, 0, 20));

            props.Add(new Int32Property(PropertyNames.Amount9, 500, 100, 1000));

            // Default index 0 picks the first colour; its value is later cast to an index into the
            // colour arrays in spark.
            props.Add(StaticListChoiceProperty.CreateForEnum<Amount10Options>(PropertyNames.Amount10, 0, false));
            //Arc Color
            
            return new PropertyCollection(props);
        }

        /// <summary>
        /// Turns the default controls into labelled pickers and sliders; Amount6 and Amount7 become
        /// plain checkboxes whose label text is the description.
        /// </summary>
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);


            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "From");
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.UpDownIncrementY, 0.01);

            // Putting the source image under both point pickers lets the user place the From and
            // To points on the picture itself.
            Surface src = EnvironmentParameters.SourceSurface;
            Bitmap srcClone = src.CreateAliasedBitmap();
            ImageResource img1 = ImageResource.FromImage(srcClone);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.StaticImageUnderlay, img1);


            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "To");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.UpDownIncrementY, 0.01);

            Surface src1 = EnvironmentParameters.SourceSurface;
            Bitmap srcClone1 = src1.CreateAliasedBitmap();
            ImageResource img2 = ImageResource.FromImage(srcClone1);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.StaticImageUnderlay, img2);


            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Flux size");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Thickness");
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Intensity");
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlType(PropertyNames.Amount6, PropertyControlType.CheckBox);
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.Description, "Next Shape");
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlType(PropertyNames.Amount7, PropertyControlType.CheckBox);
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.Description, "Next Sub-Shape");
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, "Spawn");
            configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, "Resolution");
            configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.DisplayName, "Arc Color"); //Arc Color



            // The four names follow the order of the colour arrays in spark: blue, red, green,
            // white.
            PropertyControlInfo Amount10Control = configUI.FindControlForPropertyName(PropertyNames.Amount10);
            Amount10Control.SetValueDisplayName(Amount10Options.Amount10Option1, "Blue Lightning");
            Amount10Control.SetValueDisplayName(Amount10Options.Amount10Option2, "Red Lightning");
            Amount10Control.SetValueDisplayName(Amount10Options.Amount10Option3, "Green Lightning");
            Amount10Control.SetValueDisplayName(Amount10Options.Amount10Option4, "White Lightning");

            return configUI;
        }

        /// <summary>
        /// Runs before rendering and copies each token value into the fields that Render reads, so
        /// Render never touches the token directly.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {

            Amount1 = ((Pair<double, double>)newToken.GetProperty(PropertyNames.Amount1).Value);
            Amount2 = ((Pair<double, double>)newToken.GetProperty(PropertyNames.Amount2).Value);
            Amount3 = (double)newToken.GetProperty(PropertyNames.Amount3).Value;
            Amount4 = (int)newToken.GetProperty(PropertyNames.Amount4).Value;
            Amount5 = (int)newToken.GetProperty(PropertyNames.Amount5).Value;
            // The int properties arrive boxed as int, so they are unboxed as int first and then
            // narrowed to byte.
            Amount6 = (byte)(int)newToken.GetProperty(PropertyNames.Amount6).Value;
            randomSeed = Amount6;
            Amount7 = (byte)(int)newToken.GetProperty(PropertyNames.Amount7).Value;
            randomSeed = Amount7;
            Amount8 = (int)newToken.GetProperty(PropertyNames.Amount8).Value;
            Amount9 = (int)newToken.GetProperty(PropertyNames.Amount9).Value;
            Amount10 = (byte)(int)newToken.GetProperty(PropertyNames.Amount10).Value; //Arc Color

            // The base class stores the token and surfaces that OnRender later reads as DstArgs
            // and SrcArgs.
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Change the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = "TR's Tesla Coil PlugIn - v1.0";

            base.OnCustomizeConfigUIWindowProperties(props);
        }

        /// <summary>
        /// Paint.NET may split the selection into tiles and call this with a slice of them; each
        /// tile is redrawn on its own.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0)
            {
                return;
            }

            // The seed comes from the first tile in this slice, so slices starting at different
            // tiles get different generators.
            RandomNumber = GetRandomNumberGenerator(rois, startIndex);

            for (int i = startIndex; i < startIndex + length; i++)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        private Random GetRandomNumberGenerator(Rectangle[] rois, int startIndex)
        {
            Rectangle rect = rois[startIndex];

            // XOR mixes the values: for a tile at (64, 3) with randomSeed 1, the instance seed is
            // XORed with 65536, 16384 and 3.
            return new Random(instanceSeed ^ (randomSeed << 16) ^ (rect.X << 8) ^ rect.Y);
        }

        /// <summary>
        /// Builds one bolt of rez points from field's start to its end and strokes it; when spawn
        /// is nonzero it first draws forks by calling itself with spawn 0, so forks never fork
        /// again.
        /// </summary>
        private void spark(
            ref Surface dst,
            Rectangle rect,
            ref Random rndm,
            RectangleF field,
            double thickness,
            double flux,
            int intensity,
            int spawn,
            int rez,
            int arc
        )
        {
            // One point per step along the line; rez sets how finely the bolt bends.
            PointF[] augusta = new PointF[rez];

            // field carries two points rather than a size: (Left, Top) is the start and (Width,
            // Height) the end.
            double x1 = field.Left;
            double y1 = field.Top;
            double x2 = field.Width;
            double y2 = field.Height;

            double thickness1 = thickness;
            // The glow strokes are wider than the core: with thickness 2 they are 3.5 and 4.5
            // pixels.
            double thickness2 = thickness * 1.75;
            double thickness3 = thickness * 2.25;

            // Index arc picks one entry per array; only the two outer glow strokes take the
            // colour, while the core stays white at the full alpha set by intensity.
            Color[] strokeColor1 = { Color.FromArgb(intensity, 255, 255, 255), Color.FromArgb(intensity, 255, 255, 255), Color.FromArgb(intensity, 255, 255, 255), Color.FromArgb(intensity, 255, 255, 255) };
            Color[] strokeColor2 = { Color.FromArgb((int)(intensity * 0.5), 0, 0, 255), Color.FromArgb((int)(intensity * 0.5), 255, 0, 0), Color.FromArgb((int)(intensity * 0.5), 0, 255, 0), Color.FromArgb((int)(intensity * 0.5), 255, 255, 255) };
            Color[] strokeColor3 = { Color.FromArgb((int)(intensity * 0.25), 0, 0, 255), Color.FromArgb((int)(intensity * 0.25), 255, 0, 0), Color.FromArgb((int)(intensity * 0.25), 0, 255, 0), Color.FromArgb((int)(intensity * 0.25), 255, 255, 255) };
            Pen strokePen1 = new Pen(strokeColor1[arc]);
            strokePen1.Width = (float)thickness1;

            Pen strokePen2 = new Pen(strokeColor2[arc]);
            strokePen2.Width = (float)thickness2;

            Pen strokePen3 = new Pen(strokeColor3[arc]);
            strokePen3.Width = (float)thickness3;

            // Each call, forks included, opens its own Graphics on dst and disposes it after
            // drawing.
            RenderArgs renderArgs = new RenderArgs(dst);
            Graphics gfx = renderArgs.Graphics;
            // Clipping to the tile means the whole bolt is computed but only pixels inside rect
            // change, which keeps adjacent tiles from drawing over one another.
            using (Region clipRegion = new Region(rect))
            {
                gfx.Clip = clipRegion;
            }
            gfx.SmoothingMode = SmoothingMode.AntiAlias;

            // With the arguments given as (dx, dy), the offset (cos, -sin) below works out to (dy,
            // -dx) divided by the length, which is at right angles to the line from start to end.
            double direction = Math.Atan2(x2 - x1, y2 - y1);
            double contrib = 0;

            double covered = 0;
            // Length of the main line; forks take 5% to 20% of it as their own length.
            double dist = Math.Sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2));
            for (int i = 0; i < augusta.Length; i++)
            {

                // covered runs from 0 toward 1, so j stays near 0 for most of the line (0.5 gives
                // about 0.001) and climbs late (0.9 gives about 0.35), pulling the last points
                // back onto the straight line so the bolt ends at the target.
                double j = Math.Pow(covered, 10);

                double a = y1 * (1 - covered) + covered * y2;
                double b = x1 * (1 - covered) + covered * x2;

                // A random walk: each step adds a whole number from 0 to floor(flux), minus flux /
                // 2. With flux 5.33, steps fall between -2.67 and 2.33.
                contrib = contrib + Math.Truncate(rndm.NextDouble() * (flux + 1)) - flux / 2;

                // b and a are the point on the straight line at this fraction; the walk value
                // moves it sideways by contrib pixels.
                double nextx = b + Math.Cos(direction) * contrib;
                double nexty = a + Math.Sin(-direction) * contrib;

                // Blends the displaced point with the straight-line point by j, so the walk counts
                // fully early on and fades out near the end.
                augusta[i].X = (float)((nextx) * (1 - j) + (b) * j);
                augusta[i].Y = (float)((nexty) * (1 - j) + (a) * j);

                // A spawn of 0 disables forks; forks themselves are always drawn with spawn 0.
                if (spawn != 0)
                {
                    // Forks fall on every z-th point except the first, and not within z/2 points
                    // of the end. With rez 500 and Spawn 4, spawn is 5 and z is 100, so forks
                    // start at points 100, 200, 300 and 400.
                    int z = augusta.Length / spawn;
                    if (i % z == 0 && i > 0 && augusta.Length - i > z / 2)
                    {
                        // Fork direction is a random angle between pi/4 and 3pi/4 taken away from
                        // the main line's direction.
                        double angle = ((rndm.NextDouble() * Math.PI / 2) + Math.PI / 4) - direction;
                        double forklen = dist * (rndm.NextDouble() * 0.15 + 0.05);
                        // As with field, the last two values are the fork's end point, not a size.
                        RectangleF fork = new RectangleF((float)augusta[i].X, (float)augusta[i].Y, (float)(augusta[i].X + Math.Cos(angle) * forklen), (float)(augusta[i].Y + Math.Sin(angle) * forklen));
                        double forkthickness = Math.Max(thickness1 * 1.0 / 2, 1);
                        // Forks get a third of the resolution with at least 50 points, and half
                        // the thickness with at least 1 pixel; rez 500 gives 166 points.
                        int forkrez = Math.Max(rez / 3, 50);
                        // The fork is stroked at once, so the main bolt drawn below ends up on top
                        // of its forks.
                        spark(ref dst, rect, ref rndm, fork, forkthickness, flux, intensity, 0, forkrez, arc);
                    }
                }

                // Each point advances the fraction by 1/rez; with rez 500 the last point sits at
                // 0.998, not 1.
                covered = covered + 1.0f / augusta.Length;
            }

            // Widest and faintest goes first and the white core last, so the narrower strokes lie
            // on top of the glow.
            gfx.DrawLines(strokePen3, augusta);
            gfx.DrawLines(strokePen2, augusta);
            gfx.DrawLines(strokePen1, augusta);
            gfx.Dispose();
            renderArgs.Dispose();
        }

        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            // The seed depends only on the two checkboxes, so every tile builds the same points
            // and the bolt stays continuous; toggling either box gives a new shape.
            Random r = new Random((Amount6 * 256) + Amount7);
            float xcenter = src.Width / 2;
            float ycenter = src.Height / 2;

            // RectangleF is used here only to carry two points: Left/Top hold the start and
            // Width/Height hold the end, not a size. A vector value v in [-1, 1] maps to centre *
            // v + centre, so -1 gives 0 and 1 gives twice the centre: the image that the pickers
            // show underneath. For an image 400 wide, x = 1 gives 400.
            RectangleF field = new RectangleF(xcenter * (float)Amount1.First + xcenter, ycenter * (float)Amount1.Second + ycenter, xcenter * (float)Amount2.First + xcenter, ycenter * (float)Amount2.Second + ycenter);
            double thickness = Amount4;
            // Amount3 is at most 75, so the divisor is at least 25. An image 800 wide has a centre
            // of 400; at the default of 25 the step range is 400 / 75, about 5.33.
            double flux = xcenter / (100 - Amount3);
            int intensity = Amount5;
            // Spawn 0 turns forks off; otherwise one is added, so the spacing in spark gives about
            // Amount8 forks, as in the default of 4.
            int spawn = Amount8 + 1;
            if (Amount8 == 0)
            {
                spawn = 0;
            }
            int rez = Amount9;
            int arc = Amount10; //Arc Color


            // Copying the source tile first means the strokes are blended over the original pixels
            // rather than over leftover destination content.
            dst.CopySurface(src, rect.Location, rect);
            // r is passed by ref, so the forks draw from the same sequence as the main line, and
            // each tile draws the same numbers in the same order.
            spark(
                ref dst,
                rect,
                ref r,
                field,
                thickness,
                flux,
                intensity,
                spawn,
                rez,
                arc
            );
        }
    }
}
