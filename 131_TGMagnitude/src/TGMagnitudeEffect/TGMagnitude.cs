/*
 * Draws edge outlines: for each destination pixel it measures how sharply brightness changes
 * around the matching source point, turns that strength into a grey outline layer and a tinted
 * copy of the source, then merges the two with a chosen blend op. Render walks each rectangle,
 * GetTopAndBotAA averages a grid of subsamples, GetTopAndBot builds each subsample from the edge
 * strength that tgmagnitude returns, and GetShading blends the averaged pair. OnSetRenderInfo has
 * to run first, because it copies the dialog values into the fields these helpers read. Render
 * then sets Src and the subsample grid before any sampling.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using TGMagnitude.Properties;

namespace TGMagnitudeEffect {

    // Define version and website
    public class PluginSupportInfo : IPluginSupportInfo {
        public string Author { get { return "Pat Example"; } }
        public string Copyright { get { return ((System.Reflection.AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyCopyrightAttribute), false)[0]).Copyright; } }
        public string DisplayName { get { return ((System.Reflection.AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyProductAttribute), false)[0]).Product; } }
        public Version Version { get { return GetType().Assembly.GetName().Version; } }
        public Uri WebsiteUri { get { return new Uri("http://www.getpaint.net/redirect/plugins.html"); } }
    }

    /// <summary>
    /// Carries the two layers built from one source point, so the edge strength is computed once
    /// and feeds both. BWpix is the grey outline and Colpix is the source colour faded toward
    /// white.
    /// </summary>
    public struct TwoPixels {
        public ColorBgra BWpix;
        public ColorBgra Colpix;
        public TwoPixels(ColorBgra tBWpix, ColorBgra tColpix) {
            BWpix = tBWpix;
            Colpix = tColpix;
        }
    }

    [PluginSupportInfo(typeof(PluginSupportInfo))]
    public class TGMagnitudeEffectPlugin : PropertyBasedEffect {

        /// <summary>
        /// The order here is the order the dialog shows its controls in, and OnSetRenderInfo reads
        /// each value back by these names.
        /// </summary>
        public enum PropertyNames {
            Intensity,
            Blendtype,
            Colouring,
            BackOpacity,
            AAlevel
        }

        /// <summary>
        /// Gold to Emerald have no library op of their own. GetShading builds a two-tone tint for
        /// each of them and then applies the glow op.
        /// </summary>
        public enum BlendtypeOptions {
            Normal,
            Multiply,
            Additive,
            ColorBurn,
            ColorDodge,
            Reflect,
            Glow,
            Overlay,
            Difference,
            Negation,
            Lighten,
            Darken,
            Screen,
            Xor,
            Gold,
            Copper,
            Ruby,
            Amethyst,
            Sapphire,
            Emerald
        }

        BlendtypeOptions blendtype;
        /// <summary>
        /// Colouring slider value from 0 to 1. GetShading scales it to 0–255 and uses it as the
        /// alpha of the colour layer.
        /// </summary>
        double colour;
        /// <summary>
        /// Raw Intensity slider value from 0 to 1. OnSetRenderInfo overwrites this start value
        /// before any rendering happens.
        /// </summary>
        double intensitySV = 500;
        int backopacity = 255;              // lowering makes AA visible
        int aalevel = 1;                    // Anti-Aliasing level, slower if values becomes >2.
        Surface Src;
        /// <summary>
        /// Edge-strength multiplier, equal to intensitySV * 20. The 0–1 slider therefore gives 0 to
        /// 20, and the default 0.5 gives 10.
        /// </summary>
        double intensity;
        /// <summary>
        /// The ss fields describe the subsample grid set by SetupForSubpixels. Render,
        /// GetTopAndBotAA and the rounding steps all read them.
        /// </summary>
        int ssXSamples;
        int ssYSamples;
        int ssSamples;
        int ssTwiceSamples;
        float ssXStart;
        float ssYStart;
        float ssXStep;
        float ssYStep;

        public static string StaticName { get { return "TGMagnitude"; } }

        public static Image StaticIcon { get { return Resources.TGMagnitude; } }

        // the different Blend Modes
        UserBlendOp normalOp = new UserBlendOps.NormalBlendOp();
        /// <summary>
        /// These op instances are created once per effect and reused for every pixel that
        /// GetShading blends.
        /// </summary>
        UserBlendOp multiplyOp = new UserBlendOps.MultiplyBlendOp();
        UserBlendOp additiveOp = new UserBlendOps.AdditiveBlendOp();
        UserBlendOp colorburnOp = new UserBlendOps.ColorBurnBlendOp();
        UserBlendOp colordodgeOp = new UserBlendOps.ColorDodgeBlendOp();
        UserBlendOp reflectOp = new UserBlendOps.ReflectBlendOp();
        UserBlendOp glowOp = new UserBlendOps.GlowBlendOp();
        UserBlendOp overlayOp = new UserBlendOps.OverlayBlendOp();
        UserBlendOp differenceOp = new UserBlendOps.DifferenceBlendOp();
        UserBlendOp negationOp = new UserBlendOps.NegationBlendOp();
        UserBlendOp lightenOp = new UserBlendOps.LightenBlendOp();
        UserBlendOp darkenOp = new UserBlendOps.DarkenBlendOp();
        UserBlendOp screenOp = new UserBlendOps.ScreenBlendOp();
        UserBlendOp xorOp = new UserBlendOps.XorBlendOp();


        public TGMagnitudeEffectPlugin() : base(StaticName, StaticIcon, SubmenuNames.Stylize, EffectFlags.Configurable) {
        }

        protected override PropertyCollection OnCreatePropertyCollection() {
            List<Property> props = new List<Property>();

            // Ranges: Intensity and Colouring run from 0 to 1. BackOpacity runs from 0 to 255.
            // AAlevel runs from 1 to 4, giving a square grid of 1 to 16 subsamples per pixel.
            props.Add(new DoubleProperty(PropertyNames.Intensity, 0.5, 0, 1));
            props.Add(StaticListChoiceProperty.CreateForEnum(PropertyNames.Blendtype, BlendtypeOptions.Normal, false));
            props.Add(new DoubleProperty(PropertyNames.Colouring, 0.5, 0, 1));
            props.Add(new Int32Property(PropertyNames.BackOpacity, 255, 0, 255));
            // Each subsample costs ten bilinear lookups: nine in tgmagnitude and one in
            // GetTopAndBot. Level 4 therefore costs 160 lookups per pixel.
            props.Add(new Int32Property(PropertyNames.AAlevel, 1, 1, 4));

            return new PropertyCollection(props);
        }





        protected override ControlInfo OnCreateConfigUI(PropertyCollection props) {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            // Only Intensity and Colouring get custom slider and spin steps. The two integer
            // properties keep the default controls and get only a label.
            configUI.SetPropertyControlValue(PropertyNames.Intensity, ControlInfoPropertyNames.DisplayName, "Intensity");
            configUI.SetPropertyControlValue(PropertyNames.Intensity, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Intensity, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Intensity, ControlInfoPropertyNames.UpDownIncrement, 0.01);



            configUI.SetPropertyControlValue(PropertyNames.Blendtype, ControlInfoPropertyNames.DisplayName, "Colour blend mode for outlines");
            // The label for each choice is set by enum value, so the list still matches if the
            // enum is reordered. A new enum member shows its raw name until a label is added here.
            PropertyControlInfo BlendtypeControl = configUI.FindControlForPropertyName(PropertyNames.Blendtype);
            BlendtypeControl.SetValueDisplayName(BlendtypeOptions.Normal, "Normal");
            BlendtypeControl.SetValueDisplayName(BlendtypeOptions.Multiply, "Multiply");
            BlendtypeControl.SetValueDisplayName(BlendtypeOptions.Additive, "Additive");
            BlendtypeControl.SetValueDisplayName(BlendtypeOptions.ColorBurn, "Color Burn");
            BlendtypeControl.SetValueDisplayName(BlendtypeOptions.ColorDodge, "Color Dodge");
            BlendtypeControl.SetValueDisplayName(BlendtypeOptions.Reflect, "Reflect");
            BlendtypeControl.SetValueDisplayName(BlendtypeOptions.Glow, "Glow");
            BlendtypeControl.SetValueDisplayName(BlendtypeOptions.Overlay, "Overlay");
            BlendtypeControl.SetValueDisplayName(BlendtypeOptions.Difference, "Difference");
            BlendtypeControl.SetValueDisplayName(BlendtypeOptions.Negation, "Negation");
            BlendtypeControl.SetValueDisplayName(BlendtypeOptions.Lighten, "Lighten");
            BlendtypeControl.SetValueDisplayName(BlendtypeOptions.Darken, "Darken");
            BlendtypeControl.SetValueDisplayName(BlendtypeOptions.Screen, "Screen");
            BlendtypeControl.SetValueDisplayName(BlendtypeOptions.Xor, "Xor");
            BlendtypeControl.SetValueDisplayName(BlendtypeOptions.Gold, "Gold");
            BlendtypeControl.SetValueDisplayName(BlendtypeOptions.Copper, "Copper");
            BlendtypeControl.SetValueDisplayName(BlendtypeOptions.Ruby, "Ruby");
            BlendtypeControl.SetValueDisplayName(BlendtypeOptions.Amethyst, "Amethyst");
            BlendtypeControl.SetValueDisplayName(BlendtypeOptions.Sapphire, "Sapphire");
            BlendtypeControl.SetValueDisplayName(BlendtypeOptions.Emerald, "Emerald");




            configUI.SetPropertyControlValue(PropertyNames.Colouring, ControlInfoPropertyNames.DisplayName, "Colouring");
            configUI.SetPropertyControlValue(PropertyNames.Colouring, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Colouring, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Colouring, ControlInfoPropertyNames.UpDownIncrement, 0.01);


            configUI.SetPropertyControlValue(PropertyNames.BackOpacity, ControlInfoPropertyNames.DisplayName, "Background opacity");

            configUI.SetPropertyControlValue(PropertyNames.AAlevel, ControlInfoPropertyNames.DisplayName, "AAsmoothing (slower > 2!)");



            return configUI;
        }



        /// <summary>
        /// Copies every dialog value into fields before rendering. Only after that does it derive
        /// intensity, because intensity depends on the freshly read intensitySV.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs) {
            intensitySV = newToken.GetProperty<DoubleProperty>(PropertyNames.Intensity).Value;
            blendtype = (BlendtypeOptions)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Blendtype).Value;
            colour = newToken.GetProperty<DoubleProperty>(PropertyNames.Colouring).Value;
            backopacity = newToken.GetProperty<Int32Property>(PropertyNames.BackOpacity).Value;
            aalevel = newToken.GetProperty<Int32Property>(PropertyNames.AAlevel).Value;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
            intensity = (intensitySV * 20);
        }


        /// <summary>
        /// Runs before the dialog opens. It replaces the window title, then lets the base apply its
        /// own window properties.
        /// </summary>
        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props) {
            // Change the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = "TGMagnitude          July\'17       Pat Example";
            base.OnCustomizeConfigUIWindowProperties(props);
        }




        /// <summary>
        /// Breaks the effect's computations up into ROIs.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length) {
            // An empty batch returns at once. Otherwise each rectangle in the slice startIndex to
            // startIndex + length is rendered in turn.
            if (length == 0) {
                return;
            }
          
            for (int i = startIndex; i < startIndex + length; ++i) {
                this.Render(this.DstArgs.Surface, this.SrcArgs.Surface, rois[i]);
            }
        }




        /// <summary>
        /// Returns the edge strength at a source point, which may be fractional. It takes bilinear
        /// samples one pixel away in each of the eight directions and rates each by the sum of
        /// B+G+R (0 to 765).
        /// </summary>
        double tgmagnitude(float x, float y) {

            double magnitude = 0;

            ColorBgra currentPixel = Src.GetBilinearSampleClamped(x, y);
            int currentAlpha = currentPixel.A;// A=0 is transparent
            // A transparent centre counts as no edge, so fully transparent areas never get an
            // outline.
            if (currentAlpha == 0) // Full transparency 
            {
                magnitude = 0;
                return magnitude;
            }

            int currentPixelV = (int)(currentPixel.B) + (int)(currentPixel.G) + (int)(currentPixel.R);

            int topLeft, top, topRight, left, right, bottomLeft, bottom, bottomRight;

            ColorBgra topLeftPixel = Src.GetBilinearSampleClamped(x - 1, y - 1);
            // A transparent neighbour takes the centre's value. Its colour channels therefore add
            // no false edge at the border of transparent areas.
            if (topLeftPixel.A == 0) { topLeft = currentPixelV; }
            else { topLeft = (int)(topLeftPixel.B) + (int)(topLeftPixel.G) + (int)(topLeftPixel.R); }

            ColorBgra topPixel = Src.GetBilinearSampleClamped(x, y - 1);
            if (topPixel.A == 0) { top = currentPixelV; }
            else { top = (int)(topPixel.B) + (int)(topPixel.G) + (int)(topPixel.R); }

            ColorBgra topRightPixel = Src.GetBilinearSampleClamped(x + 1, y - 1);
            if (topRightPixel.A == 0) { topRight = currentPixelV; }
            else { topRight = (int)(topRightPixel.B) + (int)(topRightPixel.G) + (int)(topRightPixel.R); }

            ColorBgra leftPixel = Src.GetBilinearSampleClamped(x - 1, y);
            if (leftPixel.A == 0) { left = currentPixelV; }
            else { left = (int)(leftPixel.B) + (int)(leftPixel.G) + (int)(leftPixel.R); }

            ColorBgra rightPixel = Src.GetBilinearSampleClamped(x + 1, y);
            if (rightPixel.A == 0) { right = currentPixelV; }
            else { right = (int)(rightPixel.B) + (int)(rightPixel.G) + (int)(rightPixel.R); }


            ColorBgra bottomLeftPixel = Src.GetBilinearSampleClamped(x - 1, y + 1);
            if (bottomLeftPixel.A == 0) { bottomLeft = currentPixelV; }
            else { bottomLeft = (int)(bottomLeftPixel.B) + (int)(bottomLeftPixel.G) + (int)(bottomLeftPixel.R); }

            ColorBgra bottomPixel = Src.GetBilinearSampleClamped(x, y + 1);
            if (bottomPixel.A == 0) { bottom = currentPixelV; }
            else { bottom = (int)(bottomPixel.B) + (int)(bottomPixel.G) + (int)(bottomPixel.R); }

            ColorBgra bottomRightPixel = Src.GetBilinearSampleClamped(x + 1, y + 1);
            if (bottomRightPixel.A == 0) { bottomRight = currentPixelV; }
            else { bottomRight = (int)(bottomRightPixel.B) + (int)(bottomRightPixel.G) + (int)(bottomRightPixel.R); }

            double average = (topLeft + top + topRight + left + currentPixelV + right + bottomLeft + bottom + bottomRight) / 9.0;


            double current = (right - average);
            double currentright = (topRight - average);
            double currentleft = (topLeft - average);
            double currentdown = (bottomLeft - average);
            double currentdown2 = (bottomRight - average);
            double currentdownUP = (left - average);
            double currentup = (top - average);
            double currentupDown = (bottom - average);


            // These weights form a Sobel-like kernel. The largest numerator is 765 + 0.5*(765+765)
            // = 1530, so dividing by 1530 keeps each component within -1 to 1. The magnitude
            // therefore ranges from 0 to about 1.41.
            double gY = ((current + 0.5 * (currentright + currentdown2) - currentdownUP - 0.5 * (currentleft + currentdown))) / 1530;
            double gX = ((currentup + 0.5 * (currentright + currentleft) - currentupDown - 0.5 * (currentdown + currentdown2))) / 1530;
            // Example: a white column to the right and a black column to the left gives one
            // component of 1530/1530 = 1 and the other 0, for a magnitude of 1. A flat area gives
            // 0.
            magnitude = (float)(Math.Sqrt(gY * gY + gX * gX));

            return magnitude;


        }




        /// <summary>
        /// Blends the colour layer over the grey layer. The colour layer's alpha is the Colouring
        /// value, for example 0.5 → 127.
        /// </summary>
        ColorBgra GetShading(TwoPixels AABotAndTop) {
            ColorBgra fastCol = AABotAndTop.Colpix;
            ColorBgra Bot = AABotAndTop.BWpix;
            fastCol.A = (byte)(colour * 255);
            ColorBgra Coltop = fastCol;
            // Brightness of the colour pixel rescaled to 0–255. White gives 255 and (100,100,100)
            // gives 100. The gem modes use it as the alpha of their bright tone.
            byte Altp = (byte)((((fastCol.B + fastCol.G + fastCol.R) / 765.0) * 255));

            switch (blendtype) {
                case BlendtypeOptions.Normal:
                    Coltop = normalOp.Apply(Bot, fastCol);
                    break;

                case BlendtypeOptions.Multiply:
                    Coltop = multiplyOp.Apply(Bot, fastCol);
                    break;

                case BlendtypeOptions.Additive:
                    Coltop = additiveOp.Apply(Bot, fastCol);
                    break;

                case BlendtypeOptions.ColorBurn:
                    Coltop = colorburnOp.Apply(Bot, fastCol);
                    break;

                case BlendtypeOptions.ColorDodge:
                    Coltop = colordodgeOp.Apply(Bot, fastCol);
                    break;

                case BlendtypeOptions.Reflect:
                    Coltop = reflectOp.Apply(Bot, fastCol);
                    break;

                case BlendtypeOptions.Glow:
                    Coltop = glowOp.Apply(Bot, fastCol);
                    break;

                case BlendtypeOptions.Overlay:
                    Coltop = overlayOp.Apply(Bot, fastCol);
                    break;

                case BlendtypeOptions.Difference:
                    Coltop = differenceOp.Apply(Bot, fastCol);
                    break;

                case BlendtypeOptions.Negation:
                    Coltop = negationOp.Apply(Bot, fastCol);
                    break;

                case BlendtypeOptions.Lighten:
                    Coltop = lightenOp.Apply(Bot, fastCol);
                    break;

                case BlendtypeOptions.Darken:
                    Coltop = darkenOp.Apply(Bot, fastCol);
                    break;

                case BlendtypeOptions.Screen:

                    Coltop = screenOp.Apply(Bot, fastCol);
                    break;

                case BlendtypeOptions.Xor:
                    Coltop = xorOp.Apply(Bot, fastCol);
                    break;


                // The bright tone is composited over the dark tone at alpha Altp, so brighter
                // colour pixels lean toward the bright tone. The result then goes back to
                // Colouring alpha and is glowed over the grey layer.
                case BlendtypeOptions.Gold:
                    ColorBgra fastGolddark = ColorBgra.FromBgr(0, 60, 109);  // dark gold
                    ColorBgra fastGoldtop = ColorBgra.FromBgr(135, 219, 255); // bright gold   bright=verylightyellow
                    fastGoldtop.A = Altp;
                    fastCol = normalOp.Apply(fastGolddark, fastGoldtop);
                    fastCol.A = (byte)(colour * 255);
                    Coltop = glowOp.Apply(Bot, fastCol);
                    break;
                case BlendtypeOptions.Copper:
                    ColorBgra fastCopperdark = ColorBgra.FromBgr(23, 31, 96);  // dark brown 
                    ColorBgra fastCoppertop = ColorBgra.FromBgr(93, 142, 247); // bright orange
                    fastCoppertop.A = Altp;
                    fastCol = normalOp.Apply(fastCopperdark, fastCoppertop);
                    fastCol.A = (byte)(colour * 255);
                    Coltop = glowOp.Apply(Bot, fastCol);
                    break;
                case BlendtypeOptions.Ruby:
                    ColorBgra fastRubydark = ColorBgra.FromBgr(91, 0, 165); // dark redish 
                    ColorBgra fastRubytop = ColorBgra.FromBgr(107, 124, 255);  // bright red=redish
                    fastRubytop.A = Altp;
                    fastCol = normalOp.Apply(fastRubydark, fastRubytop);
                    fastCol.A = (byte)(colour * 255);
                    Coltop = glowOp.Apply(Bot, fastCol);
                    break;
                case BlendtypeOptions.Amethyst:
                    ColorBgra fastAmetystdark = ColorBgra.FromBgr(114, 0, 63); // dark purple 
                    ColorBgra fastAmetysttop = ColorBgra.FromBgr(255, 109, 242);  // bright purple
                    fastAmetysttop.A = Altp;
                    fastCol = normalOp.Apply(fastAmetystdark, fastAmetysttop);
                    fastCol.A = (byte)(colour * 255);
                    Coltop = glowOp.Apply(Bot, fastCol);
                    break;
                case BlendtypeOptions.Sapphire:
                    ColorBgra fastSapphiredark = ColorBgra.FromBgr(140, 0, 0); // dark blue
                    ColorBgra fastSapphiretop = ColorBgra.FromBgr(255, 240, 155);  // bright blue=lightbluegrey
                    fastSapphiretop.A = Altp;
                    fastCol = normalOp.Apply(fastSapphiredark, fastSapphiretop);
                    fastCol.A = (byte)(colour * 255);
                    Coltop = glowOp.Apply(Bot, fastCol);
                    break;
                case BlendtypeOptions.Emerald:
                    ColorBgra fastEmeralddark = ColorBgra.FromBgr(61, 76, 0); // dark green
                    ColorBgra fastEmeraldtop = ColorBgra.FromBgr(127, 255, 180);  // bright green 
                    fastEmeraldtop.A = Altp;
                    fastCol = normalOp.Apply(fastEmeralddark, fastEmeraldtop);
                    fastCol.A = (byte)(colour * 255);
                    Coltop = glowOp.Apply(Bot, fastCol);
                    break;

                // If no case matches, Coltop keeps the unblended colour layer set above.
                default:

                    break;
            }
            // The result always takes the grey layer's alpha, so the blend modes change only
            // colour, never coverage.
            Coltop.A = Bot.A;

            return Coltop;
        }




        /// <summary>
        /// Builds an n×n grid centred on each pixel. For n = 2 the step is 0.5 and the start is
        /// 0.25, so samples fall at ±0.25 from the pixel coordinate. For n = 1 the single sample
        /// sits on the coordinate itself.
        /// </summary>
        void SetupForSubpixels(int xSamples, int ySamples) {
            this.ssXSamples = xSamples;
            this.ssYSamples = ySamples;
            this.ssSamples = xSamples * ySamples;
            this.ssTwiceSamples = xSamples * ySamples * 2;

            this.ssXStep = 1.0f / xSamples;
            this.ssYStep = 1.0f / ySamples;
            this.ssXStart = 0.5f * (1 - ssXStep);
            this.ssYStart = 0.5f * (1 - ssYStep);
        }

        /// <summary>
        /// Averages both layers over the subsample grid, weighting each sample's colours by the
        /// grey layer's alpha. Samples with alpha 0 add nothing.
        /// </summary>
        private TwoPixels GetTopAndBotAA(float cx, float cy) {

            TwoPixels ResultToPutOut = new TwoPixels(ColorBgra.AliceBlue, ColorBgra.AliceBlue);


            float nx = cx - ssXStart;
            float ny = cy - ssYStart;

            int a = 0;
            int b = 0;
            int g = 0;
            int r = 0;
            int bc = 0;
            int gc = 0;
            int rc = 0;


            ColorBgra bwpix1 = ColorBgra.AliceBlue;
            ColorBgra cpix1 = ColorBgra.AliceBlue;

            float sy = ny;
            for (int y = 0, cy2 = ssYSamples; y < cy2; y++, sy += ssYStep) {
                float sx = nx;
                for (int x = 0, cx2 = ssXSamples; x < cx2; x++, sx += ssXStep) {



                    TwoPixels AABotAndTop = GetTopAndBot(sx, sy);
                    bwpix1 = AABotAndTop.BWpix;
                    cpix1 = AABotAndTop.Colpix;



                    int alpha = bwpix1.A;
                    if (alpha != 0) {
                        {
                            // With at most 16 samples, each sum stays below 255*255*16 =
                            // 1,040,400. Even doubled, that fits easily in an int.
                            b += alpha * bwpix1.B;
                            bc += alpha * cpix1.B;
                            g += alpha * bwpix1.G;
                            gc += alpha * cpix1.G;
                            r += alpha * bwpix1.R;
                            rc += alpha * cpix1.R;
                            a += alpha;
                        }
                    }


                }
            }


            // If every subsample was transparent, both layers become transparent white. This also
            // keeps the divisions below from dividing by zero.
            if (a == 0) {

                ColorBgra fastfasttest = ColorBgra.FromBgra(255, 255, 255, 0); // fully transparent white
                ResultToPutOut.BWpix = fastfasttest;
                ResultToPutOut.Colpix = fastfasttest;
                return ResultToPutOut;
            }

            int doubledAlphaSum = a << 1;

            // (2*sum + a) / (2a) rounds sum/a to the nearest integer. For example, sum 300 with a
            // = 200 gives 800/400 = 2.
            b = ((b << 1) + a) / doubledAlphaSum;
            g = ((g << 1) + a) / doubledAlphaSum;
            r = ((r << 1) + a) / doubledAlphaSum;

            // Rounded mean alpha over all samples: (2A + n²) / (2n²). Summed alpha 255 over 4
            // samples gives (510 + 4) / 8 = 64.
            a = ((doubledAlphaSum + ssSamples) / ssTwiceSamples);

            // The colour channels are divided by the same doubled alpha sum as the grey channels.
            bc = (((bc << 1) + a) / doubledAlphaSum);
            gc = (((gc << 1) + a) / doubledAlphaSum);
            rc = (((rc << 1) + a) / doubledAlphaSum);

            cpix1 = ColorBgra.FromBgra(
            Int32Util.ClampToByte(bc),
           Int32Util.ClampToByte(gc),
            Int32Util.ClampToByte(rc),
            Int32Util.ClampToByte(a));

            bwpix1 = ColorBgra.FromBgra(
                 Int32Util.ClampToByte(b),
               Int32Util.ClampToByte(g),
                 Int32Util.ClampToByte(r),
                Int32Util.ClampToByte(a));

            ResultToPutOut.BWpix = bwpix1;
            ResultToPutOut.Colpix = cpix1;
            return ResultToPutOut;
        }






        /// <summary>
        /// Builds the two layers for one subsample point from its edge strength m, scaled by
        /// intensity.
        /// </summary>
        private TwoPixels GetTopAndBot(float x, float y) {

            double magnitude = tgmagnitude(x, y);


            TwoPixels ResultToPutOut = new TwoPixels(ColorBgra.AliceBlue, ColorBgra.AliceBlue);

            ColorBgra currentPixel = Src.GetBilinearSampleClamped(x, y);
            int b = currentPixel.B;
            int g = currentPixel.G;
            int r = currentPixel.R;
            byte same = currentPixel.A;


            // The grey value falls from white as the edge gets stronger. For example, m = 0.05
            // with intensity 10 gives 0.5*255 = 127, so the grey value is 128. Any product above
            // 255 clamps to black.
            byte greyed = Int32Util.ClampToByte(255 - (int)(magnitude * intensity * 255));
            r = greyed;
            g = greyed;
            b = greyed;
            // The alpha is the edge term plus BackOpacity, capped by the source alpha. At
            // BackOpacity 255 it equals the source alpha. At 0, flat areas turn fully transparent
            // and only edges remain.
            same = Math.Min(currentPixel.A, Int32Util.ClampToByte((int)(magnitude * intensity * 255) + backopacity));
            ColorBgra Bot = ColorBgra.FromBgra(
                  (byte)b,
                  (byte)g,
                  (byte)r,
                  same);

            ResultToPutOut.BWpix = Bot;  // greyed foreground

            // Each channel is 255 − m·intensity·(255 − c). A product of 0 gives white, 1 gives the
            // source colour, and larger values push below c and clamp at 0. For example, c = 100
            // with a product of 0.5 gives 178.
            int b2 = 255 - (int)(magnitude * intensity * (255 - currentPixel.B));
            int g2 = 255 - (int)(magnitude * intensity * (255 - currentPixel.G));
            int r2 = 255 - (int)(magnitude * intensity * (255 - currentPixel.R));

            ColorBgra Top = ColorBgra.FromBgra(Int32Util.ClampToByte(b2),
                  Int32Util.ClampToByte(g2),
                  Int32Util.ClampToByte(r2),
                  same);

            ResultToPutOut.Colpix = Top; // unGreyed foreground blended with col after
            return ResultToPutOut;
        }




        /// <summary>
        /// Renders the effect by averaging 4x4, 3x3, 2x2 or 1x1 subsamples of each destination pixel.
        /// </summary>
        private void Render(Surface dst, Surface src, Rectangle rect) {
            // Src and the ss fields are instance state read by the sampling helpers, so both are
            // set before the first pixel is sampled.
            Src = src;
            this.SetupForSubpixels(aalevel, aalevel);
            for (int y = rect.Top; y < rect.Bottom; ++y) {
                for (int x = rect.Left; x < rect.Right; ++x) {
                    // Every destination pixel is rewritten from the averaged pair. Its integer
                    // coordinate becomes the centre of the subsample grid.
                    dst[x, y] = GetShading(GetTopAndBotAA(x, y));
                }
            }
        }

    }
}
