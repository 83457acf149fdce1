/*
 * Paint.NET effect that replaces each pixel with the average of pixels sampled on a circle of the
 * chosen radius around it, then blends that average with the original pixel using one of 23 modes.
 * The host gets the settings and dialog from OnCreatePropertyCollection and OnCreateConfigUI, and
 * OnSetRenderInfo copies the chosen values into instance fields before OnRender is called with
 * batches of rectangles. Render walks each rectangle, calls Blur for the ring average and combines
 * it with the source pixel, either through a UserBlendOps instance or with inline per-channel
 * arithmetic. A radius of zero copies the source unchanged, and channels whose checkbox is cleared
 * keep the centre pixel's value in the average.
 */
namespace AveragedColorBlur
{
    using PaintDotNet;
    using PaintDotNet.Effects;
    using PaintDotNet.IndirectUI;
    using PaintDotNet.PropertySystem;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Reflection;
    using static PaintDotNet.UserBlendOps;

    [PluginSupportInfo(typeof(PluginSupportInfo))]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    public class AveragedColorBlurPlugin
        : PropertyBasedEffect
    {
        /// <summary>
        /// Property keys; each member names one entry in the property collection and is the key
        /// passed to GetProperty when the token is read.
        /// </summary>
        public enum PropertyNames
        {
            Radius,
            Red,
            Green,
            Blue,
            Alpha,
            Blend,
        }

        /// <summary>
        /// Blend modes in dropdown order; all 23 indices fit in a byte, which is how Render stores
        /// and compares the choice.
        /// </summary>
        public enum BlendOptions 
        {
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
            LinearBurn,
            SoftLight,
            HardLight,
            VividLight,
            LinearLight,
            PinLight,
            HardMix,
            Exclusion,
            Subtract,
            Divide
        }

        /// <summary>
        /// Settings copied from the config token by OnSetRenderInfo and read by Render and Blur for
        /// every pixel; nothing in rendering writes them.
        /// </summary>
        int Radius;
        bool Red;
        bool Green;
        bool Blue;
        bool Alpha;
        byte Blend;

        /// <summary>
        /// One reusable instance for each mode from Normal to Screen; the modes from LinearBurn on
        /// have no instance here and are computed inline in Render.
        /// </summary>
        NormalBlendOp normalOp = new NormalBlendOp();
        MultiplyBlendOp multiplyOp = new MultiplyBlendOp();
        AdditiveBlendOp additiveOp = new AdditiveBlendOp();
        ColorBurnBlendOp colorburnOp = new ColorBurnBlendOp();
        ColorDodgeBlendOp colordodgeOp = new ColorDodgeBlendOp();
        ReflectBlendOp reflectOp = new ReflectBlendOp();
        GlowBlendOp glowOp = new GlowBlendOp();
        OverlayBlendOp overlayOp = new OverlayBlendOp();
        DifferenceBlendOp differenceOp = new DifferenceBlendOp();
        NegationBlendOp negationOp = new NegationBlendOp();
        LightenBlendOp lightenOp = new LightenBlendOp();
        DarkenBlendOp darkenOp = new DarkenBlendOp();
        ScreenBlendOp screenOp = new ScreenBlendOp();

        /// <summary>
        /// Registers the effect under the Blurs submenu with its name and icon; Configurable makes
        /// the host show the dialog built below.
        /// </summary>
        public AveragedColorBlurPlugin()
            : base(EffectStrings.EffectName, StaticIcon, SubmenuNames.Blurs, EffectFlags.Configurable)
        {
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            // Radius defaults to 5 and ranges from 0 to 200; 0 makes Render copy the source
            // untouched.
            props.Add(new Int32Property(PropertyNames.Radius, 5, 0, 200));
            // Colour channels are blurred by default, while alpha keeps the original value unless
            // its box is checked.
            props.Add(new BooleanProperty(PropertyNames.Red, true));
            props.Add(new BooleanProperty(PropertyNames.Green, true));
            props.Add(new BooleanProperty(PropertyNames.Blue, true));
            props.Add(new BooleanProperty(PropertyNames.Alpha, false));
            // Default index 0 selects Normal.
            props.Add(StaticListChoiceProperty.CreateForEnum<BlendOptions>(PropertyNames.Blend, 0, false));

            List<PropertyCollectionRule> rules = new List<PropertyCollectionRule>();

            // Makes the blend dropdown read-only while Radius equals 0, matching Render, which
            // skips blending at that radius.
            rules.Add(new ReadOnlyBoundToValueRule<int, Int32Property>(PropertyNames.Blend, PropertyNames.Radius, 0, false));

            return new PropertyCollection(props, rules);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            // Kept so that display names can be set for each enum value below.
            PropertyControlInfo BlendControl = configUI.FindControlForPropertyName(PropertyNames.Blend);

            configUI.SetPropertyControlValue(PropertyNames.Radius, ControlInfoPropertyNames.DisplayName, EffectStrings.Radius);
            // Red carries the Channels caption and the other three checkboxes get an empty
            // caption, so the four show as one group; each Description supplies the checkbox's own
            // label.
            configUI.SetPropertyControlValue(PropertyNames.Red, ControlInfoPropertyNames.DisplayName, EffectStrings.Channels);
            configUI.SetPropertyControlValue(PropertyNames.Red, ControlInfoPropertyNames.Description, EffectStrings.Red);
            configUI.SetPropertyControlValue(PropertyNames.Green, ControlInfoPropertyNames.DisplayName, "");
            configUI.SetPropertyControlValue(PropertyNames.Green, ControlInfoPropertyNames.Description, EffectStrings.Green);
            configUI.SetPropertyControlValue(PropertyNames.Blue, ControlInfoPropertyNames.DisplayName, "");
            configUI.SetPropertyControlValue(PropertyNames.Blue, ControlInfoPropertyNames.Description, EffectStrings.Blue);
            configUI.SetPropertyControlValue(PropertyNames.Alpha, ControlInfoPropertyNames.DisplayName, "");
            configUI.SetPropertyControlValue(PropertyNames.Alpha, ControlInfoPropertyNames.Description, EffectStrings.Alpha);
            configUI.SetPropertyControlValue(PropertyNames.Blend, ControlInfoPropertyNames.DisplayName, EffectStrings.BlendingMode);

            // Each enum value gets a label from EffectStrings instead of its raw member name.
            BlendControl.SetValueDisplayName(BlendOptions.Normal, EffectStrings.Normal);
            BlendControl.SetValueDisplayName(BlendOptions.Multiply, EffectStrings.Multiply);
            BlendControl.SetValueDisplayName(BlendOptions.Additive, EffectStrings.Additive);
            BlendControl.SetValueDisplayName(BlendOptions.ColorBurn, EffectStrings.ColorBurn);
            BlendControl.SetValueDisplayName(BlendOptions.ColorDodge, EffectStrings.ColorDodge);
            BlendControl.SetValueDisplayName(BlendOptions.Reflect, EffectStrings.Reflect);
            BlendControl.SetValueDisplayName(BlendOptions.Glow, EffectStrings.Glow);
            BlendControl.SetValueDisplayName(BlendOptions.Overlay, EffectStrings.Overlay);
            BlendControl.SetValueDisplayName(BlendOptions.Difference, EffectStrings.Difference);
            BlendControl.SetValueDisplayName(BlendOptions.Negation, EffectStrings.Negation);
            BlendControl.SetValueDisplayName(BlendOptions.Lighten, EffectStrings.Lighten);
            BlendControl.SetValueDisplayName(BlendOptions.Darken, EffectStrings.Darken);
            BlendControl.SetValueDisplayName(BlendOptions.Screen, EffectStrings.Screen);
            BlendControl.SetValueDisplayName(BlendOptions.LinearBurn, EffectStrings.LinearBurn);
            BlendControl.SetValueDisplayName(BlendOptions.SoftLight, EffectStrings.SoftLight);
            BlendControl.SetValueDisplayName(BlendOptions.HardLight, EffectStrings.HardLight);
            BlendControl.SetValueDisplayName(BlendOptions.VividLight, EffectStrings.VividLight);
            BlendControl.SetValueDisplayName(BlendOptions.LinearLight, EffectStrings.LinearLight);
            BlendControl.SetValueDisplayName(BlendOptions.PinLight, EffectStrings.PinLight);
            BlendControl.SetValueDisplayName(BlendOptions.HardMix, EffectStrings.HardMix);
            BlendControl.SetValueDisplayName(BlendOptions.Exclusion, EffectStrings.Exclusion);
            BlendControl.SetValueDisplayName(BlendOptions.Subtract, EffectStrings.Subtract);
            BlendControl.SetValueDisplayName(BlendOptions.Divide, EffectStrings.Divide);

            return configUI;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {            
            // Every setting is read into its field before the base call; Render and Blur depend on
            // these fields being set before OnRender runs.
            Radius = newToken.GetProperty<Int32Property>(PropertyNames.Radius).Value;
            Red = newToken.GetProperty<BooleanProperty>(PropertyNames.Red).Value;
            Green = newToken.GetProperty<BooleanProperty>(PropertyNames.Green).Value;
            Blue = newToken.GetProperty<BooleanProperty>(PropertyNames.Blue).Value;
            Alpha = newToken.GetProperty<BooleanProperty>(PropertyNames.Alpha).Value;
            // Value is an object, so it is cast to int first and then narrowed to byte; all 23
            // indices fit.
            Blend = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Blend).Value;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Add help button to effect UI
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;
            // The help text joins the effect name, the description and the help body with blank
            // lines between them.
            props[ControlInfoPropertyNames.WindowHelpContent].Value =
                EffectStrings.EffectName + " v 1.0\n\n" +
                EffectStrings.EffectDescription + ".\n\n" +
                EffectStrings.Help;

            base.OnCustomizeConfigUIWindowProperties(props);
        }        

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // An empty batch has nothing to render.
            if (length == 0) return;
            
            // Only the slice from startIndex to startIndex + length of the shared rectangle array
            // belongs to this call.
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                // Render reads only the source surface and writes only the destination, so no
                // rectangle depends on another rectangle's output.
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            ColorBgra color;
            for (int y = rect.Top; y < rect.Bottom; y++)
            {
                // Cancellation is checked once per row, so a stop request takes effect at the next
                // row and leaves the remaining rows of this rectangle unwritten.
                if (IsCancelRequested) return;
                for (int x = rect.Left; x < rect.Right; x++)
                {
                    // Starting from the source pixel means a zero radius writes it back unchanged.
                    color = src[x, y];
                    if (Radius != 0)
                    {
                        // Blur returns the ring average with unchecked channels already reset to
                        // the centre pixel's value.
                        color = Blur(x, y, src);

                        switch (Blend)
                        {
                            // The UserBlendOps cases pass the source pixel as the left operand and
                            // the blurred pixel as the right one.
                            case (byte)BlendOptions.Normal:
                                color = normalOp.Apply(src[x, y], color);
                                break;
                            case (byte)BlendOptions.Multiply:
                                color = multiplyOp.Apply(src[x, y], color);
                                break;
                            case (byte)BlendOptions.Additive:
                                color = additiveOp.Apply(src[x, y], color);
                                break;
                            case (byte)BlendOptions.ColorBurn:
                                color = colorburnOp.Apply(src[x, y], color);
                                break;
                            case (byte)BlendOptions.ColorDodge:
                                color = colordodgeOp.Apply(src[x, y], color);
                                break;
                            case (byte)BlendOptions.Reflect:
                                color = reflectOp.Apply(src[x, y], color);
                                break;
                            case (byte)BlendOptions.Glow:
                                color = glowOp.Apply(src[x, y], color);
                                break;
                            case (byte)BlendOptions.Overlay:
                                color = overlayOp.Apply(src[x, y], color);
                                break;
                            case (byte)BlendOptions.Difference:
                                color = differenceOp.Apply(src[x, y], color);
                                break;
                            case (byte)BlendOptions.Negation:
                                color = negationOp.Apply(src[x, y], color);
                                break;
                            case (byte)BlendOptions.Lighten:
                                color = lightenOp.Apply(src[x, y], color);
                                break;
                            case (byte)BlendOptions.Darken:
                                color = darkenOp.Apply(src[x, y], color);
                                break;
                            case (byte)BlendOptions.Screen:
                                color = screenOp.Apply(src[x, y], color);
                                break;
                            case (byte)BlendOptions.LinearBurn:
                                // The inline modes from here on compute each channel as an int,
                                // clamp it with Int32Util.ClampToByte and keep the blurred alpha.
                                // Linear burn: source 100 and blur 100 give 100 + 100 - 255 = -55,
                                // which clamps to 0.
                                byte R = Int32Util.ClampToByte(src[x, y].R + color.R - 255);
                                byte G = Int32Util.ClampToByte(src[x, y].G + color.G - 255);
                                byte B = Int32Util.ClampToByte(src[x, y].B + color.B - 255);
                                color = ColorBgra.FromBgra(B, G, R, color.A);
                                break;
                            case (byte)BlendOptions.SoftLight:
                                // Soft light adds the product term src*blur/256 to src times (255
                                // minus the screen term minus the product term) over 255. Source
                                // 255 and blur 255 give 254 + 255*1/255 = 255.
                                byte R1 = Int32Util.ClampToByte((src[x, y].R * color.R >> 8) + (((src[x, y].R * (255 - (((255 - src[x, y].R) * (255 - color.R)) >> 8) - ((src[x, y].R * color.R) >> 8))) / 255)));
                                byte G1 = Int32Util.ClampToByte((src[x, y].G * color.G >> 8) + (((src[x, y].G * (255 - (((255 - src[x, y].G) * (255 - color.G)) >> 8) - ((src[x, y].G * color.G) >> 8))) / 255)));
                                byte B1 = Int32Util.ClampToByte((src[x, y].B * color.B >> 8) + (((src[x, y].B * (255 - (((255 - src[x, y].B) * (255 - color.B)) >> 8) - ((src[x, y].B * color.B) >> 8))) / 255)));
                                color = ColorBgra.FromBgra(B1, G1, R1, color.A);
                                break;
                            case (byte)BlendOptions.HardLight:
                                // Blur channels up to 128 multiply (src*blur >> 7) and higher ones
                                // screen. Source 100 and blur 64 give 6400 >> 7 = 50; source 100
                                // and blur 200 give 255 - (155*55 >> 7) = 255 - 66 = 189.
                                byte R2 = color.R <= 128 ? Int32Util.ClampToByte((src[x, y].R * color.R) >> 7) : Int32Util.ClampToByte(255 - (((255 - src[x, y].R) * (255 - color.R)) >> 7));
                                byte G2 = color.G <= 128 ? Int32Util.ClampToByte((src[x, y].G * color.G) >> 7) : Int32Util.ClampToByte(255 - (((255 - src[x, y].G) * (255 - color.G)) >> 7));
                                byte B2 = color.B <= 128 ? Int32Util.ClampToByte((src[x, y].B * color.B) >> 7) : Int32Util.ClampToByte(255 - (((255 - src[x, y].B) * (255 - color.B)) >> 7));
                                color = ColorBgra.FromBgra(B2, G2, R2, color.A);
                                break;
                            case (byte)BlendOptions.VividLight:
                                byte R3 = 0, G3 = 0, B3 = 0;

                                // Blur up to 128 burns, giving 0 unless src + 2*blur reaches 255:
                                // source 200 and blur 100 give (200 - 55) * 255 / 201 = 183. Above
                                // 128 it dodges, and the divisor 255 - 2*(blur - 128) stays at
                                // least 1 because blur - 128 is at most 127.
                                if (color.R <= 128)
                                    if (src[x, y].R + 2 * color.R >= 255) R3 = Int32Util.ClampToByte(((src[x, y].R - (255 - 2 * color.R)) * 255) / ((2 * color.R) + 1));
                                    else R3 = 0;
                                else
                                    if (src[x, y].R + 2 * (color.R - 128) <= 255) R3 = Int32Util.ClampToByte((255 * src[x, y].R) / (255 - (2 * (color.R - 128))));
                                    else R3 = 255;

                                if (color.G <= 128)
                                    if (src[x, y].G + 2 * color.G >= 255) G3 = Int32Util.ClampToByte(((src[x, y].G - (255 - 2 * color.G)) * 255) / ((2 * color.G) + 1));
                                    else G3 = 0;
                                else
                                    if (src[x, y].G + 2 * (color.G - 128) <= 255) G3 = Int32Util.ClampToByte((255 * src[x, y].G) / (255 - (2 * (color.G - 128))));
                                    else G3 = 255;

                                if (color.B <= 128)
                                    if (src[x, y].B + 2 * color.B >= 255) B3 = Int32Util.ClampToByte(((src[x, y].B - (255 - 2 * color.B)) * 255) / ((2 * color.B) + 1));
                                    else B3 = 0;
                                else
                                    if (src[x, y].B + 2 * (color.B - 128) <= 255) B3 = Int32Util.ClampToByte((255 * src[x, y].B) / (255 - (2 * (color.B - 128))));
                                    else B3 = 255;

                                color = ColorBgra.FromBgra(B3, G3, R3, color.A);
                                break;
                            case (byte)BlendOptions.LinearLight:
                                // Linear light adds twice the blur to the source and subtracts
                                // 255: source 100 and blur 200 give 245, and results outside 0 to
                                // 255 are clamped.
                                byte R4 = Int32Util.ClampToByte(src[x, y].R + (2 * color.R) - 255);
                                byte G4 = Int32Util.ClampToByte(src[x, y].G + (2 * color.G) - 255);
                                byte B4 = Int32Util.ClampToByte(src[x, y].B + (2 * color.B) - 255);
                                color = ColorBgra.FromBgra(B4, G4, R4, color.A);
                                break;
                            case (byte)BlendOptions.PinLight:
                                byte B5 = 0, G5 = 0, R5 = 0;

                                // Pin light: for blur below 128 the channel is the smaller of the
                                // source and 2*blur, and from 128 on it is the larger of the
                                // source and 2*(blur - 128). Source 200 and blur 60 give 120.
                                if (color.R < 128)
                                    R5 = (src[x, y].R <= (2 * color.R) ? src[x, y].R : Int32Util.ClampToByte(2 * color.R));
                                else
                                    R5 = (src[x, y].R >= (2 * (color.R - 128)) ? src[x, y].R : Int32Util.ClampToByte(2 * (color.R - 128)));

                                if (color.G < 128)
                                    G5 = (src[x, y].G <= (2 * color.G) ? src[x, y].G : Int32Util.ClampToByte(2 * color.G));
                                else
                                    G5 = (src[x, y].G >= (2 * (color.G - 128)) ? src[x, y].G : Int32Util.ClampToByte(2 * (color.G - 128)));

                                if (color.B < 128)
                                    B5 = (src[x, y].B <= (2 * color.B) ? src[x, y].B : Int32Util.ClampToByte(2 * color.B));
                                else
                                    B5 = (src[x, y].B >= (2 * (color.B - 128)) ? src[x, y].B : Int32Util.ClampToByte(2 * (color.B - 128)));

                                color = ColorBgra.FromBgra(B5, G5, R5, color.A);
                                break;
                            case (byte)BlendOptions.HardMix:
                                // Each channel becomes 255 when blur plus source reaches 255 and 0
                                // otherwise: with source 100, blur 155 gives 255 and blur 154
                                // gives 0.
                                byte R6 = Int32Util.ClampToByte(color.R < 255 - src[x, y].R ? 0 : 255);
                                byte G6 = Int32Util.ClampToByte(color.G < 255 - src[x, y].G ? 0 : 255);
                                byte B6 = Int32Util.ClampToByte(color.B < 255 - src[x, y].B ? 0 : 255);
                                color = ColorBgra.FromBgra(B6, G6, R6, color.A);
                                break;
                            case (byte)BlendOptions.Exclusion:
                                // B, G and R are the variables declared in the LinearBurn case,
                                // since all switch sections share one scope. B holds the red
                                // result and R the blue one, and FromBgra takes R in its blue
                                // slot, so each value lands in its own channel. Source 100 and
                                // blur 100 give 200 - (10000 >> 7) = 122.
                                B = Int32Util.ClampToByte(src[x, y].R + color.R - ((src[x, y].R * color.R) >> 7));
                                G = Int32Util.ClampToByte(src[x, y].G + color.G - ((src[x, y].G * color.G) >> 7));
                                R = Int32Util.ClampToByte(src[x, y].B + color.B - ((src[x, y].B * color.B) >> 7));
                                color = ColorBgra.FromBgra(R, G, B, color.A);
                                break;
                            case (byte)BlendOptions.Subtract:
                                // Negative differences clamp to 0, so a blur brighter than the
                                // source gives 0 in that channel.
                                byte R8 = Int32Util.ClampToByte(src[x, y].R - color.R);
                                byte G8 = Int32Util.ClampToByte(src[x, y].G - color.G);
                                byte B8 = Int32Util.ClampToByte(src[x, y].B - color.B);
                                color = ColorBgra.FromBgra(B8, G8, R8, color.A);
                                break;
                            case (byte)BlendOptions.Divide:
                                // B9 holds the red result and R9 the blue one, and the FromBgra
                                // argument order puts each back in its own channel. A zero blur
                                // channel yields 0 rather than dividing; source 100 and blur 200
                                // give 25500 / 200 = 127.
                                byte B9 = color.R != 0 ? Int32Util.ClampToByte((src[x, y].R * 255) / color.R) : (byte)0;
                                byte G9 = color.G != 0 ? Int32Util.ClampToByte((src[x, y].G * 255) / color.G) : (byte)0;
                                byte R9 = color.B != 0 ? Int32Util.ClampToByte((src[x, y].B * 255) / color.B) : (byte)0;
                                color = ColorBgra.FromBgra(R9, G9, B9, color.A);
                                break;
                        }
                    }
                    // Each visited pixel is written, holding either the blended value or the
                    // copied source.
                    dst[x, y] = color;
                }
            }
        }

