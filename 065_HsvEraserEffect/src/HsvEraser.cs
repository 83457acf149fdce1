/*
 * Implements a Paint.NET adjustment effect that erases pixels whose hue, saturation and value lie
 * within set tolerances of a match color, or erases the rest when inverted. Option values flow
 * from the property collection into fields in OnSetRenderInfo, and Render reads those fields for
 * each region handed to OnRender. Render also sets the match color and its channels as fields,
 * which RemoveColor and KeepColor then read, so those helpers are only meaningful after that
 * setup. A nonzero "preserve" amount turns full erasure into a partial, color-to-alpha style
 * removal.
 */
using PaintDotNet;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using PaintDotNet.Effects;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;

namespace HsvEraserEffect
{
    /// <summary>
    /// Supplies the plugin's about-box details by reading attributes from the assembly that
    /// contains this type.
    /// </summary>
    public class PluginSupportInfo
        : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return ((AssemblyCopyrightAttribute)base.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string Copyright
        {
            get
            {
                return ((AssemblyDescriptionAttribute)base.GetType().Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false)[0]).Description;
            }
        }

        public string DisplayName
        {
            get
            {
                return ((AssemblyProductAttribute)base.GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
            }
        }

        public Version Version
        {
            get
            {
                // The version comes from the assembly name, so it follows the assembly version set
                // at build time.
                return base.GetType().Assembly.GetName().Version;
            }
        }

        public Uri WebsiteUri
        {
            get
            {
                // A fixed plugin index address, built anew on each call.
                return new Uri("http://www.getpaint.net/redirect/plugins.html");
            }
        }
    }

