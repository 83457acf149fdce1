/*
 * Renders a procedurally generated planet inside Paint.NET's selection bounds. OnSetRenderInfo
 * copies the dialog's token into static fields and the shared Feature noise settings. TextureMaker
 * then builds a flat texture of ocean, shallows, land, forest, mountains and clouds into the
 * cloned surface CS, using layered cosine-smoothed value noise. Render either copies CS to the
 * destination or, with Render3D set, warps it through a spherical lens, darkens it by a light
 * falloff and fades the disk's edge. OnSetRenderInfo must run before Render, because CS is only
 * created there. Progress and cancellation are reported by writing text into the open config
 * dialog's Tag.
 */
using System;
using PaintDotNet;
using PaintDotNet.Effects;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using PaintDotNet.Effects;
using Planetoid;

namespace PrineNex
{
    /// <summary>
    /// Points Paint.NET at PluginSupportInfo for the author, version and link metadata shown for
    /// this effect.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo))]
    public class EffectPlugin : PaintDotNet.Effects.Effect
    {
        // Graphic Style and Color Settings
        public static bool HideOcean;
        /// <summary>
        /// These static fields are written by OnSetRenderInfo and read by TextureMaker and Render,
        /// so every instance of the effect shares one set of settings.
        /// </summary>
        public static bool HideShallow;
        public static bool HideLand;
        public static bool HideForest;
        public static bool HideMountain;
        public static bool HideLowCloud;
        public static bool HideHighCloud;
        public static Color OceanColor;
        public static Color LandColor; 
        public static Color ForestColor;
        public static Color MountainColor;
        public static Color LowCloudColor;
        public static Color HighCloudColor;
        /// <summary>
        /// Caps the shallows overlay alpha: the noise value in [0, 1] is multiplied by it before
        /// the cast to byte.
        /// </summary>
        public static int ShallowOpacity;

        // 3d Effect Values
        public static bool Render3D;
        /// <summary>
        /// Token value divided by 100; Render squares it and multiplies by eight half-widths to get
        /// the lens distance.
        /// </summary>
        public static double LensFocalLength;
        /// <summary>
        /// Stored as 180 minus the token's absolute value, so a larger token gives a smaller
        /// falloff slope in Render.
        /// </summary>
        public static double LightFocus;
        public static double LightRotation;
        public static double LightTilt;
        public static int LightIntensity;
        /// <summary>
        /// Stored negated, because Render compares it with the signed distance past the rim, which
        /// is negative inside the disk; a token of 4 fades alpha over the outer 4 pixels.
        /// </summary>
        public static int AALevel;
        /// <summary>
        /// π/180, converting the degree-valued light rotation and tilt to radians.
        /// </summary>
        public const double PIDIV180 = 0.0174532925199432957692369076848861;
        /// <summary>
        /// Working copy of the source that TextureMaker fills with the flat planet texture and
        /// Render samples; it stays null until OnSetRenderInfo has run.
        /// </summary>
        Surface CS;

        // Terrian Type Settings: Frequency, Persistence, Amplitude, Coverage, Density, Octaves, SeedAlpha, SeedBeta, SeedGamma
        static Random r = new Random();
        /// <summary>
        /// Arguments are Frequency, Persistence, Amplitude, Coverage, Density, Octaves, then three
        /// seeds drawn once from r when the class is initialised, so the terrain layout stays the
        /// same across renders for the life of the process. r is declared above these fields, which
        /// matters because static initialisers run in textual order.
        /// </summary>
        public static Feature Shallows = new Feature(100, 100, 68, 42, 48, 2, r.Next(1000, 10000), r.Next(100000, 1000000), r.Next(1000000000, 2000000000));
        public static Feature Land =  new Feature( 62,  49, 48, 50, 39, 8, r.Next(1000, 10000), r.Next(100000, 1000000), r.Next(1000000000, 2000000000));
        public static Feature Forest = new Feature(100, 100, 32, 54, 40, 3, r.Next(1000, 10000), r.Next(100000, 1000000), r.Next(1000000000, 2000000000));
        public static Feature Mountains = new Feature(41, 100, 24, 20, 34, 6, r.Next(1000, 10000), r.Next(100000, 1000000), r.Next(1000000000, 2000000000));
        /// <summary>
        /// OnSetRenderInfo never touches LandTexture, so it keeps these values; the same holds for
        /// Amplitude and Octaves of every feature.
        /// </summary>
        public static Feature LandTexture = new Feature(14, 80, 34, 44, 34, 8, r.Next(1000, 10000), r.Next(100000, 1000000), r.Next(1000000000, 2000000000));
        public static Feature LowCloud = new Feature(24,  69, 34, 44, 24, 8, r.Next(1000, 10000), r.Next(100000, 1000000), r.Next(1000000000, 2000000000));
        public static Feature HighCloud = new Feature(39, 37, 10, 42, 39, 8, r.Next(1000, 10000), r.Next(100000, 1000000), r.Next(1000000000, 2000000000));

