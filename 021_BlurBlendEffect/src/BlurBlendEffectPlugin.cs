/*
 * Adds a Paint.NET effect that applies a Gaussian blur to the selection and then blends each
 * blurred pixel with the original one using one of 23 modes. The host calls OnSetRenderInfo once
 * per set of settings. It copies the radius and mode into fields and configures an inner
 * GaussianBlurEffect to read the source surface and write the destination surface. OnRender then
 * calls Render for each rectangle. Render first blurs that rectangle into the destination, then
 * combines the untouched source pixel with the freshly blurred destination pixel and writes the
 * result back. The blur must finish for a rectangle before its blend starts.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace BlurBlendEffect
{
    /// <summary>
    /// Supplies plugin metadata to the host by reading attributes and the version from this
    /// assembly.
    /// </summary>
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                // Each attribute getter indexes [0] directly, so if the assembly has no such
                // attribute the empty array makes the index throw IndexOutOfRangeException.
                return ((System.Reflection.AssemblyCopyrightAttribute)
                        GetType().Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string Copyright
        {
            get
            {
                return ((System.Reflection.AssemblyDescriptionAttribute)
                        GetType().Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyDescriptionAttribute), false)[0]).Description;
            }
        }

        public string DisplayName
        {
            get
            {
                return ((System.Reflection.AssemblyProductAttribute)
                        GetType().Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyProductAttribute), false)[0]).Product;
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
                return new Uri("http://www.getpaint.net/redirect/plugins.html");
            }
        }
    }

    /// <summary>
    /// Links the effect to the metadata class above and registers it under Blurs with the "Blur
    /// Blend" name.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Blur Blend")]
    public class BlurBlendEffectPlugin : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "Blur Blend";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                // Loads the manifest resource "icon.png" scoped to this type's namespace and
                // builds a new Bitmap on every get.
                return new Bitmap(typeof(BlurBlendEffectPlugin), "icon.png");
            }
        }

        public static string SubmenuName
        {
            get
            {
                return SubmenuNames.Blurs;
            }
        }

        /// <summary>
        /// Keys shared by the property collection, the dialog labels and the token reads in
        /// OnSetRenderInfo.
        /// </summary>
        public enum PropertyNames
        {
            Amount1,
            Amount2
        }

        /// <summary>
        /// Each member's ordinal (0 to 22) must match three places: the display name set in
        /// OnCreateConfigUI, the cast in OnSetRenderInfo and the switch case in Render. Inserting
        /// or reordering members shifts all three mappings together.
        /// </summary>
        public enum Amount2Options
        {
            Amount2Option1, //0
            Amount2Option2, //1
            Amount2Option3, //2
            Amount2Option4, //3
            Amount2Option5, //4
            Amount2Option6, //5
            Amount2Option7, //6
            Amount2Option8, //7
            Amount2Option9, //8
            Amount2Option10, //9
            Amount2Option11, //10
            Amount2Option12, //11
            Amount2Option13, //12
            Amount2Option14, //13
            Amount2Option15, //14
            Amount2Option16, //15
            Amount2Option17, //16
            Amount2Option18, //17
            Amount2Option19, //18
            Amount2Option20, //19
            Amount2Option21, //20
            Amount2Option22, //21
            Amount2Option23 //22
        }

        /// <summary>
        /// Blur radius copied from the token on each OnSetRenderInfo; the initial 2 matches the
        /// property default.
        /// </summary>
        private int Amount1 = 2;
        /// <summary>
        /// Blend mode index; the enum's 23 ordinals fit in a byte.
        /// </summary>
        private byte Amount2;

        /// <summary>
        /// Inner effect that does the blurring; OnDispose disposes it and sets it to null.
        /// </summary>
        private GaussianBlurEffect blurEffect = new GaussianBlurEffect();
        /// <summary>
        /// Replaced with a fresh collection from the blur effect each time PreRender runs.
        /// </summary>
        private PropertyCollection blurProps;

        /// <summary>
        /// One instance per built-in Paint.NET blend mode; Render selects one of these for cases 0
        /// to 12, and cases 13 to 22 compute their results inline.
        /// </summary>
        private UserBlendOps.NormalBlendOp normalOp = new UserBlendOps.NormalBlendOp();
        private UserBlendOps.MultiplyBlendOp multiplyOp = new UserBlendOps.MultiplyBlendOp();
        private UserBlendOps.AdditiveBlendOp additiveOp = new UserBlendOps.AdditiveBlendOp();
        private UserBlendOps.ColorBurnBlendOp colorburnOp = new UserBlendOps.ColorBurnBlendOp();
        private UserBlendOps.ColorDodgeBlendOp colordodgeOp = new UserBlendOps.ColorDodgeBlendOp();
        private UserBlendOps.ReflectBlendOp reflectOp = new UserBlendOps.ReflectBlendOp();
        private UserBlendOps.GlowBlendOp glowOp = new UserBlendOps.GlowBlendOp();
        private UserBlendOps.OverlayBlendOp overlayOp = new UserBlendOps.OverlayBlendOp();
        private UserBlendOps.DifferenceBlendOp differenceOp = new UserBlendOps.DifferenceBlendOp();
        private UserBlendOps.NegationBlendOp negationOp = new UserBlendOps.NegationBlendOp();
        private UserBlendOps.LightenBlendOp lightenOp = new UserBlendOps.LightenBlendOp();
        private UserBlendOps.DarkenBlendOp darkenOp = new UserBlendOps.DarkenBlendOp();
        private UserBlendOps.ScreenBlendOp screenOp = new UserBlendOps.ScreenBlendOp();

        /// <summary>
        /// Configurable makes the host open the dialog built from the property collection below.
        /// </summary>
        public BlurBlendEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            // Radius slider: default 2, range 0 to 100 inclusive.
            props.Add(new Int32Property(PropertyNames.Amount1, 2, 0, 100));

            // Both branches yield member 0, so the default is Amount2Option1, shown as "Normal".
            Amount2Options amount2Default = (Enum.IsDefined(typeof(Amount2Options), (Amount2Options)0) ? ((Amount2Options)0) : ((Amount2Options)0));
            // The final false lets the control render as its default list widget rather than radio
            // buttons.
            props.Add(StaticListChoiceProperty.CreateForEnum<Amount2Options>(PropertyNames.Amount2, amount2Default, false));

            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            // Builds the default controls first, then only relabels them.
            ControlInfo configUI = CreateDefaultConfigUI(props);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Radius");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Blend");
            // Looks up the mode control so each enum member can get a readable label; the label
            // order here mirrors the case order in Render.
            PropertyControlInfo Amount2Control = configUI.FindControlForPropertyName(PropertyNames.Amount2);

            Amount2Control.SetValueDisplayName(Amount2Options.Amount2Option1, "Normal");
            Amount2Control.SetValueDisplayName(Amount2Options.Amount2Option2, "Multiply");
            Amount2Control.SetValueDisplayName(Amount2Options.Amount2Option3, "Additive");
            Amount2Control.SetValueDisplayName(Amount2Options.Amount2Option4, "ColorBurn");
            Amount2Control.SetValueDisplayName(Amount2Options.Amount2Option5, "ColorDodge");
            Amount2Control.SetValueDisplayName(Amount2Options.Amount2Option6, "Reflect");
            Amount2Control.SetValueDisplayName(Amount2Options.Amount2Option7, "Glow");
            Amount2Control.SetValueDisplayName(Amount2Options.Amount2Option8, "Overlay");
            Amount2Control.SetValueDisplayName(Amount2Options.Amount2Option9, "Difference");
            Amount2Control.SetValueDisplayName(Amount2Options.Amount2Option10, "Negation");
            Amount2Control.SetValueDisplayName(Amount2Options.Amount2Option11, "Lighten");
            Amount2Control.SetValueDisplayName(Amount2Options.Amount2Option12, "Darken");
            Amount2Control.SetValueDisplayName(Amount2Options.Amount2Option13, "Screen");
            Amount2Control.SetValueDisplayName(Amount2Options.Amount2Option14, "LinearBurn");
            Amount2Control.SetValueDisplayName(Amount2Options.Amount2Option15, "SoftLight");
            Amount2Control.SetValueDisplayName(Amount2Options.Amount2Option16, "HardLight");
            Amount2Control.SetValueDisplayName(Amount2Options.Amount2Option17, "VividLight");
            Amount2Control.SetValueDisplayName(Amount2Options.Amount2Option18, "LinearLight");
            Amount2Control.SetValueDisplayName(Amount2Options.Amount2Option19, "PinLight");
            Amount2Control.SetValueDisplayName(Amount2Options.Amount2Option20, "HardMix");
            Amount2Control.SetValueDisplayName(Amount2Options.Amount2Option21, "Exclusion");
            Amount2Control.SetValueDisplayName(Amount2Options.Amount2Option22, "Subtract");
            Amount2Control.SetValueDisplayName(Amount2Options.Amount2Option23, "Divide");

            return configUI;
        }

        /// <summary>
        /// Sets the dialog title and a plain-text help pane. The base call comes after the
        /// assignments.
        /// </summary>
        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Change the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = "Blur Blend" + " Using " + "Gaussian";

            // Add help button to effect UI
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;

            //Add Credits
            props[ControlInfoPropertyNames.WindowHelpContent].Value = (((" v1.1" + "\n") + "Copyright ©2018 by BriraRa" + "\n") + "All rights reserved.");

            base.OnCustomizeConfigUIWindowProperties(props);
        }

        /// <summary>
        /// Runs before rendering whenever settings change. It reads the two values and prepares the
        /// inner blur against the same surfaces, so Render can later blur and blend each rectangle.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Amount1 = newToken.GetProperty<Int32Property>(PropertyNames.Amount1).Value;
            // The choice value is boxed as the enum, so it is unboxed to int before narrowing to
            // byte.
            Amount2 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount2).Value;
            // Must follow the field updates above, because PreRender passes the new Amount1 to the
            // blur.
            PreRender(dstArgs.Surface, srcArgs.Surface);
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        /// <summary>
        /// The host may split the work across threads, each calling with a different slice of rois.
        /// Each rectangle in the slice is blurred and blended independently.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // Skips the loop entirely when the slice is empty.
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }


        /// <summary>
        /// Builds a config token from a new copy of the blur's properties with only the radius
        /// changed. The blur therefore reads src and writes dst, the same surfaces this effect
        /// renders to.
        /// </summary>
        private void PreRender(Surface dst, Surface src)
        {
            this.blurProps = this.blurEffect.CreatePropertyCollection();

            var blurConfigToken = new PaintDotNet.Effects.PropertyBasedEffectConfigToken(this.blurProps);
            // With Amount1 at 0 the radius is zero, and the blended colours then come from the
            // original pixels alone.
            blurConfigToken.SetPropertyValue(GaussianBlurEffect.PropertyNames.Radius, Amount1);

            // Binds the blur to the surfaces; its own Render calls later rely on this having run.
            this.blurEffect.SetRenderInfo(blurConfigToken, new RenderArgs(dst), new RenderArgs(src));

        }

        /// <summary>
        /// Blurs one rectangle into dst, then replaces each dst pixel in that rectangle with a
        /// blend of the original src pixel (first operand) and the blurred dst pixel (second
        /// operand).
        /// </summary>
        private void Render(PaintDotNet.Surface dst, PaintDotNet.Surface src, Rectangle rect)
        {
            // Renders only this rectangle, so the blend loop below reads blurred values for
            // exactly the pixels it visits.
            blurEffect.Render( new Rectangle[] { rect }, 0, 1);

            // Copies the field to a local once per rectangle instead of reading it per pixel.
            int amount2 = Amount2;

            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                // Checked once per row; returning leaves the remaining rows blurred but not
                // blended.
                if (IsCancelRequested)
                    return;

                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    // Starting from the blurred pixel means any mode value outside 0 to 22 leaves
                    // the plain blur result in place.
                    ColorBgra c2 = dst[x, y];

                    switch (amount2)
                    {
                        // Cases 0 to 12 delegate to the library blend ops. Cases 13 to 22 work per
                        // channel on 0 to 255 ints and always keep the blurred pixel's alpha.
                        case 0:
                            c2 = normalOp.Apply(src[x, y], dst[x, y]);
                            break;
                        case 1:
                            c2 = multiplyOp.Apply(src[x, y], dst[x, y]);
                            break;
                        case 2:
                            c2 = additiveOp.Apply(src[x, y], dst[x, y]);
                            break;
                        case 3:
                            c2 = colorburnOp.Apply(src[x, y], dst[x, y]);
                            break;
                        case 4:
                            c2 = colordodgeOp.Apply(src[x, y], dst[x, y]);
                            break;
                        case 5:
                            c2 = reflectOp.Apply(src[x, y], dst[x, y]);
                            break;
                        case 6:
                            c2 = glowOp.Apply(src[x, y], dst[x, y]);
                            break;
                        case 7:
                            c2 = overlayOp.Apply(src[x, y], dst[x, y]);
                            break;
                        case 8:
                            c2 = differenceOp.Apply(src[x, y], dst[x, y]);
                            break;
                        case 9:
                            c2 = negationOp.Apply(src[x, y], dst[x, y]);
                            break;
                        case 10:
                            c2 = lightenOp.Apply(src[x, y], dst[x, y]);
                            break;
                        case 11:
                            c2 = darkenOp.Apply(src[x, y], dst[x, y]);
                            break;
                        case 12:
                            c2 = screenOp.Apply(src[x, y], dst[x, y]);
                            break;
                        // Original plus blurred minus 255, clamped: 200 and 100 give 45, while 100
                        // and 100 give -55, which clamps to 0.
                        case 13: //Linear Burn
                            {
                                byte red = Int32Util.ClampToByte((int)src[x, y].R + (int)dst[x, y].R - 255);
                                byte Gren = Int32Util.ClampToByte((int)src[x, y].G + (int)dst[x, y].G - 255);
                                byte blue = Int32Util.ClampToByte((int)src[x, y].B + (int)dst[x, y].B - 255);
                                c2 = ColorBgra.FromBgra(blue, Gren, red, dst[x, y].A);
                                break;
                            }
                        // Multiply plus a share of (screen minus multiply) weighted by the
                        // original value. For src 100 and dst 200: multiply is 20000/255 = 78,
                        // screen is 255 - 155*55/255 = 222, and 100*(222-78)/255 = 56, so the
                        // result is 134.
                        case 14: //Soft Light
                            {
                                byte red = Int32Util.ClampToByte(((int)src[x, y].R * (int)dst[x, y].R / 255) + (((int)src[x, y].R * (255 - ((255 - (int)src[x, y].R) * (255 - (int)dst[x, y].R) / 255) - ((int)src[x, y].R * (int)dst[x, y].R / 255))) / 255));
                                byte Gren = Int32Util.ClampToByte(((int)src[x, y].G * (int)dst[x, y].G / 255) + (((int)src[x, y].G * (255 - ((255 - (int)src[x, y].G) * (255 - (int)dst[x, y].G) / 255) - ((int)src[x, y].G * (int)dst[x, y].G / 255))) / 255));
                                byte blue = Int32Util.ClampToByte(((int)src[x, y].B * (int)dst[x, y].B / 255) + (((int)src[x, y].B * (255 - ((255 - (int)src[x, y].B) * (255 - (int)dst[x, y].B) / 255) - ((int)src[x, y].B * (int)dst[x, y].B / 255))) / 255));
                                c2 = ColorBgra.FromBgra(blue, Gren, red, dst[x, y].A);
                                break;
                            }
                        // The blurred value picks the branch. At 128 or below it doubles the
                        // multiply: src 200 and dst 64 give 2*200*64/255 = 100. Above 128 it
                        // screens against 2*(dst-128): src 200 and dst 200 give 255 - 55*111/255 =
                        // 232.
                        case 15: //Hard Light
                            {
                                byte red = (dst[x, y].R <= 128) ? Int32Util.ClampToByte(2 * (int)src[x, y].R * (int)dst[x, y].R / 255) : Int32Util.ClampToByte((255 - ((255 - (int)src[x, y].R) * (255 - 2 * ((int)dst[x, y].R - 128)) / 255)));
                                byte Gren = (dst[x, y].G <= 128) ? Int32Util.ClampToByte(2 * (int)src[x, y].G * (int)dst[x, y].G / 255) : Int32Util.ClampToByte((255 - ((255 - (int)src[x, y].G) * (255 - 2 * ((int)dst[x, y].G - 128)) / 255)));
                                byte blue = (dst[x, y].B <= 128) ? Int32Util.ClampToByte(2 * (int)src[x, y].B * (int)dst[x, y].B / 255) : Int32Util.ClampToByte((255 - ((255 - (int)src[x, y].B) * (255 - 2 * ((int)dst[x, y].B - 128)) / 255)));
                                c2 = ColorBgra.FromBgra(blue, Gren, red, dst[x, y].A);
                                break;
                            }
                        // Colour burn against 2*dst at dst 128 or below, and colour dodge against
                        // 2*(dst-128) above it. The divisors 2*dst+1 and 255-2*(dst-128) are at
                        // least 1, so neither can be zero. Example: src 200 and dst 100 give
                        // (200-55)*255/201 = 183. Src 100 and dst 200 give 25500/111 = 229.
                        case 16: //Vivid Light
                            {
                                byte red = (dst[x, y].R <= 128) ? (((int)src[x, y].R + 2 * (int)dst[x, y].R >= 255) ? Int32Util.ClampToByte((((int)src[x, y].R - (255 - (int)dst[x, y].R * 2)) * 255) / (((int)dst[x, y].R) * 2 + 1)) : (byte)0) : (byte)(((int)src[x, y].R + 2 * ((int)dst[x, y].R - 128) <= 255) ? Int32Util.ClampToByte(255 * (int)src[x, y].R / (255 - 2 * ((int)dst[x, y].R - 128))) : (byte)255);
                                byte Gren = (dst[x, y].G <= 128) ? (((int)src[x, y].G + 2 * (int)dst[x, y].G >= 255) ? Int32Util.ClampToByte((((int)src[x, y].G - (255 - (int)dst[x, y].G * 2)) * 255) / (((int)dst[x, y].G) * 2 + 1)) : (byte)0) : (byte)(((int)src[x, y].G + 2 * ((int)dst[x, y].G - 128) <= 255) ? Int32Util.ClampToByte(255 * (int)src[x, y].G / (255 - 2 * ((int)dst[x, y].G - 128))) : (byte)255);
                                byte blue = (dst[x, y].B <= 128) ? (((int)src[x, y].B + 2 * (int)dst[x, y].B >= 255) ? Int32Util.ClampToByte((((int)src[x, y].B - (255 - (int)dst[x, y].B * 2)) * 255) / (((int)dst[x, y].B) * 2 + 1)) : (byte)0) : (byte)(((int)src[x, y].B + 2 * ((int)dst[x, y].B - 128) <= 255) ? Int32Util.ClampToByte(255 * (int)src[x, y].B / (255 - 2 * ((int)dst[x, y].B - 128))) : (byte)255);
                                c2 = ColorBgra.FromBgra(blue, Gren, red, dst[x, y].A);
                                break;
                            }
                        // Original plus twice the blurred value minus 255, clamped: src 100 and
                        // dst 200 give 245.
                        case 17: //Linear Light
                            {
                                byte red = Int32Util.ClampToByte(((int)src[x, y].R + 2 * (int)dst[x, y].R - 255));
                                byte Gren = Int32Util.ClampToByte(((int)src[x, y].G + 2 * (int)dst[x, y].G - 255));
                                byte blue = Int32Util.ClampToByte(((int)src[x, y].B + 2 * (int)dst[x, y].B - 255));
                                c2 = ColorBgra.FromBgra(blue, Gren, red, dst[x, y].A);
                                break;
                            }
                        // Below 128 the original is capped at 2*dst; from 128 up it is floored at
                        // 2*(dst-128). Example: src 200 and dst 50 give min(200, 100) = 100.
                        case 18: //Pin Light
                            {
                                byte red = (dst[x, y].R < 128) ? (((int)src[x, y].R <= 2 * (int)dst[x, y].R) ? src[x, y].R : Int32Util.ClampToByte(2 * (int)dst[x, y].R)) : (((int)src[x, y].R >= 2 * ((int)dst[x, y].R - 128)) ? src[x, y].R : Int32Util.ClampToByte(2 * ((int)dst[x, y].R - 128)));
                                byte Gren = (dst[x, y].G < 128) ? (((int)src[x, y].G <= 2 * (int)dst[x, y].G) ? src[x, y].G : Int32Util.ClampToByte(2 * (int)dst[x, y].G)) : (((int)src[x, y].G >= 2 * ((int)dst[x, y].G - 128)) ? src[x, y].G : Int32Util.ClampToByte(2 * ((int)dst[x, y].G - 128)));
                                byte blue = (dst[x, y].B < 128) ? (((int)src[x, y].B <= 2 * (int)dst[x, y].B) ? src[x, y].B : Int32Util.ClampToByte(2 * (int)dst[x, y].B)) : (((int)src[x, y].B >= 2 * ((int)dst[x, y].B - 128)) ? src[x, y].B : Int32Util.ClampToByte(2 * ((int)dst[x, y].B - 128)));
                                c2 = ColorBgra.FromBgra(blue, Gren, red, dst[x, y].A);
                                break;
                            }
                        // Each channel becomes 0 or 255 depending on whether dst reaches 255 -
                        // src. Src 100 and dst 150 give 0, because 150 < 155. The clamp leaves
                        // both values as they are.
                        case 19: //Hard Mix
                            {
                                byte red = Int32Util.ClampToByte((((int)dst[x, y].R < (255 - (int)src[x, y].R)) ? (byte)0 : (byte)255));
                                byte Gren = Int32Util.ClampToByte((((int)dst[x, y].G < (255 - (int)src[x, y].G)) ? (byte)0 : (byte)255));
                                byte blue = Int32Util.ClampToByte((((int)dst[x, y].B < (255 - (int)src[x, y].B)) ? (byte)0 : (byte)255));
                                c2 = ColorBgra.FromBgra(blue, Gren, red, dst[x, y].A);
                                break;
                            }
                        // Shift by 7 divides the product by 128, not 255. Src 200 and dst 100 give
                        // 300 - (20000 >> 7) = 300 - 156 = 144.
                        case 20: //Exclusion
                            {
                                byte red = Int32Util.ClampToByte(((int)src[x, y].R + ((int)dst[x, y].R) - ((int)((int)src[x, y].R) * (int)((int)dst[x, y].R) >> 7)));
                                byte Gren = Int32Util.ClampToByte(((int)src[x, y].G + ((int)dst[x, y].G) - ((int)((int)src[x, y].G) * (int)((int)dst[x, y].G) >> 7)));
                                byte blue = Int32Util.ClampToByte(((int)src[x, y].B + ((int)dst[x, y].B) - ((int)((int)src[x, y].B) * (int)((int)dst[x, y].B) >> 7)));
                                c2 = ColorBgra.FromBgra(blue, Gren, red, dst[x, y].A);
                                break;
                            }
                        // Original minus blurred, clamped at 0: src 50 and dst 80 give 0.
                        case 21: //Subtract
                            {
                                byte red = Int32Util.ClampToByte(((int)src[x, y].R - (int)dst[x, y].R));
                                byte Gren = Int32Util.ClampToByte(((int)src[x, y].G - (int)dst[x, y].G));
                                byte blue = Int32Util.ClampToByte(((int)src[x, y].B - (int)dst[x, y].B));
                                c2 = ColorBgra.FromBgra(blue, Gren, red, dst[x, y].A);
                                break;
                            }
                        // Adding 1 to the blurred value keeps the divisor non-zero. Src 100 and
                        // dst 199 give 25500/200 = 127, while dst 0 gives 25500, which clamps to
                        // 255.
                        case 22: //Divide
                            {
                                byte red = Int32Util.ClampToByte((((int)src[x, y].R * 255) / ((int)dst[x, y].R + 1)));
                                byte Gren = Int32Util.ClampToByte((((int)src[x, y].G * 255) / ((int)dst[x, y].G + 1)));
                                byte blue = Int32Util.ClampToByte((((int)src[x, y].B * 255) / ((int)dst[x, y].B + 1)));
                                c2 = ColorBgra.FromBgra(blue, Gren, red, dst[x, y].A);
                                break;
                            }

                    }
                    // Overwrites the blurred pixel in place; each pixel is read and written only
                    // within its own iteration.
                    dst[x, y] = c2;
                }
            }

        }

        /// <summary>
        /// Disposes the inner blur once.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            if (this.blurEffect != null)
            {
                this.blurEffect.Dispose();
                // Nulling the field makes a second OnDispose call skip the Dispose above.
                this.blurEffect = null;
            }

            base.OnDispose(disposing);
        }
    }
}
