/*
 * Builds a height map from the alpha channel of the selection by treating each horizontal run of
 * opaque pixels as the cross-section of a cylinder. SetupRendering records the selection bounds
 * and, when shading is on, prepares the lighting terms. It then fills zBuf once through GetZs,
 * ProcessRow and the slice writers, storing unscaled radii. Render reads zBuf through GetZ, which
 * applies HeightScale and a 24-bit clamp. The result is either written as height colours carrying
 * the source alpha, or turned into surface normals and lit with ambient, diffuse and specular
 * light. zBuf has a one-cell zero border around the selection bounds.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using UtensilsPDN;
using Texture_Object_Rounder.Resources;

namespace Texture_Object_Rounder
{
    [PluginSupportInfo(typeof(PropertyBasedEffectEZ.PluginSupportInfo), DisplayName = "Texture Object Rounder")]
    [EffectCategory(EffectCategory.Effect)]

    public class EffectPlugin : PropertyBasedEffectEZ
    {
        // EffectInfo is shared by every effect built on PropertyBasedEffectEZ, so each new instance sets
        // it to this effect's settings: field initializers run before the base constructor reads it.
        private readonly bool effectInfoSet = SetEffectInfo();

        /// <summary>
        /// Returns true only so it can initialise the instance field above; the real work is
        /// setting the base class's static properties.
        /// </summary>
        static bool SetEffectInfo()
        {
            MenuName = "Texture Object Rounder";
            TitleBarName = "Texture Object Rounder";
            Submenu = "Height Map";
            HasUserInterface = true;
            Uri = "https://forums.getpaint.net/topic/111754-texture-object-rounder/";
            HelpMenuHeight = 0;

            HelpMenuText = Texture_Object_Rounder.Properties.Resources.Help;
            Icon = Texture_Object_Rounder.Properties.Resources.Icon;
            return true;
        }
        // Controls:
        private double HeightScale = 1;
        private bool Use24Bit = true;
        private bool ShowShading = false;
        private double TexHeightScale = 255;
        private bool TexScaleHeightRange = false;
        private ColorBgra AmbLightColor = ColorBgra.FromBgr(0, 0, 0);
        private ColorBgra DirLightColor = ColorBgra.FromBgr(255, 255, 255);
        /// <summary>
        /// Read by GetDirectionalLightDirection: Item2 and Item3 are degrees, while Item1 only
        /// picks the sign of the light vector.
        /// </summary>
        private Tuple<double, double, double> DirLightDirection = new Tuple<double, double, double>(0, 0, 0);
        private double DirLightIntensity = 1;
        private double Specularity = 0.2;
        private double SpecularConcentration = 8;

        /// <summary>
        /// The values returned for the shading checkbox and the last slider are kept as low and hi,
        /// so every control between them is passed along with the checkbox in add mode.
        /// </summary>
        protected override void ProcessControlValues()
        {
            int low, hi;

            pc.DoubleSlider("Height Map Scale", ref HeightScale, 0, 10);
            pc.CheckBox("Produce 24-Bit Height Map", ref Use24Bit);
            pc.SliderDecorationColors(new ColorBgra[] { ColorBgra.Gray, ColorBgra.White });
            pc.CheckBoxPrefix = "                ---------- Shading Controls ----------              ";
            low = pc.CheckBox("Show Shading (Disable before exiting)", ref ShowShading);
            pc.DoubleSliderDecimalPlaces = 2;
            pc.DoubleSliderUseExponentialScaleForNext();
            pc.DoubleSlider("Texture Height Scale (Only affects shading)", ref TexHeightScale, 0, 2000);

            pc.ColorWheel("Ambient Light Color", ref AmbLightColor);
            pc.ColorWheel("Directional Light Color", ref DirLightColor);
            pc.RollRotateControlDecimalPlaces = 1;
            pc.RollRotateControl("Directional Light Direction", ref DirLightDirection);
            pc.DoubleSlider("Directional Light Intensity", ref DirLightIntensity, 0, 6);
            pc.DoubleSliderDecimalPlaces = 3;
            pc.DoubleSlider("Specularity", ref Specularity, 0, 1);
            pc.DoubleSliderDecimalPlaces = 2;
            hi = pc.DoubleSlider("Specular Concentration (Exponent)", ref SpecularConcentration, 1, 100);

            if (pc.IsAddMode)
                pc.EnableControlsIfCheckBoxChecked(low, pc.RangeToArray(low + 1, hi));
        }

        private Surface Src, Dst;
        private float heightScale;
        /// <summary>
        /// Largest 24-bit value; GetZ clamps scaled heights to it so they fit in three colour
        /// bytes.
        /// </summary>
        private const int zRange = 0xFFFFFF;
        private const float zMax = (float)zRange;
        private int SelLeft, SelRight, SelTop, SelBottom;
        private int SelWidth, SelHeight;
        private float[,] zBuf;
        private bool zBufScanned;

        /// <summary>
        /// Multiplying a 24-bit height by 1/65536 keeps only its top byte, which gives the 8-bit
        /// grey level.
        /// </summary>
        private const float heightByteScale = 1f / 0x10000;
        private const float zRescale = 1f / 0x1000000;
        private float nzScale;
        private const float heightRescale = 0x10101;

        protected override void SetupRendering(Surface dst, Surface src)
        {
            Dst = dst;
            Src = src;

            // A radius of 255 pixels at scale 1 gives 255 * 0x10101 = 0xFFFFFF, exactly zMax;
            // larger products are clamped in GetZ.
            heightScale = heightRescale * (float)HeightScale;

            // Every pixel of the bounding rectangle is scanned, not only those inside the
            // selection shape.
            var selection = EnvironmentParameters.GetSelection(src.Bounds);
            var bounds = selection.GetBoundsInt();
            SelLeft = bounds.Left;
            SelRight = bounds.Right;
            SelTop = bounds.Top;
            SelBottom = bounds.Bottom;
            SelWidth = bounds.Width;
            SelHeight = bounds.Height;

            if (ShowShading)
            {
                SetupShading(AmbLightColor, DirLightColor, DirLightDirection, DirLightIntensity, Specularity, SpecularConcentration);

                float h = (float)TexHeightScale;
                if (TexScaleHeightRange)
                    h *= .1f;
                // z / 2^24 turns a scaled height back into roughly radius/255. With the default
                // 255, two neighbours whose radii differ by 2 give 0.5 * 255 * 2 * 65793 / 2^24 ≈
                // 1.0, the true slope of the arc.
                float hripple = zRescale * h;
                nzScale = .5f * hripple;
            }

            // The scan runs until one setup completes it. zBuf keeps radii before HeightScale is
            // applied, so later setups reuse it.
            if (zBuf == null || !zBufScanned)
            {
                // The +2 adds a zero column and row on each side, so GetGradient can read x±1 and
                // y±1 at the selection edges.
                zBuf = new float[SelWidth + 2, SelHeight + 2];
                GetZs();
            }
        }

        private void GetZs()
        {
            for (int Y = SelTop; Y < SelBottom; Y++)
            {
                // A cancelled scan stops here unfinished, so the next setup scans again.
                if (IsCancelRequested)
                    return;
                ProcessRow(Y);
            }
            zBufScanned = true;
        }

        /// <summary>
        /// A run is a stretch of non-zero alpha. Partly transparent pixels before its first solid
        /// pixel, and after its last, widen the circle by their coverage. Each processed X writes
        /// exactly one cell, so zBufX stays at X - SelLeft + 1.
        /// </summary>
        private void ProcessRow(int Y)
        {
            int X = SelLeft;
            int zBufX = 1;
            int zBufY = (Y - SelTop + 1);
            int firstX = -1, lastX = -1, beginObjX = -1;
            int beginColorSum = 0, endColorSum = 0;

            // One step past the selection, read as transparent, so that a run reaching the right edge
            // is rounded too (it writes only the zero border cell).
            for (; X <= SelRight; X++)
            {
                int a = X < SelRight ? Src[X, Y].A : 0;
                if (a == 0)
                {
                    if (firstX != -1)
                    {
                        if (beginObjX != -1)
                        {
                            // Coverage extends the edges fractionally. For example, leading alphas
                            // 128 and 127 sum to 255 and move BO one pixel left of the first solid
                            // pixel.
                            float BO = beginObjX - lRescale * beginColorSum;
                            float EO = lastX + lRescale * endColorSum;
                            zBufX = RenderRoundedSlice(zBufX, zBufY, firstX, X - 1, BO, EO);
                        }
                        else
                            zBufX = ClearSlice(zBufX, zBufY, firstX, X - 1);
                        firstX = -1;
                        beginObjX = -1;
                    }
                    // The transparent pixel itself gets zero height after the run before it has
                    // been flushed.
                    zBuf[zBufX++, zBufY] = 0;
                }
                else
                {
                    if (firstX == -1)
                    {
                        firstX = X;
                        beginColorSum = 0;
                    }

                    // cRange is 255, so any alpha below full opacity counts as anti-aliasing.
                    if (a < cRange)
                    { // Anti-aliased pixel
                        if (beginObjX == -1)
                            beginColorSum += a;
                        else
                            endColorSum += a;
                    }
                    else
                    {  // Solid pixel.
                        if (beginObjX == -1)
                            beginObjX = X;
                        lastX = X;
                        // The reset means only partial pixels after the last solid one widen the
                        // right edge; partial pixels between solid ones add nothing.
                        endColorSum = 0;
                    }
                }
            }
        }

        // Render a surface slice with rounded sides.
        private int RenderRoundedSlice(int zBufX, int zBufY,
                                       int firstX, int lastX,
                                       float beginObjX, float endObjX)
        {
            // Height is the arc sqrt(R² - DX²). For BO=10 and EO=20, mid is 15 and R² is 25. X=12
            // gives 4, X=15 gives 5, and X=10 gives 0.
            var midX = .5f * (beginObjX + endObjX);
            var R = .5f * (endObjX - beginObjX);
            R *= R;
            for (int X = firstX; X <= lastX;)
            {
                float DX = X - midX;
                float DXR = R - DX * DX;
                // Pixels beyond the circle, such as leading partial pixels left of BO, get zero.
                zBuf[zBufX++, zBufY] = DXR < 0 ? 0 : (float)Math.Sqrt(DXR);
                X++;
            }
            return zBufX;
        }

        // Render a slice of full transparency (z = 0) for the given X range.
        private int ClearSlice(int zBufX, int zBufY,
                               int firstX, int lastX)
        {
            for (int X = firstX; X <= lastX;)
            {
                zBuf[zBufX++, zBufY] = 0;
                X++;
            }
            return zBufX;
        }

        protected override void Render(Surface dst, Surface src, Rectangle rect)
        {
            if (ShowShading)
                RenderShaded(rect.Left, rect.Right, rect.Top, rect.Bottom);
            else
                RenderUnshaded(rect.Left, rect.Right, rect.Top, rect.Bottom);
            return;
        }

        private void RenderUnshaded(int left, int right, int top, int bottom)
        {
            ColorBgra dstPixel;
            for (int Y = top; Y < bottom; Y++)
            {
                var zBufY = (Y - SelTop + 1);
                for (int X = left; X < right; X++)
                {
                    var zBufX = (X - SelLeft + 1);
                    var z = GetZ(zBufX, zBufY);
                    // The 24-bit path spreads the clamped height over the B, G and R bytes. The
                    // 8-bit path keeps the top byte in all three, so a radius of 4 at scale 1 (z =
                    // 263172) becomes grey 4.
                    if (Use24Bit)
                        dstPixel = ColorBgra.FromUInt32((uint)z);
                    else
                        dstPixel = ColorBgra.FromBgr((byte)(heightByteScale * z), (byte)(heightByteScale * z), (byte)(heightByteScale * z));
                    // The source alpha is kept, so transparent pixels stay transparent whatever
                    // height they hold.
                    Dst[X, Y] = dstPixel.NewAlpha(Src[X, Y].A);
                }
            }
        }

        private void RenderShaded(int left, int right, int top, int bottom)
        {
            for (int Y = top; Y < bottom; Y++)
                for (int X = left; X < right; X++)
                    Dst[X, Y] = GetShadedPixel(X, Y);
        }

        private ColorBgra GetShadedPixel(int x, int y)
        {
            float dZdX, dZdY;
            int a = Src[x, y].A;
            if (a == 0)
                return ColorBgra.Transparent;
            GetGradient(x, y, out dZdX, out dZdY);
            // The normal is (dZdX, dZdY, 1) scaled to unit length; d is both the scale factor and
            // the normal's z component.
            float d = 1 / (float)Math.Sqrt(1 + dZdX * dZdX + dZdY * dZdY);
            float nX = dZdX * d;
            float nY = dZdY * d;
            // A white base makes the output show only the lighting, with the source alpha kept.
            ColorBgra srcPixel = WhitePixel.NewAlpha((byte)a);
            return Shade(srcPixel, nX, nY, d);
        }

        private void GetGradient(int x, int y,
                                 out float dX, out float dY)
        {
            x = x - SelLeft + 1;
            y = y - SelTop + 1;
            // The central difference spans two pixels, and the 0.5 for that is already folded into
            // nzScale.
            dX = nzScale * (GetZ(x + 1, y) - GetZ(x - 1, y));
            dY = nzScale * (GetZ(x, y + 1) - GetZ(x, y - 1));
        }

        private float GetZ(int x, int y)
        {
            float z = heightScale * zBuf[x, y];
            return (z > zMax ? zMax : z);
        }

        private ColorBgra TransparentBlack = ColorBgra.FromBgra(0, 0, 0, 0);
        private ColorBgra WhitePixel = ColorBgra.White;

        private const double shadeDegToRad = Math.PI / 180;
        private const int cRange = 0xFF;
        private const float lRescale = 1f / cRange;
        private const double AlphaScale = 1.0 / cRange;

        private float lX, lY, lZ;
        private float ambB, ambG, ambR;
        private float dirB, dirG, dirR;
        private float specB, specG, specR;
        private bool specular;
        private double specExp;
        /// <summary>
        /// Scaling the largest channel to 255.9 and truncating yields 255 without spilling over.
        /// </summary>
        private const float maxColor = cRange + .9f; // 255.9

        private void SetupShading(ColorBgra ambLightColor, ColorBgra dirLightColor,
                                  Tuple<double, double, double> dirLightDirection, double dirLightIntensity,
                                  double specularity, double specularConcentration)
        {
            float specInt = (float)specularity;
            // The specular colour stays on the 0–255 scale, because it is added straight to the
            // output channels.
            float specLum = specInt * (float)dirLightIntensity;
            specB = specLum * dirLightColor.B;
            specG = specLum * dirLightColor.G;
            specR = specLum * dirLightColor.R;
            specular = specInt != 0;
            specExp = specularConcentration;

            GetDirectionalLightDirection(dirLightDirection);

            // The diffuse share is (1 - specularity) of the intensity. For a white light,
            // intensity 1 and specularity 0.2, a white pixel lit head-on gets 0.8 * 255 = 204.
            float dirLightScale = (1 - specInt) * lRescale * (float)dirLightIntensity;
            dirB = dirLightScale * dirLightColor.B;
            dirG = dirLightScale * dirLightColor.G;
            dirR = dirLightScale * dirLightColor.R;

            ambB = lRescale * ambLightColor.B;
            ambG = lRescale * ambLightColor.G;
            ambR = lRescale * ambLightColor.R;
        }

        private void GetDirectionalLightDirection(Tuple<double, double, double> dir)
        {
            double angXY = shadeDegToRad * dir.Item2;
            double angZ = shadeDegToRad * dir.Item3;
            double chzAngZ = Math.Sin(angZ);
            // Item1 only flips the vector: a roll within ±90 degrees negates the light direction.
            var dirScale = (Math.Abs(dir.Item1) <= 90 ? -1f : 1f);
            lX = dirScale * (float)(Math.Cos(angXY) * chzAngZ);
            lY = dirScale * (float)(Math.Sin(angXY) * chzAngZ);
            // With Item3 = 0 and roll 0, the light is (0, 0, 1), so a flat area (normal 0, 0, 1)
            // gets cosTheta = 1.
            lZ = -dirScale * (float)Math.Cos(angZ);
        }

        private ColorBgra Shade(ColorBgra pixelColor,
                                float nX, float nY, float nZ)
        {
            float b = pixelColor.B;
            float g = pixelColor.G;
            float r = pixelColor.R;
            byte a = pixelColor.A;
            if (a == 0)
                return pixelColor;
            // Calculate dot product of normal and directional light vectors:
            float cosTheta = nX * lX + nY * lY + nZ * lZ;
            // Surfaces facing away from the light get ambient light only.
            if (cosTheta < 0)
                cosTheta = 0;
            // Calculate the diffuse lighting on each subpixel color:
            float B = (ambB + cosTheta * dirB) * b;
            float G = (ambG + cosTheta * dirG) * g;
            float R = (ambR + cosTheta * dirR) * r;
            // Calculate the specular lighting, if needed:
            if (specular)
            {	// Calculate dot product of specular vector with camera:
                // This is the z component of the reflected light 2(n·l)n - l, i.e. its alignment
                // with a viewer looking along z.
                float cosAlpha = 2 * cosTheta * nZ - lZ;
                if (cosAlpha > 0)
                {	// Get specular intensity:
                    float T = (float)(Math.Pow(cosAlpha, specExp));
                    // Add specular to resulting color:
                    B += T * specB;
                    G += T * specG;
                    R += T * specR;
                }
            }
            // Round up from 0x7F:
            B += .5f;
            G += .5f;
            R += .5f;

            // When any channel would exceed 255, all three are scaled together to keep their
            // ratios.
            if (B >= cRange + 1 || G >= cRange + 1 || R >= cRange + 1)
                RescaleColor(ref B, ref G, ref R);
            return ColorBgra.FromBgra
            ((byte)B, (byte)G, (byte)R, a);
        }

        // Limit the maximum brightness of a color:
        private void RescaleColor(ref float b, ref float g, ref float r)
        {
            float maxBGR = b;
            if (maxBGR < g)
                maxBGR = g;
            if (maxBGR < r)
                maxBGR = r;
            // For example, B=300, G=150 and R=100 give a factor of 255.9/300. The results 255.9,
            // 127.95 and 85.3 truncate to 255, 127 and 85.
            float scaleFactor = maxColor / maxBGR;
            r *= scaleFactor;
            g *= scaleFactor;
            b *= scaleFactor;
        }

    }
}