        // Plugin Data
        private UserBlendOps.NormalBlendOp NormalBlend = new UserBlendOps.NormalBlendOp();
        /// <summary>
        /// Used only for the shallows layer; every other layer goes through NormalBlend, which
        /// draws the second argument over the first.
        /// </summary>
        private UserBlendOps.OverlayBlendOp OverlayBlend = new UserBlendOps.OverlayBlendOp();

        /// <summary>
        /// EffectFlags.Configurable makes Paint.NET open the dialog from CreateConfigDialog before
        /// rendering.
        /// </summary>
        public EffectPlugin()
            : base(EffectPlugin.StaticName, EffectPlugin.StaticImage, EffectPlugin.StaticSubMenuName, EffectFlags.Configurable)
        {
        }

        public static string StaticName
        { get { return "Planetoid"; } }

        public static Bitmap StaticImage
        {
            get { return Planetoid.Properties.Resources.Icon1; }
        }

        public static string StaticSubMenuName
        { get { return SubmenuNames.Render; } }


        public override EffectConfigDialog CreateConfigDialog()
        {
            return new EffectPluginConfigDialog();
        }

        /// <summary>
        /// Runs before the Render calls, so the whole flat texture is built here and Render only
        /// reshapes it.
        /// </summary>
        protected override void OnSetRenderInfo(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            EffectPluginConfigToken token = (EffectPluginConfigToken)parameters;

            // Assign Colors and Hide options
            HideOcean = token.token_hideOcean;
            HideShallow = token.token_hideShallow;
            HideLand = token.token_hideLand;
            HideForest = token.token_hideForest;
            HideMountain = token.token_hideMountain;
            HideLowCloud = token.token_hideLowCloud;
            HideHighCloud = token.token_hideHighCloud;
            OceanColor = token.token_OceanColor;
            LandColor = token.token_LandColor;
            ForestColor = token.token_ForestColor;
            MountainColor = token.token_MountainColor;
            LowCloudColor = token.token_LowCloudColor;
            HighCloudColor = token.token_HighCloudColor;

            // Setup terrain info
            Shallows.Frequency = token.token_shallowFrequency + 25;
            Shallows.Coverage = token.token_shallowSize;
            Shallows.Persistence = token.token_shallowSharpness;
            ShallowOpacity = token.token_shallowOpacity;

            // Only Frequency and Coverage come from the token; Land's Persistence 49 and Density
            // 39 stay at their initial values.
            Land.Frequency = token.token_landFrequency + 12;
            Land.Coverage = token.token_landSize;

            Forest.Frequency = token.token_forestFrequency + 50;
            Forest.Coverage = token.token_forestSize + 4;

            Mountains.Frequency = token.token_mountainFrequency;
            // Integer division: a mountain size of 45 gives coverage 22.
            Mountains.Coverage = token.token_mountainSize /2;

            LowCloud.Frequency = token.token_lowcloudFrequency / 2;
            LowCloud.Coverage = token.token_lowcloudCoverage;
            LowCloud.Persistence = token.token_lowcloudPersistence + 19;
            LowCloud.Density = token.token_lowcloudDensity / 2;

            HighCloud.Frequency = token.token_highcloudFrequency + 5;
            // All integer arithmetic: coverage 51 becomes 25 + 25 = 50, persistence 55 becomes 44,
            // and density 55 becomes 38.
            HighCloud.Coverage = (token.token_highcloudCoverage / 2) + 25;
            HighCloud.Persistence = token.token_highcloudPersistence * 80 / 100;
            HighCloud.Density = token.token_highcloudDensity * 70/100;

            // 3d Effect
            LensFocalLength = (double)token.token_LensFocalLength / 100;
            LightFocus = 180 - Math.Abs(token.token_LightFocus);
            LightRotation = (double)token.token_LightRotation;
            LightTilt = (double)token.token_LightTilt;
            LightIntensity = token.token_LightIntensity;
            Render3D = token.token_render3D;
            AALevel = token.token_AALevel * -1;

            // Render the terrian texture 
            TextureMaker(dstArgs.Surface, srcArgs.Surface, srcArgs.Surface.Bounds);
            // A cancel during TextureMaker still writes the final value 100 to the dialog's Tag,
            // the same value Render writes when it finishes.
            if (base.IsCancelRequested)
            {
                Form formDialog = Application.OpenForms["EffectPluginConfigDialog"];
                if (formDialog != null)
                {
                    formDialog.Tag = Convert.ToString(100);
                }
            }
            
            base.OnSetRenderInfo(parameters, dstArgs, srcArgs);
        }