        /// <summary>
        /// Reads a pixel with its coordinates clamped to the surface, so samples past an edge
        /// repeat the nearest edge pixel: x = -3 reads column 0 and x = Width + 2 reads column
        /// Width - 1. This clamp keeps GetPointUnchecked within the surface.
        /// </summary>
        private ColorBgra GetPoint(int x, int y, Surface src)
        {
            return src.GetPointUnchecked(x < 0 ? 0 : x > (src.Width - 1) ? src.Width - 1 : x, y < 0 ? 0 : y > (src.Height - 1) ? src.Height - 1 : y);
        }

        /// <summary>
        /// Averages pixels sampled on a ring at distance Radius around (xC, yC), not on the filled
        /// disc, so neither the centre nor the pixels inside the ring are part of the average.
        /// </summary>
        private ColorBgra Blur(int xC, int yC, Surface src)
        {
            int i = 0;
            unsafe
            {
                // The sample buffer lives on the stack, so no heap allocation is made per pixel,
                // and it is released when Blur returns.
                ColorBgra* points = stackalloc ColorBgra[(int)(Radius * 2 * Math.PI) * sizeof(ColorBgra)];
                int radiusSqr = Radius * Radius;

                // The four axis points are added first because the octant loop below starts at dx
                // = 1 and never produces them.
                points[i++] = GetPoint(xC, yC + Radius, src);
                points[i++] = GetPoint(xC + Radius, yC, src);
                points[i++] = GetPoint(xC, yC - Radius, src);
                points[i++] = GetPoint(xC - Radius, yC, src);

                int dx = 1;
                // dy is the rounded height of the circle at column dx: for radius 5, sqrt(24) +
                // 0.5 gives 5.
                int dy = (int)(Math.Sqrt(radiusSqr - 1) + 0.5);
                // Points are generated for one octant and mirrored eight ways; the loop stops
                // where the octant meets the diagonal. For radius 5 it runs for dx 1, 2, 3 (dy 5,
                // 5, 4), adding 24 points to the first 4, so 28 in all.
                while (dx < dy)
                {
                    // Each (dx, dy) pair gives eight symmetric points: four sign combinations,
                    // then four more with the axes swapped.
                    points[i++] = GetPoint(xC + dx, yC + dy, src);
                    points[i++] = GetPoint(xC + dx, yC - dy, src);
                    points[i++] = GetPoint(xC - dx, yC + dy, src);
                    points[i++] = GetPoint(xC - dx, yC - dy, src);

                    points[i++] = GetPoint(xC + dy, yC + dx, src);
                    points[i++] = GetPoint(xC + dy, yC - dx, src);
                    points[i++] = GetPoint(xC - dy, yC + dx, src);
                    points[i++] = GetPoint(xC - dy, yC - dx, src);

                    dx++;
                    dy = (int)(Math.Sqrt(radiusSqr - dx * dx) + 0.5);
                }

                // When the octant ends exactly on the diagonal, only that point's four sign
                // variants are added, because the swapped-axis copies would repeat them. Radius 3
                // ends at dx = dy = 2, giving 4 + 8 + 4 = 16 samples.
                if (dx == dy) //add last 4
                {
                    points[i++] = GetPoint(xC + dx, yC + dy, src); // + + S
                    points[i++] = GetPoint(xC + dx, yC - dy, src); // + - S
                    points[i++] = GetPoint(xC - dx, yC + dy, src); // - + S
                    points[i++] = GetPoint(xC - dx, yC - dy, src); // - - S
                }

                // Averages the i gathered samples; i is at least 4 because the four axis points are
                // always added.
                ColorBgra avg = ColorBgra.Blend(points, i);
                // Unchecked channels take the centre pixel's value; with only Red checked, green,
                // blue and alpha pass through unchanged before blending.
                ColorBgra center = GetPoint(xC, yC, src);
                if (!Red) avg.R = center.R;
                if (!Green) avg.G = center.G;
                if (!Blue) avg.B = center.B;
                if (!Alpha) avg.A = center.A;

                return avg;
            }
        }

        /// <summary>
        /// Icon loaded from the resource named colorblur.png embedded beside this type and passed
        /// to the base constructor.
        /// </summary>
        private static readonly Image StaticIcon = new Bitmap(typeof(AveragedColorBlurPlugin), "colorblur.png");
    }
}
