/*
 * Provides a Paint.NET distort effect that turns the selection inside out around its centre. Each
 * destination pixel's distance from the centre is subtracted from a distance to the selection's
 * rectangular edge. The pixel is then sampled from the source at that new radius, in a
 * horizontally mirrored and rotated direction. OnSetRenderInfo copies the dialog values into
 * fields, and OnRender then calls Render for each rectangle. Render stores the source surface and
 * the edge limits in fields that mirror and quality read, so quality depends on Render having set
 * them first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace an_eversionEffect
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
                // Needs the assembly to carry an AssemblyCopyrightAttribute, because the [0] index
                // has nothing to read otherwise.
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
    /// Ties the effect to PluginSupportInfo, so the host shows those details for this plugin.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "an_eversion")] 
    public class an_eversionEffectPlugin : PropertyBasedEffect
    {
        public static string StaticName { get { return "Rectangular Inversion"; } }

        /// <summary>
        /// Loads the icon from an embedded resource that is resolved against the namespace of the
        /// given type.
        /// </summary>
        public static Image StaticIcon { get { return new Bitmap(typeof(an_eversionEffectPlugin), "rectangular_inversion.png"); } }

        /// <summary>
        /// The move offset as fractions of half the selection size on each axis, in the range -1 to
        /// 1.
        /// </summary>
        private Pair<double, double> Amount1 = Pair.Create(0.0, 0.0);
        /// <summary>
        /// The rotation in degrees, from -180 to 180, added to the sampling angle.
        /// </summary>
        private int Amount2;
        /// <summary>
        /// Scales the inverted radius. Larger values sample farther out, which shrinks the image.
        /// </summary>
        private double Amount3 = 1;
        /// <summary>
        /// The sample spread for quality. The value 1 means a single-pixel sample.
        /// </summary>
        private int Amount4 = 2;
        /// <summary>
        /// Set by Render so that quality can read pixels without being passed the surface.
        /// </summary>
        private Surface src;
        /// <summary>
        /// The largest usable column and row (tx - 1 and ty - 1), which quality uses to clamp its
        /// neighbour reads.
        /// </summary>
        private int width, height;

        public an_eversionEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuNames.Distort, EffectFlags.Configurable)
        {
        }

        public enum PropertyNames
        {Amount1, Amount2, Amount3, Amount4}

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            // The default value and the bounds are given as X and Y pairs, so each axis is limited
            // to -1 to 1 on its own.
            props.Add(new DoubleVectorProperty(PropertyNames.Amount1, Pair.Create(0.0, 0.0), Pair.Create(-1.0, -1.0), Pair.Create(1.0, 1.0)));
            props.Add(new Int32Property(PropertyNames.Amount2, 0, -180, 180)); //some wiggle room
            props.Add(new DoubleProperty(PropertyNames.Amount3, 1, 0.2, 10)); //restricted to this range arbitrarily
            props.Add(new Int32Property(PropertyNames.Amount4, 2, 1, 5));

            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Move");
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.UpDownIncrementY, 0.01);

            Surface dst1 = this.EnvironmentParameters.SourceSurface;
            Bitmap srcArea = dst1.CreateAliasedBitmap();
            ImageResource srcAreaResource = ImageResource.FromImage(srcArea);
            // Shows the source image under the Move control, so the pan point can be picked over
            // the picture.
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.StaticImageUnderlay, srcAreaResource);

            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Rotate");

            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Zoom Out");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.UpDownIncrement, 0.01);
            
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Quality v0");

            return configUI;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // Runs before rendering, so the fields hold the current dialog values when OnRender
            // reads them.
            Amount1 = ((DoubleVectorProperty)newToken.GetProperty(PropertyNames.Amount1)).Value;
            Amount2 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount2)).Value;
            Amount3 = ((DoubleProperty)newToken.GetProperty(PropertyNames.Amount3)).Value;
            Amount4 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount4)).Value;


            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            props[ControlInfoPropertyNames.WindowTitle].Value = "Rectangular Inversion";
            // Change the effect's window title in this method.
            base.OnCustomizeConfigUIWindowProperties(props);
        }
        #region main rendering
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // Returns early when there are no rectangles to process.
            if (length == 0) return;

            for (int i = startIndex; i < startIndex + length; i++)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            int Angle = Amount2;
            double rectDist = Amount3;
            int qual = Amount4;

            this.src = src; //copying to a class-visible surface

            // The bounding box of the selection; the centre and the edge distances are measured
            // from it rather than from the whole canvas.
            Rectangle selectionRect = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            int nx = 0, ny = 0;
            // The selection centre in image coordinates: for a selection from 0 to 200, sizeX is
            // 100.
            int sizeX = (selectionRect.Right - selectionRect.Left) / 2 + selectionRect.Left;
            int sizeY = (selectionRect.Bottom - selectionRect.Top) / 2 + selectionRect.Top;
            int offsetX = 0; int offsetY = 0;
            // tx and ty are twice the centre, capped at the image size, so width = tx - 1 is the
            // largest column used when clamping samples. With the centre at 100, width is 199.
            int tx = Math.Min(sizeX * 2, src.Width); int ty = Math.Min(sizeY * 2, src.Height);

            // how much to move it
            int moveX = (int)((tx - 1) * Amount1.First / 2.0);
            // With tx = 200 and Amount1.Second set to 0.5, the value is (int)(199 * 0.5 / 2) = 49,
            // which moves the centre from 100 to 149.
            int moveY = (int)((ty - 1) * Amount1.Second / 2.0);
            width = tx - 1;
            height = ty - 1;
            double hypotenuse = 0.0; double angle = 0.0; 
            
            //also add the move amount
            sizeX += moveX;
            sizeY += moveY;
            double dist;
            double edgeDist;

            // The aspect ratio of the moved centre. Because w times sizeY equals sizeX, the edge
            // formulas below reduce to sqrt(dist² + sizeX²) or sqrt(sizeX² + (dist2·w)²).
            double w = sizeX; w /= sizeY;

            for (int hh = rect.Top; hh < rect.Bottom; hh++)
            {
                for (int ww = rect.Left; ww < rect.Right; ww++)
                {

                    //cartesian for where in the world is the pixel compared to the center
                     offsetX = ww - sizeX;
                    offsetY = hh - sizeY;

                    hypotenuse = Math.Sqrt(Math.Pow(offsetX, 2) + Math.Pow(offsetY, 2));
                    // Builds an angle that points away from the pixel horizontally but keeps its
                    // vertical side. A pixel to the right gives 180°, one below gives 90°, and one
                    // up-left gives 315°.
                    double ang2 = Math.Asin(offsetY / hypotenuse) * 180 / Math.PI;
                    double ang1 = Math.Acos(offsetX / hypotenuse) * 180 / Math.PI;
                    angle = Math.Abs(ang2);
                    if (ang1 < 90)
                    { angle = 180 - angle; }
                    if (ang2 < 0)
                    { angle = -angle; }
                    if (angle < 0)
                    {
                        angle += 360;
                    }
                    // Adds the user rotation in degrees before the value is converted to radians
                    // further down.
                    angle += Angle;
                    dist = Math.Abs(sizeX - ww);
                    double dist2 = Math.Abs(sizeY - hh);
                    // Compares the horizontal offset with the vertical offset scaled by the aspect
                    // ratio, to decide which rectangle edge the pixel faces.
                    if (dist < dist2 * w) // not between the square corners
                        edgeDist = Math.Sqrt(Math.Pow(dist, 2) + Math.Pow(sizeY * w, 2));
                    else if (dist > dist2 * w) // oh look, we are at the square's edge now
                        edgeDist = Math.Sqrt(Math.Pow(sizeX, 2) + Math.Pow(dist2 * w, 2));
                    else
                        edgeDist = (Math.Sqrt(Math.Pow(dist, 2) + Math.Pow(sizeY * w, 2)) + Math.Sqrt(Math.Pow(sizeX, 2) + Math.Pow(dist2 * w, 2))) / 2; // okay so the corners aren't very uniform. Just gotta guess what the distance might be, so average the whole thing out

                    // Inverts the radius: a pixel near the centre samples near the edge, and a
                    // pixel at edgeDist samples the centre. With the centre at (100,100) and w =
                    // 1, the pixel (110,100) gets edgeDist 100 and radius 90.
                    hypotenuse = edgeDist - hypotenuse;
                    hypotenuse *= rectDist;
                    // Converts degrees to radians; the constant is the number of degrees in one
                    // radian.
                    angle /= 57.29577951308232;
                    // Continuing the example: the angle is 180°, so nx = 100 - 90 = 10 and ny
                    // stays at 100. The pixel at 110 therefore shows the source pixel at 10.
                    nx = sizeX + (int)(hypotenuse * Math.Cos(angle));
                    ny = sizeY + (int)(hypotenuse * Math.Sin(angle));
                    // Reflects negative coordinates across zero, so a value of -5 reads column 5.
                    if (nx < 0)
                        nx = Math.Abs(nx);
                    if (ny < 0)
                        ny = Math.Abs(ny);
                    // Folds coordinates that pass the far edge back into the range 0 to tx - 1.
                    if (nx >= tx)
                        nx = mirror(nx, tx - 1);
                    if (ny >= ty)
                        ny = mirror(ny, ty - 1);

                    dst[ww, hh] = quality(nx, ny, qual);
                }
            }
        }

        /// <summary>
        /// Reflects num back and forth between 0 and amt. With amt = 199 the period is 398, so 250
        /// maps to 148 and 450 maps to 52.
        /// </summary>
        private int mirror(int num, int amt) //mirroring on the edge that is the bounds
        {
            int temp = amt * 2;
            num%= temp;
            if(num > amt)
            {
                num = temp - num;
            }
            return num;
        }

        private ColorBgra quality(int x, int y, int qual)
        {
            // Turns the 1-based quality setting into a pixel offset. Quality 1 gives offset 0,
            // which makes all nine reads the same pixel, so the result is a plain sample.
            qual--;
            if (qual < 0)
            {
                qual = 0;
            }
            ColorBgra C = src[x, y];
            // Reads the eight neighbours at distance qual, clamped to 0 and to the width and
            // height fields, so a sample at the border repeats edge pixels.
            ColorBgra TL = src[Math.Max(x - qual, 0), Math.Max(y - qual, 0)];
            ColorBgra TM = src[x, Math.Max(y - qual, 0)];
            ColorBgra TR = src[Math.Min(x + qual, width), Math.Max(y - qual, 0)];
            ColorBgra CTL = src[Math.Max(x - qual, 0), y];
            ColorBgra CTR = src[Math.Min(x + qual, width), y];
            ColorBgra CBL = src[Math.Max(x - qual, 0), Math.Min(y + qual, height)];
            ColorBgra CTM = src[x, Math.Min(y + qual, height)];
            ColorBgra BR = src[Math.Min(x + qual, width), Math.Min(y + qual, height)];

            // Copies the centre pixel so that its alpha carries through unchanged; only R, G and B
            // are averaged.
            ColorBgra C2 = C;

            // The sum is at most 9 × 255 = 2295, so it fits in an int, and after dividing by 9 it
            // fits in a byte.
            C2.R = (byte)((TL.R + TM.R + TR.R + CTL.R + CTR.R + CBL.R + CTM.R + BR.R + C.R) / (9));
            C2.G = (byte)((TL.G + TM.G + TR.G + CTL.G + CTR.G + CBL.G + CTM.G + BR.G + C.G) / (9));
            C2.B = (byte)((TL.B + TM.B + TR.B + CTL.B + CTR.B + CBL.B + CTM.B + BR.B + C.B) / (9));

            return C2;
        }

        #endregion
    }
}