        protected void OnRender(RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int StartIndex, int Length)
        {
        }

        // Main Rendering Routine. I breaks the image down by rows and renders them to the destination
        public override void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length)
        {

            // Geometry comes from the whole selection's bounding box rather than the rois slice,
            // so every slice computes the same centre and radius.
            Rectangle ROI = base.EnvironmentParameters.GetSelection(srcArgs.Surface.Bounds).GetBoundsInt();   
        
            // 3D Rendering
            double newX = 0;
            double newY = 0;
            // Half height and half width use integer division before widening: a 101-pixel-tall
            // selection gives yDEF 50. yDEF serves as the sphere's radius everywhere below.
            double yDEF = (ROI.Bottom - ROI.Top) /2;
            double xDEF = (ROI.Right - ROI.Left) /2;
            // yCenter holds the horizontal centre and xCenter the vertical one, and the code below
            // uses them that way throughout.
            double yCenter = xDEF + ROI.Left;
            double xCenter = yDEF + ROI.Top;
            double currentY = 0;
            double currentX = 0;
            double theta2 = 0;

            double dist_2 = 0;

            // For a 200-pixel-wide selection (xDEF 100) and focal length 0.5, lensDist is 0.25 ×
            // 100 × 8 = 200.
            double lensDist = Math.Pow(LensFocalLength, 2) * xDEF * 8;  // <- adjustment is dependant on image width /2

            // Lighting Stuf
            double LightSphereX, LightSphereY, LightSphereZ;
            // Light position as an offset from the disk centre in normalised units: the tilt is
            // converted to radians and divided by 1.75, then split into x and y parts by the
            // rotation angle.
            double ls_Light_xD = LightTilt *PIDIV180 * Math.Cos(LightRotation * PIDIV180)/1.75;
            double ls_Light_yD = LightTilt * PIDIV180 * Math.Sin(LightRotation * PIDIV180)/1.75;
            // LightFocus 164 gives a falloff slope of 2; intensity 100 gives 0.25 + 0.8 = 1.05,
            // which is also the peak brightness factor below.
            double ls_FocusDelta = Math.Abs(LightFocus / 82);
            double ls_Intensity = 0.25 + (double)(LightIntensity / 125.0);

            // Each part is scaled by √(1 − other²), and the y step uses the already-scaled x; both
            // roots stay real while each part is at most 1 in size, which holds for tilts up to
            // about 100 degrees.
            ls_Light_xD *= Math.Sqrt(1 - ls_Light_yD * ls_Light_yD);
            ls_Light_yD *= Math.Sqrt(1 - ls_Light_xD * ls_Light_xD);

            
            //Render the image segment by segment (by a region of interest)
            ColorBgra pxInput, pxOutput;
            int size = (srcArgs.Surface.Size.Height - 1) * (srcArgs.Surface.Size.Width - 1); //for progress bar
            int calc = 0;

            //segment
            for (int line = startIndex; line < startIndex + length; ++line)
            {
                // Each call handles only rois[startIndex] through rois[startIndex + length − 1].
                Rectangle segment = rois[line];
                //row
                for (int yPos = segment.Top; yPos < segment.Bottom; yPos++)
                {

                    //calulates y distance from center
                    currentY = yPos - xCenter;
                    // Half-width of the sphere's outline on this row, with radius yDEF; on rows
                    // farther than yDEF from the centre the root is of a negative number and gives
                    // NaN.
                    theta2 = Math.Sqrt(yDEF * yDEF - currentY * currentY);

                    //cell
                    for (int xPos = segment.Left; xPos < segment.Right; ++xPos)
                    {
                        //checks for cancel
                        if (base.IsCancelRequested)
                        {
                            Form formDialog = Application.OpenForms["EffectPluginConfigDialog"];
                            if (formDialog != null)
                            {
                                formDialog.Tag = Convert.ToString(100);
                            }
                            // Returning here leaves the rest of this call's destination pixels
                            // unwritten.
                            return;
                        }

                        if (!Render3D)
                        {
                            // Flat mode: the finished texture is copied unchanged.
                            dstArgs.Surface[xPos, yPos] = CS[xPos, yPos];
                        }
                        else
                        {
                            // Camera Effect
                            currentX =  xPos - yCenter;
                            // dist_2 is lensDist plus the sphere's depth at this pixel, √(R² − dx²
                            // − dy²) with R = yDEF, and the sample point is pulled toward the
                            // centre by lensDist / dist_2. With lensDist 200 and R 100, the centre
                            // pixel samples at scale 200/300 while the rim (depth 0) samples
                            // itself, so the texture bunches toward the edge like a globe.
                            dist_2 = lensDist + Math.Sqrt(theta2*theta2 - currentX *currentX);
                            
                            newX = (currentX * lensDist / dist_2) + yCenter;
                            currentY = yPos-xCenter;
                            newY = (currentY * lensDist / dist_2) + xCenter;

                            // Lighting Effect
                            LightSphereX = ls_Light_xD - (newX - yCenter) / xDEF * ls_FocusDelta;
                            // Distance from the light position to the sampled point, normalised by
                            // the radius and scaled by the falloff slope. Brightness is 1 +
                            // intensity minus that distance, clamped to [0, 1] and then multiplied
                            // by intensity, so the factor lies between 0 and ls_Intensity.
                            LightSphereY = ls_Light_yD - (newY - xCenter) / yDEF * ls_FocusDelta;
                            LightSphereZ = 1 + ls_Intensity - Math.Sqrt(LightSphereX * LightSphereX + LightSphereY * LightSphereY);
                            LightSphereZ = LightSphereZ > 1 ? 1 : LightSphereZ < 0 ? 0 : LightSphereZ;
                            LightSphereZ *= ls_Intensity;

                            //get pixel samples of the 3D effect and the lighting effect
                            pxInput = CS.GetBilinearSample((float)newX, (float)newY);

                            //force the light to grey scale to prevent light blending with color
                            //Right Click --> Goto Source for explaination of HSV colors.
                            HsvColor hsv = HsvColor.FromColor(pxInput.ToColor());
                            int cH = hsv.Hue;
                            int cS = hsv.Saturation;
                            // Only value is scaled, and it is clamped to 0–100; hue and saturation
                            // pass through, so lighting never shifts the colour.
                            int cV = (int)(hsv.Value * LightSphereZ);
                            if (cV > 100) cV = 100;
                            if (cV < 0) cV = 0;
                            hsv = new HsvColor(cH, cS, cV);

                            // Alpha from this conversion is replaced below by the input's alpha
                            // times the edge fade.
                            pxOutput = ColorBgra.FromColor(hsv.ToColor());

                            // 3D Edge Fade
                            double AA = Math.Sqrt((xPos - yCenter) * (xPos - yCenter) + (yPos - xCenter) * (yPos - xCenter)) - yDEF;
                            AA = AA > 0 ? 0 : AA < AALevel ? 1 : AA / AALevel;
                            pxOutput.A = (byte)(pxInput.A * AA);
                        
                            dstArgs.Surface[xPos, yPos] = pxOutput;

                        }

                        // report progress to dialog
                        calc = (xPos * yPos * 50 / size) + 50;
                    }
                }

                // calc rises from 50 toward 100 as xPos × yPos nears size, and it is posted once
                // per finished roi rectangle.
                Form TagForm = Application.OpenForms["EffectPluginConfigDialog"];
                if (TagForm != null)
                {
                    TagForm.Tag = calc.ToString();//report progress to dialog
                }
            }

            // Writes the final value 100 once all of this call's rectangles are done.
            Form formDialog2 = Application.OpenForms["EffectPluginConfigDialog"];
            if (formDialog2 != null)
            {
                formDialog2.Tag = Convert.ToString(100);
            }
        }

