/*
 * Implements a Paint.NET effect that repaints the selection as short, randomly angled brush
 * strokes. The host passes an EffectPluginConfigToken to OnSetRenderInfo, which copies its values
 * into the effect's fields and then either copies the source unchanged or runs MyRender over the
 * whole selection in one call. MyRender walks the selection's bounding rows in an order chosen by
 * the stroke direction and sorts each pixel's color into Complexity buckets. Where the bucket
 * changes, or at a fixed column interval, it draws clipped, antialiased triangles; other pixels
 * are copied with an offset. A per-row progress value goes into the static passClass.ThreadID,
 * which is reset to 0 at the end.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using PaintDotNet;
using PaintDotNet.Effects;
using QuaviDor.Properties;




namespace QuaviDor
{
    /// <summary>
    /// Supplies the plugin's about data from the assembly's own attributes; each lookup indexes
    /// [0], so the assembly must carry that attribute or the getter throws.
    /// </summary>
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return ((System.Reflection.AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string Copyright
        {
            get
            {
                return ((System.Reflection.AssemblyDescriptionAttribute)GetType().Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyDescriptionAttribute), false)[0]).Description;
            }
        }

        public string DisplayName
        {
            get
            {
                return ((System.Reflection.AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyProductAttribute), false)[0]).Product;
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
                return new Uri("http://www.brushplugins.example");
            }
        }
    }

    /// <summary>
    /// Links the effect to PluginSupportInfo so the host can show the data read above.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "KL's Brush Strokes")]
    public class EffectPlugin : Effect
    {
        /// <summary>
        /// The render settings are overwritten from the token in every OnSetRenderInfo call; these
        /// initial values only matter before the first call.
        /// </summary>
        private bool _gloss = false;

        public static string StaticName
        {
            get
            {
                return "KL's Brush Strokes";
            }
        }

        public static Bitmap StaticImage
        {
            get
            {
                return Resources.Icon;
            }
        }

        public static string StaticSubMenuName
        {
            get
            {
                return SubmenuNames.Artistic;
            }
        }

        private double _brushwidth = 3.0;
        private double _complex = 5.0;
        private double _strokedir = 45.0;
        private double _variance = 0.5;
        private int _bristle = 1;


        /// <summary>
        /// The static name, icon and submenu go to the base constructor; the Configurable flag
        /// makes the host use CreateConfigDialog.
        /// </summary>
        public EffectPlugin()
            : base(StaticName, StaticImage, StaticSubMenuName, EffectFlags.Configurable)
        {
            
        }

        public override EffectConfigDialog CreateConfigDialog()
        {
            return new EffectPluginConfigDialog();
        }

        public override void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length)
        {
            
        }

        protected override void OnDispose(bool disposing)
        {
            

            base.OnDispose(disposing);

        }

        /// <summary>
        /// The token's values are copied into fields first, because FastRender and MyRender read
        /// the fields, not the token.
        /// </summary>
        protected override void OnSetRenderInfo(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            EffectPluginConfigToken token = (EffectPluginConfigToken)parameters;
            this._brushwidth = token.BrushWidth;
            this._complex = token.Complexity;
            this._strokedir = token.Direction;
            this._variance = token.Variance;
            this._bristle = token.Bristles;
            this._gloss = token.Gloss;


            // With Keep set, the selection is copied unchanged and no strokes are drawn.
            if (token.Keep)
            {
                FastRender(dstArgs.Surface, srcArgs.Surface);
            }
            else
            {
                MyRender(dstArgs.Surface, srcArgs.Surface);
            }

            base.OnSetRenderInfo(parameters, dstArgs, srcArgs);


        }

        /// <summary>
        /// Copies each pixel of the selection's bounding rectangle, checking for cancel once per
        /// row.
        /// </summary>
        private void FastRender(Surface dst, Surface src)
        {
            Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            for (int y = selection.Top; y < selection.Bottom; y++)
            {
                if (IsCancelRequested) return;

                for (int x = selection.Left; x < selection.Right; x++)
                {

                    dst[x, y] = src[x, y];
                }
            }
        }

        void MyRender(Surface dst, Surface src)
        {

            Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            // The bounding rectangle drives the loops, while this region is kept for clipping the
            // strokes to the real selection shape.
            PdnRegion sel = EnvironmentParameters.GetSelection(src.Bounds);

            // Unseeded, so stroke lengths, angles and highlights differ on every render.
            Random rnd = new Random();

            // Only the angle modulo 180 is used; a larger direction reverses the row order
            // instead. Example: 225 gives 45 degrees (about 0.785 rad) with rev true.
            double srdAng = (_strokedir % 180) * Math.PI / 180;
            bool rev = (_strokedir > 180);



            Color old = Color.Black;
            // endPoint is one past the last row in the walking direction, because the loop below
            // stops on equality rather than with a less-than test.
            int startPoint = selection.Top;
            int endPoint = selection.Bottom-1;
            int step = 1;

            // check if stroke dir is reversed
            if (rev)
            {
                startPoint = selection.Bottom-1;
                endPoint = selection.Top - 1;
                step = -1;
            }

            for(int y = startPoint; y != endPoint; y+=step)
            {
                if (IsCancelRequested) return;

                for (int x = selection.Left; x < selection.Right; x++)
                {

                    if (IsCancelRequested) return;
                    Color cc = src[x, y];

                    bool bl = false;

                    // Each channel is sorted into a bucket; with Complexity 5, R = 100 gives
                    // floor(100 * 5 / 255) = floor(1.96) = 1.
                    double comp = Math.Floor(cc.R * _complex / 255);
                    double comp1 = Math.Floor(cc.G * _complex / 255);
                    double comp2 = Math.Floor(cc.B * _complex / 255);


                    // old keeps its value across pixels and rows and starts as black, so a stroke
                    // begins wherever the current pixel leaves the last stroke color's bucket.
                    double comp5 = Math.Floor(old.R * _complex / 255);
                    double comp6 = Math.Floor(old.G * _complex / 255);
                    double comp7 = Math.Floor(old.B * _complex / 255);

                    if ((comp2 != comp7) | (comp1 != comp6) | (comp != comp5))
                    {
                        bl = true;
                        old = cc;
                    }
                    else if ((x) % (int)(_brushwidth * 2) == 0)
                    {
                        // A stroke also starts on each column divisible by (int)(BrushWidth * 2);
                        // BrushWidth 3 gives every sixth column, so flat areas still receive
                        // strokes.
                        bl = true;
                        old = cc;
                    }


                    // The origin offset points against the stroke direction. Example: direction 45
                    // and BrushWidth 3 give 225 degrees, so deltaX = deltaY = (int)(-0.707 * 9) =
                    // -6.
                    double dirrad = srdAng + Math.PI;
                    dirrad = (rev) ? dirrad + Math.PI : dirrad;

                    // Make some deltas for translating origin of stroke
                    int deltaX = (int)(Math.Cos(dirrad) * _brushwidth * 3);
                    int deltaY = (int)(Math.Sin(dirrad) * _brushwidth * 3);


                    if (bl) // if we're changing color / Pass
                    {

                        // A new Graphics over dst is created for each stroke and released by the
                        // using block.
                        using (Graphics g = new PaintDotNet.RenderArgs(dst).Graphics)
                        {
                            // Clipping to the selection region keeps strokes from painting outside
                            // the selection.
                            using (Region clip = new Region(sel.GetRegionData()))
                            {
                                g.SetClip(clip, System.Drawing.Drawing2D.CombineMode.Replace);
                            }



                            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                            g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;

                            // With more than one bristle the pen is partly transparent (alpha
                            // 192), so overlapping bristles blend.
                            int trnspPenAlpha = (_bristle 
                                > 1) ? 192 : 255;
                            Pen trnspPen = new System.Drawing.Pen(Color.FromArgb(trnspPenAlpha, cc));
                            trnspPen.Width = (float)(_brushwidth * 0.75);


                            // The divisor lies in [1, 4), so the length falls between a quarter of
                            // the width and the full width; width 3 gives about 0.75 to 3.
                            double len = (_brushwidth) / (rnd.NextDouble() * 3.0 + 1.0);


                            PointF[] pnts = new PointF[3];

                            System.Drawing.Drawing2D.Matrix m1 = new System.Drawing.Drawing2D.Matrix();
                            // The strokes are moved by minus the deltas; with the -6 example they
                            // shift six pixels right and six down.
                            m1.Translate(-(float)(deltaX), -(float)(deltaY), System.Drawing.Drawing2D.MatrixOrder.Append);

                            // Picked once per stroke, so all of its bristles share it: 0 adds a
                            // sheen, 1 a shade, and 2 or 3 nothing.
                            int highlight = rnd.Next(4);

                            // Each bristle is a triangle from the pixel to two points at distance
                            // len, each at its own random angle.
                            for (int i = 0; i < _bristle; i++)
                            {
                                pnts[0] = new PointF(x, y); ;
                                // Variance is treated as radians: the angle is jittered uniformly
                                // within plus or minus Variance of the base angle.
                                dirrad = srdAng + (rnd.NextDouble() * (_variance * 2)) - _variance;
                                dirrad = (rev) ? dirrad + Math.PI : dirrad;
                                pnts[1] = new PointF((float)(Math.Cos(dirrad) * len + x), (float)(Math.Sin(dirrad) * len + y));
                                dirrad = srdAng + (rnd.NextDouble() * (_variance * 2)) - _variance;
                                dirrad = (rev) ? dirrad + Math.PI : dirrad;
                                pnts[2] = new PointF((float)(Math.Cos(dirrad) * len + x), (float)(Math.Sin(dirrad) * len + y));

                     

                                // The offset is applied after the points are built around (x, y),
                                // so every bristle shares one shifted origin.
                                m1.TransformPoints(pnts);
                            
                            
                                g.DrawPolygon(trnspPen, pnts);


                                // Gloss overlays the same triangle with faint white or black at
                                // alpha 16.
                                if (_gloss && highlight == 0)
                                {
                                    // produce a sheen
                                    System.Drawing.Pen gPen = new System.Drawing.Pen(Color.FromArgb(16, Color.White));
                                    gPen.Width = (float)(_brushwidth * 0.75);
                                    g.DrawPolygon(gPen, pnts);
                                }
                                else if (_gloss && highlight == 1)
                                {
                                    // produce a shade
                                    System.Drawing.Pen sPen = new System.Drawing.Pen(Color.FromArgb(16, Color.Black));
                                    sPen.Width = (float)(_brushwidth * 0.75);
                                    g.DrawPolygon(sPen, pnts);
                                }


                            }
                            // The matrix and main pen are disposed here, after all bristles are
                            // drawn.
                            m1.Dispose();
                            trnspPen.Dispose();
                        }


                    }
                    else // not doing the above calculations if nothing's changed
                    {
                        // The pixel is shifted like the strokes, then clamped into the surface to
                        // keep the indexer in range.
                        deltaX = x - deltaX;
                        // With the -6 example, x - deltaX moves the copied pixel six columns
                        // right, matching the strokes' translation.
                        deltaY = y - deltaY;
                        deltaX = deltaX < 0 ? 0 : deltaX < dst.Width ? deltaX : dst.Width - 1;
                        deltaY = deltaY < 0 ? 0 : deltaY < dst.Height ? deltaY : dst.Height - 1;
                        dst[deltaX, deltaY] = src[x, y];

                    }
                }
                // Progress is a percentage of selection.Bottom; with Bottom 200 and y 150 it is 75
                // forward and 25 reversed, so the value rises as reversed rows run upward.
                passClass.ThreadID = (rev) ? (100 - (y * 100) / selection.Bottom) : ((y * 100) / selection.Bottom);
            }
            passClass.ThreadID = 0;
        }

    }

    /// <summary>
    /// Holds one static long shared by every effect instance; MyRender writes progress into it.
    /// </summary>
    internal class passClass
    {
        static long thid;
        public static long ThreadID
        {
            get { return thid; }
            set { thid = value; }
        }
    }

    /// <summary>
    /// Carries the seven dialog settings that OnSetRenderInfo reads.
    /// </summary>
    public class EffectPluginConfigToken : EffectConfigToken
    {
        public double BrushWidth { get; set; }
        public double Complexity { get; set; }
        public double Direction { get; set; }
        public double Variance { get; set; }
        public int Bristles { get; set; }
        public bool Keep { get; set; }
        public bool Gloss { get; set; }

        /// <summary>
        /// Constructor for loading and saving the config.
        /// </summary>
        public EffectPluginConfigToken(double bw, double comp, double dr, double variance, int bristles, bool keep, bool gloss)
        {
            // The arguments map one-to-one onto the properties in the same order.
            this.BrushWidth = bw;
            this.Complexity = comp;
            this.Direction = dr;
            this.Variance = variance;
            this.Bristles = bristles;
            this.Keep = keep;
            this.Gloss = gloss;
        }

        /// <summary>
        /// Copy Constructor for Clone.
        /// </summary>
        protected EffectPluginConfigToken(EffectPluginConfigToken copyMe)
            : base(copyMe)
        {
            // Copies all seven settings so a clone matches its source.
            this.BrushWidth = copyMe.BrushWidth;
            this.Complexity = copyMe.Complexity;
            this.Direction = copyMe.Direction;
            this.Variance = copyMe.Variance;
            this.Bristles = copyMe.Bristles;
            this.Keep = copyMe.Keep;
            this.Gloss = copyMe.Gloss;
        }

        /// <summary>
        /// This should return a deep copy of this instance.
        /// </summary>
        public override object Clone()
        {
            // Clone uses the copy constructor, so the host gets an independent token with the same
            // values.
            return new EffectPluginConfigToken(this);
        }
    }


}