    /// <summary>
    /// Listed under Adjustments; the support info above fills its about box.
    /// </summary>
    [EffectCategory(EffectCategory.Adjustment)]
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "HSV Eraser")]
    public class HsvEraserEffectPlugin
        : PropertyBasedEffect
    {
        /// <summary>
        /// Each name is paired with the field of the same name below and with one property created
        /// in OnCreatePropertyCollection.
        /// </summary>
        public enum PropertyNames
        {
            Amount1 = 0,
            Amount2 = 1,
            Amount3 = 2,
            Amount4 = 3,
            Amount5 = 4,
            Amount6 = 5,
            Amount7 = 6,
            Amount8 = 7,
            Amount9 = 8
        }

        /// <summary>
        /// The order matters: Render treats 0 as the user color, 1 as the primary color and
        /// anything else as the secondary color.
        /// </summary>
        public enum Amount1Options
        {
            Amount1Option1 = 0,
            Amount1Option2 = 1,
            Amount1Option3 = 2
        }

        public static string StaticName
        {
            get
            {
                return "HSV Eraser";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                // Loads an embedded resource located through this type's namespace, creating a new
                // bitmap on each call.
                return new Bitmap(typeof(HsvEraserEffectPlugin), "HsvEraser.png");
            }
        }

        public static string SubmenuName
        {
            get
            {
                // A null submenu places the effect directly in its category menu.
                return null;
            }
        }

        /// <summary>
        /// Configurable makes the host show the dialog built by OnCreateConfigUI.
        /// </summary>
        public HsvEraserEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }

        //current values
        byte Amount1;
        /// <summary>
        /// These hold the last token values; the initializers mirror the property defaults, and
        /// Amount2 is replaced before any render.
        /// </summary>
        ColorBgra Amount2 = ColorBgra.FromBgr(0, 0, 0);
        double Amount3 = 0.2;
        double Amount4 = 1.0;
        double Amount5 = 1.0;
        double Amount6 = 0.02;
        double Amount7 = 0.0;
        bool Amount8 = false;
        bool Amount9 = false;

        //non UI variables
        ColorBgra matchColor;
        /// <summary>
        /// Derived in Render from the chosen match color and read by RemoveColor and KeepColor.
        /// </summary>
        double preserve, matchB, matchG, matchR;

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            props.Add(StaticListChoiceProperty.CreateForEnum<Amount1Options>(PropertyNames.Amount1, Amount1Options.Amount1Option1, false));
            // The color is stored as a 24-bit int limited to 0x000000–0xffffff; its default is the
            // current primary color with alpha forced to 255.
            props.Add(new Int32Property(PropertyNames.Amount2, ColorBgra.ToOpaqueInt32(ColorBgra.FromBgra(EnvironmentParameters.PrimaryColor.B, EnvironmentParameters.PrimaryColor.G, EnvironmentParameters.PrimaryColor.R, 255)), 0x000000, 0xffffff));
            props.Add(new DoubleProperty(PropertyNames.Amount3, 0.2, 0.0, 1.0)); // hue tolerance
            props.Add(new DoubleProperty(PropertyNames.Amount4, 1.0, 0.0, 1.0)); // saturation tolerance
            props.Add(new DoubleProperty(PropertyNames.Amount5, 1.0, 0.0, 1.0)); // value tolerance
            // Capped at 0.2, so only nearly gray colors count as low saturation.
            props.Add(new DoubleProperty(PropertyNames.Amount6, 0.02, 0.0, 0.2)); // low saturation
            props.Add(new DoubleProperty(PropertyNames.Amount7, 0.0, 0.0, 1.0)); // remainder
            props.Add(new BooleanProperty(PropertyNames.Amount8, false)); // match low saturation hues
            props.Add(new BooleanProperty(PropertyNames.Amount9, false)); // invert mask

            return new PropertyCollection(props);
        }

        /// <summary>
        /// Renames each control, turns Amount2 into a color wheel and sets slider and spinner steps
        /// for the tolerances.
        /// </summary>
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Match Color");
            PropertyControlInfo Amount1Control = configUI.FindControlForPropertyName(PropertyNames.Amount1);
            Amount1Control.SetValueDisplayName(Amount1Options.Amount1Option1, "User Match Color");
            Amount1Control.SetValueDisplayName(Amount1Options.Amount1Option2, "Primary Color");
            Amount1Control.SetValueDisplayName(Amount1Options.Amount1Option3, "Secondary Color");

            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "User Match Color");
            configUI.SetPropertyControlType(PropertyNames.Amount2, PropertyControlType.ColorWheel);

            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Hue Tolerance");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Saturation Tolerance");
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Value Tolerance");
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "Minimum Saturation For Hue Comparison");
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, "Amount to Preserve of Non-Matching Portion of Pixels");
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            // An empty display name leaves the description as the checkbox's only label.
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.Description, "Low Saturation Pixels Match Hue");

            configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.Description, "Erase Non-Matching Pixels");

            return configUI;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // The choice property holds an enum value, so it is unboxed through int before
            // narrowing to byte.
            Amount1 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount1).Value;
            // FromOpaqueInt32 gives the color full alpha, matching how the property stores it.
            Amount2 = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value);
            Amount3 = (double)newToken.GetProperty<DoubleProperty>(PropertyNames.Amount3).Value;
            Amount4 = (double)newToken.GetProperty<DoubleProperty>(PropertyNames.Amount4).Value;
            Amount5 = (double)newToken.GetProperty<DoubleProperty>(PropertyNames.Amount5).Value;
            Amount6 = (double)newToken.GetProperty<DoubleProperty>(PropertyNames.Amount6).Value;
            Amount7 = (double)newToken.GetProperty<DoubleProperty>(PropertyNames.Amount7).Value;
            Amount8 = (bool)newToken.GetProperty<BooleanProperty>(PropertyNames.Amount8).Value;
            Amount9 = (bool)newToken.GetProperty<BooleanProperty>(PropertyNames.Amount9).Value;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            props[ControlInfoPropertyNames.WindowTitle].Value = "HSV Eraser";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // An empty slice needs no work; for any other slice each listed rectangle is rendered
            // in turn.
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        void Render(Surface dst, Surface src, Rectangle rect)
        {
            double H;
            double S;
            double V;
            double matchH;
            double matchS;
            double matchV;
            double maxHueDiff;
            double maxSatDiff;
            double maxValDiff;
            bool haltFractionCheck;

            bool invert = Amount9;
            bool gray = Amount8;
            preserve = Amount7;
            // With a preserve amount of exactly zero, matched pixels are cleared outright instead
            // of being blended.
            bool fraction = !(preserve == 0.0);
            // Primary and secondary colors are read at render time, so they follow the palette as
            // it is when the effect runs.
            if (Amount1 == 0)
            {
                matchColor = Amount2;
            }
            else if (Amount1 == 1)
            {
                matchColor = this.EnvironmentParameters.PrimaryColor;
            }
            else
            {
                matchColor = this.EnvironmentParameters.SecondaryColor;
            }
            // Channels are kept as doubles for the blending math in MinAlpha and RemoveColor.
            matchB = matchColor.B;
            matchG = matchColor.G;
            matchR = matchColor.R;
            double lowSat = Amount6;

            RGBtoHSV(ref matchColor, out matchH, out matchS, out matchV);
            // A hue tolerance of 1.0 halves to 0.5, the largest possible circular hue distance, so
            // every hue would pass anyway; a match color below the low-saturation limit has no
            // reliable hue. In both cases hue is ignored, and low-saturation pixels then pass
            // whatever the gray setting.
            haltFractionCheck = (matchS < lowSat) || (Amount3 == 1.0);

            // Calculate the halt points for each of the three HSV channels
            maxHueDiff = (Amount3 * 0.5);
            maxSatDiff = Amount4;
            maxValDiff = Amount5;

            // The tolerance is halved because it covers both directions around the match hue, so
            // 0.2 accepts hues within 0.1 on either side.
            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                // Cancellation is checked once per row; returning early leaves the rest of the
                // rectangle unwritten.
                if (this.IsCancelRequested) return;
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    ColorBgra col = src[x, y];
                    // Fully transparent pixels are copied as they are and never compared.
                    if (col.A == 0)
                    {
                        dst[x, y] = col;
                        continue;
                    }

                    RGBtoHSV(ref col, out H, out S, out V);

                    //Determine if hue falls within tolerance
                    bool hue;
                    //First check if colors fail the fractional hue diff test
                    if (!haltFractionCheck)
                    {
                        //then check if second color is grey or else check fractional hue diff against amount
                        if (S < lowSat)
                        {
                            // A pixel too gray to have a meaningful hue passes the hue test only
                            // when the gray setting is on.
                            hue = gray;
                        }
                        else
                        {
                            double fractionalHueDiff;
                            fractionalHueDiff = Math.Abs(H - matchH);
                            // Hue wraps around, so the shorter way round is used: H 0.95 against
                            // match 0.05 gives 0.9, folded to 0.1, which passes a 0.2 tolerance.
                            if (fractionalHueDiff > 0.5)
                            {
                                fractionalHueDiff = 1 - fractionalHueDiff;
                            }
                            hue = (fractionalHueDiff <= maxHueDiff);
                        }
                    }
                    else
                    {
                        hue = true;
                    }

                    //Check Sat and Val
                    bool tolerated = hue &&
                                    (Math.Abs(S - matchS) <= maxSatDiff) &&
                                    (Math.Abs(V - matchV) <= maxValDiff);

                    // XOR selects matching pixels normally and non-matching ones when inverted;
                    // pixels not selected are written back unchanged.
                    if ((tolerated ^ invert))
                    {
                        if (!fraction)
                        {
                            // Clearing to transparent ignores the pixel's own alpha and color.
                            col = ColorBgra.Transparent;
                        }
                        else if (!invert)
                        {
                            //remove out-of-tolerance pixels
                            col = RemoveColor(ref col);
                        }
                        else
                        {
                            //keep pixel only
                            col = KeepColor(ref col);
                        }
                    }

                    dst[x, y] = col;
                }
            }
        }

        /// <summary>
        /// Treats the pixel as the match color blended over an unknown color with alpha m, and
        /// returns that unknown color, its alpha scaled by preserve. With a white match color and
        /// pixel (R,G,B) = (255,127,127), m is about 0.502, giving pure red at alpha 128 when
        /// preserve is 1 and the source alpha is 255.
        /// </summary>
        public ColorBgra RemoveColor(ref ColorBgra srcColor)
        {
            double tB = srcColor.B;
            double tG = srcColor.G;
            double tR = srcColor.R;
            double m = RemovedAlpha(tB, tG, tR);

            // m is zero only when every channel equals the match color, so nothing is left and the
            // result is transparent black.
            if (m == 0.0)
                return ColorBgra.TransparentBlack;

            double oneOverM = 1.0 / m;

            // Inverts blend = m·new + (1−m)·match for each channel; adding 0.5 before truncation
            // rounds to the nearest value.
            int Bnew = (int)(oneOverM * (tB - matchB) + matchB + 0.5);
            int Gnew = (int)(oneOverM * (tG - matchG) + matchG + 0.5);
            int Rnew = (int)(oneOverM * (tR - matchR) + matchR + 0.5);
            // The remaining portion's alpha is its share m times the preserve amount times the
            // source alpha.
            int anew = (int)(m * preserve * (double)srcColor.A + 0.5);

            return ColorBgra.FromBgra((byte)Bnew, (byte)Gnew, (byte)Rnew, (byte)anew);
        }

        /// <summary>
        /// Used when inverted: keeps only the match color's share of a non-matching pixel, painted
        /// in the match color, while the rest is removed.
        /// </summary>
        ColorBgra KeepColor(ref ColorBgra srcColor)
        {
            double tB = srcColor.B;
            double tG = srcColor.G;
            double tR = srcColor.R;
            double m = RemovedAlpha(tB, tG, tR);

            // 1−m is the match color's share, so a pixel exactly equal to the match color keeps
            // preserve times its own alpha.
            byte anew = (byte)(preserve * (1.0 - m) * (double)srcColor.A + 0.5);

            return matchColor.NewAlpha(anew);

        }

        /// <summary>
        /// The largest per-channel demand is the smallest alpha at which every channel can be
        /// explained as a blend with the match color.
        /// </summary>
        double RemovedAlpha(double srcB, double srcG, double srcR)
        {
            double aB = MinAlpha(srcB, matchB);
            double aG = MinAlpha(srcG, matchG);
            double aR = MinAlpha(srcR, matchR);
            return Max3(aB, aG, aR);
        }

        /// <summary>
        /// Gives the least alpha needed for one channel, measured toward 0 when below the match and
        /// toward 255 when above it. Both divisions are safe, since a channel below 0 or above 255
        /// cannot exist.
        /// </summary>
        double MinAlpha(double srcC, double subC)
        {
            if (srcC == subC)
            {
                return 0.0;
            }
            else
            {
                if (srcC < subC)
                {
                    // For example match 200 and source 100 need (200−100)/200 = 0.5.
                    return (subC - srcC) / subC;
                }
                else
                {
                    // For example match 200 and source 228 need 28/55, about 0.51.
                    return (srcC - subC) / (255.0 - subC);
                }
            }
        }

        /// <summary>
        /// The pixel is passed in R, G, B order, which the overload below expects.
        /// </summary>
        public void RGBtoHSV(ref ColorBgra color, out double H, out double S, out double V)
        {
            RGBtoHSV((int)color.R, (int)color.G, (int)color.B, out H, out S, out V);
        }

        /// <summary>
        /// Outputs H, S and V all in the range 0 to 1, with hue as a fraction of the full circle
        /// rather than degrees.
        /// </summary>
        public void RGBtoHSV(int R, int G, int B, out double outH, out double outS, out double outV)
        {
            double dR = (double)R / 255.0;
            double dG = (double)G / 255.0;
            double dB = (double)B / 255.0;

            double max = Max3(dR, dG, dB);
            double min = Min3(dR, dG, dB);
            double delta = max - min;

            outV = max;

            // Black has no defined hue or saturation, so both are set to zero.
            if (max == 0.0)
            {
                outH = 0.0;
                outS = 0.0;
                return;
            }

            outS = delta / max;

            // A gray pixel has saturation zero and is given hue zero.
            if (max == min)
            {
                outH = 0;
                return;
            }

            // The largest channel selects a sector offset of 0, 2 or 4, each covering one sixth of
            // the circle after the division below.
            if (dR == max)
            {
                outH = (dG - dB) / delta;
            }
            else if (dG == max)
            {
                outH = 2 + (dB - dR) / delta;
            }
            else
            {
                outH = 4 + (dR - dG) / delta;
            }

            // A red-dominant pixel with more blue than green gives a negative value, for example
            // (255,0,128) gives about −0.084, which HueConstrain wraps to about 0.916.
            outH = outH * 1.0 / 6.0;
            outH = HueConstrain(outH);
        }

        /// <summary>
        /// With ties the later argument wins, which still returns the largest value.
        /// </summary>
        public double Max3(double x, double y, double z)
        {
            return (((x > y) && (x > z)) ? x : (y > z ? y : z));
        }

        public double Min3(double x, double y, double z)
        {
            return (((x < y) && (x < z)) ? x : (y < z ? y : z));
        }

        /// <summary>
        /// Wraps any hue into the range 0 inclusive to 1 exclusive by whole turns.
        /// </summary>
        public double HueConstrain(double MyHue)
        {
            while (MyHue >= 1.0)
                MyHue -= 1.0;
            while (MyHue < 0.0)
                MyHue += 1.0;
            return MyHue;
        }
    }
}