        // The modified roll and combine Perlin Noise function used to produce the 2D terrain image
        double PerlinNoise2d(int x, int y, Feature style)
        {
            // Sums Octaves samples of Smooth, doubling the sample frequency and multiplying the
            // amplitude by the persistence each time; the total is then shifted by Coverage,
            // scaled by Density and clamped to [0, 1].
            double total = 0;
            // Larger Frequency settings give a smaller step and broader features. With Land's
            // initial values the step is 0.12/√62 ≈ 0.0152, persistence is (30 + 49/2)/100 = 0.54
            // with integer halving, amplitude is 2.4, coverage 0.5 and density 0.95.
            double Frequency = 0.12 / Math.Sqrt(style.Frequency);
            double Persistence = (30 + style.Persistence / 2) / 100.0;
            double Amplitude = (double)style.Amplitude / 20;
            double Coverage = -2 + (double)style.Coverage / 20;
            // A Density under 20 makes this factor negative, which inverts the layer before
            // clamping.
            double Density = (double)style.Density / 20 - 1;
            double Octaves = style.Octaves;

            for (int i = 0; i < Octaves; i++)
            {
                total += Smooth(x * Frequency, y * Frequency, style) * Amplitude;
                Frequency *= 2;
                Amplitude *= Persistence;
            }
            total = (total + Coverage) * Density;
            total = total > 1 ? 1 : total < 0 ? 0 : total;
            return total;
        }

