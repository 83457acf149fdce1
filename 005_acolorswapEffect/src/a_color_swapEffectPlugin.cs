/*
 * Recolors each pixel by replacing its hue with a value derived from a chosen pixel measure,
 * keeping saturation, value and alpha. Paint.NET builds the dialog from OnCreatePropertyCollection
 * and OnCreateConfigUI, then calls OnSetRenderInfo, which copies the settings into the Amount
 * fields, before calling OnRender for batches of rectangles. Render reads only those fields and
 * the source surface. The measure is scaled, multiplied by the smoothness, folded back and forth
 * at the filter, then offset by the final hue and wrapped into 0 to 359.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;

// Desc: Rainbowizes an object. Hue changes given the color and some settings.
// Keywords: effect|rainbow|color|hue|saturation|value|distance|red|green|blue|alpha
namespace a_color_swapEffect
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "a_color_swap")]
    public class a_color_swapEffectPlugin : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "Color Magic";
            }
        }

        /// <summary>
        /// Builds a new Bitmap from the embedded resource icon.png, looked up relative to this
        /// type's namespace, on every access.
        /// </summary>
        public static Image StaticIcon
        {
            get
            {
                return new Bitmap(typeof(a_color_swapEffectPlugin), "icon.png");
            }
        }

        /// <summary>
        /// Keys for the four dialog properties; OnCreateConfigUI labels them and OnSetRenderInfo
        /// reads them back by the same key.
        /// </summary>
        public enum PropertyNames
        {
            Amount1,
            Amount2,
            Amount3,
            Amount4
        }

        /// <summary>
        /// Render compares the zero-based ordinal, so Amount1Option1 is 0 and keeps the original
        /// hue while Amount1Option16 is 15; the labels set in OnCreateConfigUI follow this order,
        /// so reordering members changes which branch each label selects.
        /// </summary>
        public enum Amount1Options
        {
            Amount1Option1,
            Amount1Option2,
            Amount1Option3,
            Amount1Option4,
            Amount1Option5,
            Amount1Option6,
            Amount1Option7,
            Amount1Option8,
            Amount1Option9,
            Amount1Option10,
            Amount1Option11,
            Amount1Option12,
            Amount1Option13,
            Amount1Option14,
            Amount1Option15,
            Amount1Option16
        }

        /// <summary>
        /// Working copies of the dialog values, overwritten by OnSetRenderInfo before rendering and
        /// only read by Render.
        /// </summary>
        byte Amount1 = 1;
        double Amount2 = 1.0;
        int Amount3 = 360;
        int Amount4 = 0;

        /// <summary>
        /// Registers the effect under the Color submenu; the Configurable flag makes Paint.NET show
        /// the dialog before rendering.
        /// </summary>
        public a_color_swapEffectPlugin()
            : base(StaticName, StaticIcon, "Color", EffectFlags.Configurable)
        { }

        /// <summary>
        /// Smoothness runs 0.1 to 5.0, filter 0 to 360 and final hue 0 to 360; the defaults of
        /// normal image, 1.0, 360 and 0 give back the original hue.
        /// </summary>
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            props.Add(StaticListChoiceProperty.CreateForEnum<Amount1Options>(PropertyNames.Amount1, Amount1Options.Amount1Option1, false));
            props.Add(new DoubleProperty(PropertyNames.Amount2, 1.0, 0.1, 5.0));
            props.Add(new Int32Property(PropertyNames.Amount3, 360, 0, 360));
            props.Add(new Int32Property(PropertyNames.Amount4, 0, 0, 360));
            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);
            
            configUI.SetPropertyControlValue(
                PropertyNames.Amount1,
                ControlInfoPropertyNames.DisplayName,
                "Use");

            // The label order mirrors the ordinals tested in Render, e.g. Amount1Option8, labelled
            // Black Distance, is ordinal 7.
            PropertyControlInfo amount1PropertyControl = configUI.FindControlForPropertyName(PropertyNames.Amount1);
            
            amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option1, "Normal Image");
            amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option2, "Saturation");
            amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option3, "Value");
            amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option4, "Red");
            amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option5, "Green");
            amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option6, "Blue");
            amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option7, "Alpha");
            amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option8, "Black Distance");
            amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option9, "White Distance");
            amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option10, "R+G");
            amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option11, "R+B");
            amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option12, "B+G");
            amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option13, "Sat+Val");
            amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option14, "Sat+Hue");
            amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option15, "Val+Hue");
            amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option16, "Sat+Val+Hue");
            
            configUI.SetPropertyControlValue(
                PropertyNames.Amount2,
                ControlInfoPropertyNames.DisplayName,
                "Smoothness");
            configUI.SetPropertyControlValue(
                PropertyNames.Amount2,
                ControlInfoPropertyNames.SliderLargeChange,
                0.25);
            configUI.SetPropertyControlValue(
                PropertyNames.Amount2,
                ControlInfoPropertyNames.SliderSmallChange,
                0.05);
            configUI.SetPropertyControlValue(
                PropertyNames.Amount2,
                ControlInfoPropertyNames.UpDownIncrement,
                0.01);

            configUI.SetPropertyControlValue(
                PropertyNames.Amount3,
                ControlInfoPropertyNames.DisplayName,
                "Filter");
            
            configUI.SetPropertyControlValue(
                PropertyNames.Amount4,
                ControlInfoPropertyNames.DisplayName,
                "Final Hue");

            return configUI;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // The boxed enum value is unboxed to int to get its ordinal, 0 to 15, which fits in a
            // byte.
            Amount1 = (byte)(int)((StaticListChoiceProperty)newToken.GetProperty(PropertyNames.Amount1)).Value;
            Amount2 = ((DoubleProperty)newToken.GetProperty(PropertyNames.Amount2)).Value;
            Amount3 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount3)).Value;
            Amount4 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount4)).Value;
            
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            props[ControlInfoPropertyNames.WindowTitle].Value = "Color Magic";

            base.OnCustomizeConfigUIWindowProperties(props);
        }

        /// <summary>
        /// Only rois[startIndex] through rois[startIndex + length - 1] belong to this call; the
        /// rest of the array is handled by other calls.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0)
                return;

            for (int i = startIndex; i < (startIndex + length); ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        /// <summary>
        /// Reads the source and writes the destination pixel by pixel, so no result depends on
        /// neighbours or on earlier output.
        /// </summary>
        void Render(Surface dst, Surface src, Rectangle rect)
        {
            int fixedHueValue = -1;
            double repeats = Amount2;
            double theHue;
            Color theColor;
            HsvColor theTransformedColor;
            double endHue;
            double track = 1;
            
            for (int y = rect.Top; y < rect.Bottom; y++)
            {
                for (int x = rect.Left; x < rect.Right; x++)
                {
                    ColorBgra pix = src[x, y];
                    theColor = pix.ToColor();
                    theTransformedColor = HsvColor.FromColor(theColor);
                    // The original hue is the default and is what ordinal 0, Normal Image, keeps,
                    // since no branch below matches 0.
                    theHue = theTransformedColor.Hue;
                    
                    if (Amount1 == 1)
                    {
                        // Paint.NET's HsvColor keeps saturation and value in 0 to 100, so times
                        // 3.6 spans 0 to 360; saturation 50 gives 180.
                        theHue = theTransformedColor.Saturation * 3.6;
                    }
                    else if (Amount1 == 2)
                    {
                        theHue = theTransformedColor.Value * 3.6;
                    }
                    else if (Amount1 == 3)
                    {
                        // A channel of 0 to 255 times 1.41 reaches 359.55, just under a full turn;
                        // R = 100 gives 141.
                        theHue = theColor.R * 1.41;
                    }
                    else if (Amount1 == 4)
                    {
                        theHue = theColor.G * 1.41;
                    }
                    else if (Amount1 == 5)
                    {
                        theHue = theColor.B * 1.41;
                    }
                    else if (Amount1 == 6)
                    {
                        theHue = theColor.A * 1.41;
                    }
                    else if (Amount1 == 7 || Amount1 == 8)
                    {
                        // Three channels sum to 0 to 765, and dividing by 0.47 stretches that to
                        // about 1628, so these measures pass several hue turns before folding;
                        // grey 128,128,128 gives 384 / 0.47 ≈ 817.
                        track = (double)(theColor.R + theColor.G + theColor.B);

                        if (Amount1 == 8)
                        {
                            // White distance counts down from 765, so white gives 0 and black
                            // gives 765 before scaling.
                            track = 255 * 3 - track;
                        }

                        theHue = track / 0.47;
                    }
                    else if (Amount1 == 9 || Amount1 == 10 || Amount1 == 11)
                    {
                        if (Amount1 == 9)
                        { track = (double)(theColor.R + theColor.G); }
                        else if (Amount1 == 10)
                        { track = (double)(theColor.R + theColor.B); }
                        else if (Amount1 == 11)
                        { track = (double)(theColor.G + theColor.B); }

                        // Two channels span 0 to 510, and 510 / 0.705 ≈ 723, about two hue turns.
                        theHue = track / 0.705;
                    }
                    else if (Amount1 == 12 || Amount1 == 13 || Amount1 == 14)
                    {
                        // Ordinals 12 to 14 add two 0 to 100 measures, the hue being brought to
                        // that scale by dividing by 3.6, so the 0 to 200 sum times 1.8 spans 0 to
                        // 360.
                        if (Amount1 == 12)
                        { theHue = theTransformedColor.Saturation + theTransformedColor.Value; }
                        else if (Amount1 == 13)
                        { theHue = theTransformedColor.Saturation + theHue / 3.6; }
                        else if (Amount1 == 14)
                        { theHue = theTransformedColor.Value + theHue / 3.6; }

                        theHue *= 1.8;
                    }
                    else if (Amount1 == 15)
                    {
                        // Three 0 to 100 measures sum to at most 300, and 300 × 1.2 = 360.
                        theHue = theTransformedColor.Saturation + theTransformedColor.Value + theHue / 3.6;
                        theHue *= 1.2;
                    }

                    // Smoothness scales the measure before folding: at 2.0 a value of 200 becomes
                    // 400, which with filter 360 folds to 720 - 400 = 320.
                    theHue *= repeats;
                    // Folding back and forth: taking the remainder modulo twice the filter and
                    // mirroring values above the filter makes the hue rise to the filter and then
                    // fall, with no jump. For example, filter 100 and hue 150 give 150 % 200 =
                    // 150, then 200 - 150 = 50. A filter of 0 folds every hue to 0.
                    if (Amount3 > 0)
                        theHue %= (Amount3 * 2);
                    else
                        theHue = 0;
                    
                    if (theHue > Amount3)
                    {
                        theHue = (Amount3 * 2) - theHue;
                    }

                    // Truncation drops the fraction, then the final hue offsets and wraps; folded
                    // 350.7 with final hue 20 gives 350 + 20 = 370, and 370 % 360 = 10.
                    endHue = (int)theHue;
                    endHue += Amount4;
                    endHue %= 360;

                    if (endHue < 0)
                    {
                        endHue = 360 + endHue;
                    }

                    if (fixedHueValue != -1)
                        endHue = fixedHueValue;

                    // Saturation and value come from the source pixel, so greys with zero
                    // saturation stay grey whatever hue is chosen.
                    theTransformedColor = new HsvColor(
                                                        (int)endHue,
                                                        theTransformedColor.Saturation,
                                                        theTransformedColor.Value
                                                        );

                    // The source alpha is not carried through this HSV conversion, so it is
                    // restored afterwards.
                    pix = ColorBgra.FromColor(theTransformedColor.ToColor()).NewAlpha(pix.A);
                    dst[x, y] = pix;
                }
            }
        }
    }
}