        // The secondary noise function generator calculation
        double Smooth(double x, double y, Feature style)
        {
            // Reads the four lattice noise values around (x, y) and blends them with cosine
            // interpolation, first along x and then along y.
            double v1 = Noise((int)x, (int)y, style);
            double v2 = Noise((int)x + 1, (int)y, style);
            double v3 = Noise((int)x, (int)y + 1, style);
            double v4 = Noise((int)x + 1, (int)y + 1, style);

            double i1 = Interpolate(v1, v2, x - (int)x);
            double i2 = Interpolate(v3, v4, x - (int)x);

            return Interpolate(i1, i2, y - (int)y);
        }

        //The first layer in the noise function calculation
        double Noise(int x, int y, Feature style)
        {
            // Hashes the lattice point into (−1, 1]. The int products wrap in C#'s default
            // unchecked arithmetic, the mask keeps 31 bits, and dividing by 2^30 maps them into
            // [0, 2) before subtracting from 1. The three seeds give each feature its own pattern,
            // and the same point and seeds always give the same value.
            int n = x + y * 57;
            n = (n << 13) ^ n;
            return (1.0 - ((n * (n * n * style.SeedAlpha + style.SeedBeta) + style.SeedGamma) & 0x7fffffff) / 1073741824.0);
        }

        // The final function for calculating Smooth Noise
        double Interpolate(double x, double y, double a)
        {
            // Cosine easing: a = 0 returns x, a = 1 returns y and a = 0.5 the average, with zero
            // slope at both ends so neighbouring lattice cells join smoothly.
            double v = (1 - Math.Cos(a * Math.PI)) * .5;
            return x * (1 - v) + y * v;
        }

        // The main routine that Renders the background texture
        private void TextureMaker(Surface dst, Surface src, Rectangle rect)
        {
            // Pixels outside the selection bounds keep the source because CS starts as a clone.
            // Each pixel inside is built by layering ocean, shallows, land, low clouds and high
            // clouds in that order.
            Rectangle ROI = base.EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            CS = src.Clone();
            ColorBgra srcColor, maskColor, groundColor;
            int size = (ROI.Width - 1) * (ROI.Height - 1); //for progress bar
            int calc = 0;
            
            for (int y = ROI.Top; y < ROI.Bottom; y++)
            {
                for (int x = ROI.Left; x < ROI.Right; x++)
                {
                    //checks for cancel
                    if (base.IsCancelRequested)
                    {
                        Form formDialog = Application.OpenForms["EffectPluginConfigDialog"];
                        if (formDialog != null)
                        {
                            formDialog.Tag = Convert.ToString(100);
                        }
                        return;
                    }

                    // Base render Ocean
                    maskColor = HideOcean ? src[x, y] : ColorBgra.FromColor(OceanColor);

                    // Tint everything on the drawing
                    if(!HideShallow)
                    {
                        // White overlaid with alpha up to ShallowOpacity lightens the ocean where
                        // the noise is high.
                        srcColor = ColorBgra.White;
                        srcColor.A = (byte)(PerlinNoise2d(x, y, Shallows) * ShallowOpacity);
                        maskColor = OverlayBlend.Apply(maskColor, srcColor);
                    }
                    
                    if(!HideLand)
                    { 
                        groundColor = ColorBgra.FromColor(LandColor);
                        // Land alpha is the noise scaled to 0–255. Forest, mountains and grey
                        // texture are added only above 120, about noise 0.47, so coastal fringes
                        // stay plain land colour with partial alpha.
                        groundColor.A = (byte)(PerlinNoise2d(x, y, Land) * 255);
                        if (groundColor.A > 120)
                        {
                            // draw forests
                            if(!HideForest)
                            {
                            srcColor = ColorBgra.FromColor(ForestColor);
                            // Forest and mountain alphas are capped at 82 and 85, so they tint the
                            // land rather than cover it.
                            srcColor.A = (byte)(PerlinNoise2d(x, y, Forest) * 82);
                            groundColor = NormalBlend.Apply(groundColor, srcColor);
                            }

                            // draw mountains
                            if(!HideMountain)
                            { 
                            srcColor = ColorBgra.FromColor(MountainColor);
                            srcColor.A = (byte)(PerlinNoise2d(x, y, Mountains) * 85);
                            groundColor = NormalBlend.Apply(groundColor, srcColor);
                            }

                            // add textures
                            srcColor = ColorBgra.FromBgra(48, 48, 48, 255);
                            // This dark grey grain, with alpha up to 60, applies to every land
                            // pixel above the threshold even when forest and mountains are hidden.
                            srcColor.A = (byte)(PerlinNoise2d(x, y, LandTexture) * 60);
                            groundColor = NormalBlend.Apply(groundColor, srcColor);
                        }
                        // The land, with its own alpha, is then laid over the ocean.
                        maskColor = NormalBlend.Apply(maskColor, groundColor);
                    }

                    // draw low level clouds
                    if (!HideLowCloud)
                    {
                        srcColor = ColorBgra.FromColor(LowCloudColor);
                        // Clouds use the full 0–255 alpha and are drawn last, so high clouds sit
                        // on top of everything.
                        srcColor.A = (byte)(PerlinNoise2d(x, y, LowCloud) * 255);
                        maskColor = NormalBlend.Apply(maskColor, srcColor);
                    }

                    // draw high level clouds
                    if (!HideHighCloud)
                    {
                        srcColor = ColorBgra.FromColor(HighCloudColor);
                        srcColor.A = (byte)(PerlinNoise2d(x, y, HighCloud) * 255);
                        maskColor = NormalBlend.Apply(maskColor, srcColor);
                    }

                    // Only CS is written; the destination is untouched until Render.
                    CS[x, y] = maskColor;

                    // Same 50-to-100 progress formula as Render, posted once per row.
                    calc = (x * y * 50 / size) + 50;
                }

                Form TagForm = Application.OpenForms["EffectPluginConfigDialog"];
                if (TagForm != null)
                {
                    TagForm.Tag = calc.ToString();//report progress to dialog
                }
            }
        }

        #region feature
        //Nested Class: Used to perform some calls above to manage different noise functions
        public class Feature
        {
            /// <summary>
            /// Plain mutable ints held by the static instances above, so OnSetRenderInfo's writes
            /// are seen by every later PerlinNoise2d call.
            /// </summary>
            public int Frequency;
            public int Persistence;
            public int Amplitude;
            public int Coverage;
            public int Density;
            public int Octaves;
            public int SeedAlpha;
            public int SeedBeta;
            public int SeedGamma;

            public Feature(int f, int p, int a, int c, int d, int o, int sA, int sB, int sG)
            {
                Frequency = f;
                Persistence = p;
                Amplitude = a;
                Coverage = c;
                Density = d;
                Octaves = o;
                SeedAlpha = sA;
                SeedBeta = sB;
                SeedGamma = sG;
            }
        }

        #endregion
    }
}
