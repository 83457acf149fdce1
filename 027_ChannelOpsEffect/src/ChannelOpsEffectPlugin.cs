/*
 * Applies one of eleven per-channel operations, chosen in a settings dialog, to every pixel of
 * each rectangle it is asked to render. The host builds the four settings from
 * OnCreatePropertyCollection and OnCreateConfigUI. OnSetRenderInfo copies the chosen values into
 * the Amount fields, and OnRender hands each rectangle to Render, which reads only the source
 * surface and writes only the destination. For each pixel, Render first derives hue, saturation
 * and value with RgbToHsv, and the chosen operation then edits either the BGRA channels or that
 * HSV copy. The pixel is written either as is or after HsvToRgb rebuilds red, green and blue from
 * the HSV copy.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace ChannelOpsEffect
{
    /// <summary>
    /// The attributes place the effect in the host's Adjustment category and attach support
    /// information through the PluginSupportInfo type under the display name shown.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Channel Ops")]
    [EffectCategory(EffectCategory.Adjustment)]
    public class ChannelOpsEffectPlugin : PropertyBasedEffect
    {
        /// <summary>
        /// Ordinal of the chosen Amount1Options operation, copied in OnSetRenderInfo and compared
        /// against (byte) enum casts in Render. The ordinals 0..10 fit a byte.
        /// </summary>
        private byte Amount1;
        /// <summary>
        /// Ordinal of the target channel from Amount2Options. Besides picking what an operation
        /// changes, it also decides at the end of Render whether the pixel is written directly or
        /// rebuilt from HSV.
        /// </summary>
        private byte Amount2;
        /// <summary>
        /// Ordinal of the source channel from Amount3Options, read only by the Overwrite operation.
        /// </summary>
        private byte Amount3;
        /// <summary>
        /// Slider amount, limited to 0..255 by its Int32Property, which keeps the (byte) casts in
        /// Render from wrapping. HSV targets rescale it, to degrees with 1.4117 or to a 0..1
        /// saturation by dividing by 255.
        /// </summary>
        private int Amount4;

        /// <summary>
        /// Name handed to the base constructor.
        /// </summary>
        public static string StaticName
        {
            get { return "Channel Ops"; }
        }

        public static Image StaticIcon
        {
            get
            {
                // Loads the embedded resource ChannelsIco.png, which Bitmap(Type, string) resolves
                // relative to the namespace of ChannelOpsEffectPlugin. Each read of the property
                // creates a new Bitmap.
                return new Bitmap(typeof(ChannelOpsEffectPlugin), "ChannelsIco.png");
            }
        }

        /// <summary>
        /// The Configurable flag makes the host show the dialog built from
        /// OnCreatePropertyCollection and OnCreateConfigUI before rendering.
        /// </summary>
        public ChannelOpsEffectPlugin()
            : base(StaticName, StaticIcon, null, EffectFlags.Configurable)
        {
        }

        #region PROPERTIES & UI CONFIGURATION

        /// <summary>
        /// Declares the four settings keyed by PropertyNames: three list choices defaulting to
        /// their first enum member (labelled Invert, Red and Red) and an integer from 0 to 255
        /// defaulting to 0. Those integer bounds are what Render relies on when it casts Amount4 to
        /// byte.
        /// </summary>
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            //Amount1 Options.
            props.Add(StaticListChoiceProperty.CreateForEnum(PropertyNames.Amount1, Amount1Options.Amount1Option1, false));
            //Amount2 Options.
            props.Add(StaticListChoiceProperty.CreateForEnum(PropertyNames.Amount2, Amount2Options.Amount2Option1, false));
            //Amount3 Options.
            props.Add(StaticListChoiceProperty.CreateForEnum(PropertyNames.Amount3, Amount3Options.Amount3Option1, false));
            //Amount4 Options.
            props.Add(new Int32Property(PropertyNames.Amount4, 0, 0, 255));
            return new PropertyCollection(props);
        }
        /// <summary>
        /// Starts from the host's default controls and only relabels them. The label given to each
        /// enum value matches the case comment Render uses for the same value, so an added enum
        /// member would want both a label here and a case there.
        /// </summary>
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Channel operation");
            // Amount1 alone is shown as radio buttons; Amount2 and Amount3 keep the default
            // control type.
            configUI.SetPropertyControlType(PropertyNames.Amount1, PropertyControlType.RadioButton);
            // SetValueDisplayName keys each label by enum value, not by position in the list.
            PropertyControlInfo Amount1PropertyControl = configUI.FindControlForPropertyName(PropertyNames.Amount1);
            Amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option1, "Invert");
            Amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option2, "Overwrite");
            Amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option3, "Set");
            Amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option4, "Sharpen");
            Amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option5, "Add");
            Amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option6, "Subtract");
            Amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option7, "Multiply");
            Amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option8, "Divide");
            Amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option9, "Make less than");
            Amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option10, "Make greater than");
            Amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option11, "Truncate");

            // Amount2 has nine choices: the seven single channels plus the combined RGB and HSV
            // targets.
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Channel");
            PropertyControlInfo Amount2PropertyControl = configUI.FindControlForPropertyName(PropertyNames.Amount2);
            Amount2PropertyControl.SetValueDisplayName(Amount2Options.Amount2Option1, "Red");
            Amount2PropertyControl.SetValueDisplayName(Amount2Options.Amount2Option2, "Green");
            Amount2PropertyControl.SetValueDisplayName(Amount2Options.Amount2Option3, "Blue");
            Amount2PropertyControl.SetValueDisplayName(Amount2Options.Amount2Option4, "Alpha");
            Amount2PropertyControl.SetValueDisplayName(Amount2Options.Amount2Option5, "Hue");
            Amount2PropertyControl.SetValueDisplayName(Amount2Options.Amount2Option6, "Saturation");
            Amount2PropertyControl.SetValueDisplayName(Amount2Options.Amount2Option7, "Value");
            Amount2PropertyControl.SetValueDisplayName(Amount2Options.Amount2Option8, "Rgb");
            Amount2PropertyControl.SetValueDisplayName(Amount2Options.Amount2Option9, "Hsv");

            // Amount3 offers only the seven single channels, since it names one source level that
            // Overwrite copies into the target.
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Channel 2");
            PropertyControlInfo Amount3PropertyControl = configUI.FindControlForPropertyName(PropertyNames.Amount3);
            Amount3PropertyControl.SetValueDisplayName(Amount3Options.Amount3Option1, "Red");
            Amount3PropertyControl.SetValueDisplayName(Amount3Options.Amount3Option2, "Green");
            Amount3PropertyControl.SetValueDisplayName(Amount3Options.Amount3Option3, "Blue");
            Amount3PropertyControl.SetValueDisplayName(Amount3Options.Amount3Option4, "Alpha");
            Amount3PropertyControl.SetValueDisplayName(Amount3Options.Amount3Option5, "Hue");
            Amount3PropertyControl.SetValueDisplayName(Amount3Options.Amount3Option6, "Saturation");
            Amount3PropertyControl.SetValueDisplayName(Amount3Options.Amount3Option7, "Value");

            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Amount");
            return configUI;
        }
        #endregion
        /// <summary>
        /// Runs before rendering whenever the settings change, copying the token's values into the
        /// fields Render reads for every pixel. The list choices are unboxed as int and narrowed to
        /// byte so they compare directly with the (byte) enum casts in Render.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Amount1 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount1).Value;
            Amount2 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount2).Value;
            Amount3 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount3).Value;
            Amount4 = newToken.GetProperty<Int32Property>(PropertyNames.Amount4).Value;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }
        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Change the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = "Channel Operations";
            base.OnCustomizeConfigUIWindowProperties(props);
        }
        /// <summary>
        /// Renders the slice of rois from startIndex for length entries. Rectangles are handled
        /// independently: Render reads SrcArgs and writes DstArgs, and no state passes between
        /// rectangles apart from the Amount fields set earlier.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }
        /// <summary>
        /// Snaps data to the nearest multiple of roundTo by dividing, rounding to a whole number
        /// and multiplying back. Math.Round uses its default to-even midpoint rule, so with roundTo
        /// 50 a value of 125 (2.5) becomes 100 while 130 (2.6) becomes 150. A roundTo of 0 would
        /// divide by zero; the Truncate branch in Render only calls this when Amount4 is not 0.
        /// </summary>
        private float Round(float roundTo, float data)
        {
            data = (int)Math.Round(data / roundTo) * roundTo;
            return data;
        }

        /// <summary>
        /// Linear scan starting from float.MinValue, so an empty argument list returns
        /// float.MinValue. RgbToHsv always passes three values.
        /// </summary>
        private float Max(params float[] numbers)
        {
            float max = float.MinValue;

            foreach (float value in numbers)
            {
                if (value > max)
                {
                    max = value;
                }
            }

            return max;
        }
        /// <summary>
        /// Linear scan starting from float.MaxValue, so an empty argument list returns
        /// float.MaxValue.
        /// </summary>
        private float Min(params float[] numbers)
        {
            float min = float.MaxValue;

            foreach (float value in numbers)
            {
                if (value < min)
                {
                    min = value;
                }
            }

            return min;
        }

        /// <summary>
        /// Mutable holder for one pixel's HSV values as RgbToHsv produces them: H in degrees from 0
        /// up to below 360, S from 0 to 1, and V on the 0..255 channel scale. Render creates one
        /// instance per rectangle and passes its fields as out arguments.
        /// </summary>
        public class ColorHsv
        {
            public float H;
            public float S;
            public float V;
            public byte A;

            public ColorHsv(float hue, float saturation, float value, byte alpha)
            {
                H = hue;
                S = saturation;
                V = value;
                A = alpha;
            }
        }

        /// <summary>
        /// Inputs are 0..255 channel values, so v is on that scale and s is delta/max in 0..1.
        /// Black (max 0) returns h = s = 0 early. Grey (delta 0, max &gt; 0) returns h = 0 early as
        /// well.
        /// </summary>
        private void RgbToHsv(float r, float g, float b, out float h, out float s, out float v)
        {
            // max becomes the value, and delta, the spread between the largest and smallest
            // channel, drives both saturation and hue.
            float min = Min(new float[3] { r, g, b });
            float max = Max(new float[3] { r, g, b });
            v = max;
            float delta = max - min;
            if (max != 0)
            {
                s = delta / max;
            }
            else
            {
                s = 0;
                h = 0;
                return;
            }

            if (delta == 0)
            {
                h = 0;
                return;
            }

            // The first channel equal to max picks the sector, with red tested before green, so
            // ties resolve toward red and then green. The branches give sixths of the circle: red
            // yields -1..1, green 1..3 and blue 3..5.
            if (r == max)
            {
                h = (g - b) / delta;
            }
            else if (g == max)
            {
                h = 2 + (b - r) / delta;
            }
            else
            {
                h = 4 + (r - g) / delta;
            }

            // Multiplying by 60 turns sixths into degrees. Example: r 255, g 128, b 0 gives delta
            // 255, then h = 128/255 = 0.502, which becomes 30.1 degrees.
            h *= 60;

            // Only the red branch can go negative. r 255, g 0, b 128 gives -30.1, which becomes
            // 329.9, so h always ends from 0 up to below 360.
            if (h < 0.0)
            {
                h = h + 360;
            }
        }

        /// <summary>
        /// Writes red, green and blue back through ref parameters; Render points them at the fields
        /// of its local CurrentPixel, so alpha keeps its value. It expects h in degrees, s in 0..1
        /// and v on the 0..255 scale, the ranges RgbToHsv produces.
        /// </summary>
        private void HsvToRgb(ref byte r, ref byte g, ref byte b, float h, float s, float v)
        {
            float rf = r;
            float gf = g;
            float bf = b;

            // Zero saturation means grey: all three channels take v, truncated to a byte.
            if (s == 0)
            {
                r = (byte)v;
                g = (byte)v;
                b = (byte)v;
            }
            else
            {
                h = (h % 360) / 60;
                // Sector index 0..5. h = 360 wraps to 0, and NaN or negative hues fall to the
                // default branch.
                int i = (int)Math.Floor(h);
                // f is the position inside the sector, and p, q and t are the low, falling and
                // rising levels the switch assigns per sector. Example: h 30, s 1, v 255 gives h
                // 0.5, i 0, f 0.5, p 0, q 127.5 and t 127.5, so sector 0 yields r 255, g 127, b 0
                // after truncation.
                float f = h - i;
                float p = v * (1 - s);
                float q = v * (1 - s * f);
                float t = v * (1 - s * (1 - f));

                switch (i)
                {
                    case 0:
                        rf = v;
                        gf = t;
                        bf = p;
                        break;
                    case 1:
                        rf = q;
                        gf = v;
                        bf = p;
                        break;
                    case 2:
                        rf = p;
                        gf = v;
                        bf = t;
                        break;
                    case 3:
                        rf = p;
                        gf = q;
                        bf = v;
                        break;
                    case 4:
                        rf = t;
                        gf = p;
                        bf = v;
                        break;
                    default:
                        rf = v;
                        gf = p;
                        bf = q;
                        break;
                }
                // The (int) cast truncates toward zero before ClampToByte limits the result to
                // 0..255, so fractional levels always round down.
                r = Int32Util.ClampToByte((int)rf);
                g = Int32Util.ClampToByte((int)gf);
                b = Int32Util.ClampToByte((int)bf);
            }
        }

        /// <summary>
        /// Folds numbers[1] onward into numbers[0] using the operation index (0 add, 1 subtract, 2
        /// multiply, 3 divide), clamping after each step: above maxVal becomes maxVal and below 0
        /// becomes 0. Render always passes two numbers and derives the index as Amount1 - 4, so Add
        /// (ordinal 4) maps to 0 and Divide (ordinal 7) to 3. Any other index returns numbers[0]
        /// unchanged.
        /// </summary>
        private float ClampToNumber(int operation, float maxVal, params float[] numbers)
        {
            float result = numbers[0];
            switch (operation)
            {
                case 0: //Add
                    for (int i = 1; i < numbers.Length; i++)
                    {
                        // Example: red 200 plus 100 is 300, above maxVal 255, so the result is
                        // 255. Saturation 0.5 plus 0.2 stays 0.7 under maxVal 1.
                        if ((result + numbers[i]) > maxVal)
                        {
                            result = maxVal;
                        }
                        else if ((result + numbers[i]) < 0)
                        {
                            result = 0;
                        }
                        else
                        {
                            result += numbers[i];
                        }
                    }
                    break;
                // When numbers[0] is already within 0..maxVal and the operand is non-negative,
                // only the floor at 0 can apply: 50 minus 100 gives 0.
                case 1: //Subtract
                    for (int i = 1; i < numbers.Length; i++)
                    {
                        if ((result - numbers[i]) > maxVal)
                        {
                            result = maxVal;
                        }
                        else if ((result - numbers[i]) < 0)
                        {
                            result = 0;
                        }
                        else
                        {
                            result -= numbers[i];
                        }
                    }
                    break;
                // Example: 100 times 3 is 300, clamped to 255. Multiplying by an Amount4 of 0
                // gives 0.
                case 2: //Multiply
                    for (int i = 1; i < numbers.Length; i++)
                    {
                        if ((result * numbers[i]) > maxVal)
                        {
                            result = maxVal;
                        }
                        else if ((result * numbers[i]) < 0)
                        {
                            result = 0;
                        }
                        else
                        {
                            result *= numbers[i];
                        }
                    }
                    break;
                // A zero divisor is skipped and leaves the result unchanged, so dividing by an
                // Amount4 of 0 has no effect. Example: 200 divided by 3 is 66.67, which the
                // caller's byte cast stores as 66.
                case 3: //Divide
                    for (int i = 1; i < numbers.Length; i++)
                    {
                        if (numbers[i] != 0)
                        {
                            if ((result / numbers[i]) > maxVal)
                            {
                                result = maxVal;
                            }
                            else if ((result / numbers[i]) < 0)
                            {
                                result = 0;
                            }
                            else
                            {
                                result /= numbers[i];
                            }
                        }
                    }
                    break;
            }
            return result;
        }

        //=====Rendering part=====
        public enum PropertyNames
        {
            /// <summary>
            /// These names key the properties in OnCreatePropertyCollection, OnCreateConfigUI and
            /// OnSetRenderInfo.
            /// </summary>
            Amount1,
            Amount2,
            Amount3,
            Amount4
        }

        /// <summary>
        /// Render compares Amount1 with these ordinals, 0..10, which OnCreateConfigUI labels
        /// Invert, Overwrite, Set, Sharpen, Add, Subtract, Multiply, Divide, Make less than, Make
        /// greater than and Truncate. Add through Divide have to stay consecutive at 4..7, because
        /// Render tests them as a range and passes Amount1 - 4 to ClampToNumber.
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
        }

        /// <summary>
        /// Ordinals 0..3 and 7 (Red, Green, Blue, Alpha, RGB) are written straight to the pixel at
        /// the end of Render. Ordinals 4..6 and 8 (Hue, Saturation, Value, HSV) go through HsvToRgb
        /// first.
        /// </summary>
        public enum Amount2Options
        {
            Amount2Option1,
            Amount2Option2,
            Amount2Option3,
            Amount2Option4,
            Amount2Option5,
            Amount2Option6,
            Amount2Option7,
            Amount2Option8,
            Amount2Option9,
        }

        /// <summary>
        /// The first seven ordinals match those of Amount2Options, so Red through Value line up
        /// between the two lists.
        /// </summary>
        public enum Amount3Options
        {
            Amount3Option1,
            Amount3Option2,
            Amount3Option3,
            Amount3Option4,
            Amount3Option5,
            Amount3Option6,
            Amount3Option7,
        }

        /// <summary>
        /// Processes one rectangle pixel by pixel. Each pixel is read from src and converted into
        /// the shared ColorHSV. Only the block whose option equals Amount1 then runs, editing
        /// CurrentPixel or ColorHSV depending on Amount2. The final test on Amount2 keeps one of
        /// the two: a direct channel target writes CurrentPixel and drops the HSV copy, while an
        /// HSV target rebuilds red, green and blue from ColorHSV and keeps the source alpha.
        /// </summary>
        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            ColorBgra CurrentPixel;
            // Reused for every pixel of the rectangle; RgbToHsv assigns all three out fields on
            // every path, so no value carries over between pixels.
            ColorHsv ColorHSV = new ColorHsv(0, 0, 0, 0);
            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    // CurrentPixel is a copy of the source pixel, so edits never touch src.
                    CurrentPixel = src[x, y];
                    // HSV is computed even for RGB targets, because Overwrite can take Hue,
                    // Saturation or Value as the source of a byte channel.
                    RgbToHsv(CurrentPixel.R, CurrentPixel.G, CurrentPixel.B, out ColorHSV.H, out ColorHSV.S, out ColorHSV.V);

                    //Get amount1 value
                    if (Amount1 == (byte)Amount1Options.Amount1Option1)//Invert channel
                    {
                        //get amount2 value
                        switch (Amount2)
                        {
                            // Invert takes each level's complement on its own scale: bytes and
                            // value use 255 - x and saturation uses 1 - s. So red 30 becomes 225
                            // and saturation 0.25 becomes 0.75.
                            case (byte)Amount2Options.Amount2Option1: //Red
                                CurrentPixel.R = (byte)(255 - CurrentPixel.R);
                                break;
                            case (byte)Amount2Options.Amount2Option2: //Green
                                CurrentPixel.G = (byte)(255 - CurrentPixel.G);
                                break;
                            case (byte)Amount2Options.Amount2Option3: //Blue
                                CurrentPixel.B = (byte)(255 - CurrentPixel.B);
                                break;
                            case (byte)Amount2Options.Amount2Option4: //Alpha
                                CurrentPixel.A = (byte)(255 - CurrentPixel.A);
                                break;
                            case (byte)Amount2Options.Amount2Option5: //Hue
                                // 360 - H maps hue 0 to 360, which HsvToRgb wraps back to sector
                                // 0.
                                ColorHSV.H = 360 - ColorHSV.H;
                                break;
                            case (byte)Amount2Options.Amount2Option6: //Saturation
                                ColorHSV.S = 1 - ColorHSV.S;
                                break;
                            case (byte)Amount2Options.Amount2Option7: //Value
                                ColorHSV.V = 255 - ColorHSV.V;
                                break;
                            case (byte)Amount2Options.Amount2Option8: //RGB
                                CurrentPixel.R = (byte)(255 - CurrentPixel.R);
                                CurrentPixel.G = (byte)(255 - CurrentPixel.G);
                                CurrentPixel.B = (byte)(255 - CurrentPixel.B);
                                break;
                            // All three HSV parts are complemented. For a grey pixel, hue 0
                            // becomes 360, saturation 0 becomes 1 and value 100 becomes 155, and
                            // HsvToRgb then yields pure red at level 155.
                            case (byte)Amount2Options.Amount2Option9: //HSV
                                ColorHSV.H = 360 - ColorHSV.H;
                                ColorHSV.S = 1 - ColorHSV.S;
                                ColorHSV.V = 255 - ColorHSV.V;
                                break;
                        }
                    } //<--
                    // Overwrite copies the Amount3 source into the Amount2 target, and a source
                    // equal to the target leaves the pixel unchanged. Hue sources are scaled by
                    // 0.7083 onto the byte range (180 degrees gives 127.49, stored as 127), and
                    // saturation sources are multiplied by 255.
                    if (Amount1 == (byte)Amount1Options.Amount1Option2) //Overwrite channel
                    {
                        //get amount2 value
                        if (Amount2 == (byte)Amount2Options.Amount2Option1) //overwrite with red
                        {
                            //get amount3 value
                            switch (Amount3)
                            {
                                // Red onto red changes nothing.
                                case (byte)Amount3Options.Amount3Option1: //Red
                                    break;
                                case (byte)Amount3Options.Amount3Option2: //Green
                                    CurrentPixel.R = CurrentPixel.G;
                                    break;
                                case (byte)Amount3Options.Amount3Option3: //Blue
                                    CurrentPixel.R = CurrentPixel.B;
                                    break;
                                case (byte)Amount3Options.Amount3Option4: //Alpha
                                    CurrentPixel.R = CurrentPixel.A;
                                    break;
                                case (byte)Amount3Options.Amount3Option5: //Hue
                                    // A hue below 360 times 0.7083 stays below 255, so this byte
                                    // cast cannot wrap.
                                    CurrentPixel.R = (byte)(ColorHSV.H * 0.7083f);
                                    break;
                                case (byte)Amount3Options.Amount3Option6: //Saturation
                                    CurrentPixel.R = (byte)(ColorHSV.S * 255);
                                    break;
                                case (byte)Amount3Options.Amount3Option7: //Value
                                    CurrentPixel.R = (byte)ColorHSV.V;
                                    break;
                            }
                        } //<--
                        if (Amount2 == (byte)Amount2Options.Amount2Option2) //overwrite with green
                        {
                            //get amount3 value
                            switch (Amount3)
                            {
                                case (byte)Amount3Options.Amount3Option1: //Red
                                    CurrentPixel.G = CurrentPixel.R;
                                    break;
                                case (byte)Amount3Options.Amount3Option2: //Green
                                    break;
                                case (byte)Amount3Options.Amount3Option3: //Blue
                                    CurrentPixel.G = CurrentPixel.B;
                                    break;
                                case (byte)Amount3Options.Amount3Option4: //Alpha
                                    CurrentPixel.G = CurrentPixel.A;
                                    break;
                                case (byte)Amount3Options.Amount3Option5: //Hue
                                    CurrentPixel.G = (byte)(ColorHSV.H * 0.7083f);
                                    break;
                                case (byte)Amount3Options.Amount3Option6: //Saturation
                                    CurrentPixel.G = (byte)(ColorHSV.S * 255);
                                    break;
                                case (byte)Amount3Options.Amount3Option7: //Value
                                    CurrentPixel.G = (byte)ColorHSV.V;
                                    break;
                            }
                        } //<--
                        if (Amount2 == (byte)Amount2Options.Amount2Option3) //overwrite with blue
                        {
                            //get amount3 value
                            switch (Amount3)
                            {
                                case (byte)Amount3Options.Amount3Option1: //Red
                                    CurrentPixel.B = CurrentPixel.R;
                                    break;
                                case (byte)Amount3Options.Amount3Option2: //Green
                                    CurrentPixel.B = CurrentPixel.G;
                                    break;
                                case (byte)Amount3Options.Amount3Option3: //Blue
                                    break;
                                case (byte)Amount3Options.Amount3Option4: //Alpha
                                    CurrentPixel.B = CurrentPixel.A;
                                    break;
                                case (byte)Amount3Options.Amount3Option5: //Hue
                                    CurrentPixel.B = (byte)(ColorHSV.H * 0.7083f);
                                    break;
                                case (byte)Amount3Options.Amount3Option6: //Saturation
                                    CurrentPixel.B = (byte)(ColorHSV.S * 255);
                                    break;
                                case (byte)Amount3Options.Amount3Option7: //Value
                                    CurrentPixel.B = (byte)ColorHSV.V;
                                    break;
                            }
                        } //<--
                        if (Amount2 == (byte)Amount2Options.Amount2Option4) //overwrite with alpha
                        {
                            //get amount3 value
                            switch (Amount3)
                            {
                                case (byte)Amount3Options.Amount3Option1: //Red
                                    CurrentPixel.A = CurrentPixel.R;
                                    break;
                                case (byte)Amount3Options.Amount3Option2: //Green
                                    CurrentPixel.A = CurrentPixel.G;
                                    break;
                                case (byte)Amount3Options.Amount3Option3: //Blue
                                    CurrentPixel.A = CurrentPixel.B;
                                    break;
                                case (byte)Amount3Options.Amount3Option4: //Alpha
                                    break;
                                case (byte)Amount3Options.Amount3Option5: //Hue
                                    CurrentPixel.A = (byte)(ColorHSV.H * 0.7083f);
                                    break;
                                case (byte)Amount3Options.Amount3Option6: //Saturation
                                    CurrentPixel.A = (byte)(ColorHSV.S * 255);
                                    break;
                                case (byte)Amount3Options.Amount3Option7: //Value
                                    CurrentPixel.A = (byte)ColorHSV.V;
                                    break;
                            }
                        } //<--
                        // Byte sources become degrees by multiplying with 1.4117, so 255 maps to
                        // 359.98 and 128 to 180.7. A saturation source is multiplied by 360.
                        if (Amount2 == (byte)Amount2Options.Amount2Option5) //overwrite with hue
                        {
                            //get amount3 value
                            switch (Amount3)
                            {
                                case (byte)Amount3Options.Amount3Option1: //Red
                                    ColorHSV.H = CurrentPixel.R * 1.4117f;
                                    break;
                                case (byte)Amount3Options.Amount3Option2: //Green
                                    ColorHSV.H = CurrentPixel.G * 1.4117f;
                                    break;
                                case (byte)Amount3Options.Amount3Option3: //Blue
                                    ColorHSV.H = CurrentPixel.B * 1.4117f;
                                    break;
                                case (byte)Amount3Options.Amount3Option4: //Alpha
                                    ColorHSV.H = CurrentPixel.A * 1.4117f;
                                    break;
                                case (byte)Amount3Options.Amount3Option5: //Hue
                                    break;
                                case (byte)Amount3Options.Amount3Option6: //Saturation
                                    ColorHSV.H = ColorHSV.S * 360;
                                    break;
                                case (byte)Amount3Options.Amount3Option7: //Value
                                    ColorHSV.H = ColorHSV.V * 1.4117f;
                                    break;
                            }
                        } //<--
                        // Sources are brought to 0..1: byte channels and value are divided by 255
                        // and hue by 360, so green 51 gives 0.2.
                        if (Amount2 == (byte)Amount2Options.Amount2Option6) //overwrite with saturation
                        {
                            //get amount3 value
                            switch (Amount3)
                            {
                                case (byte)Amount3Options.Amount3Option1: //Red
                                    ColorHSV.S = CurrentPixel.R / 255f;
                                    break;
                                case (byte)Amount3Options.Amount3Option2: //Green
                                    ColorHSV.S = CurrentPixel.G / 255f;
                                    break;
                                case (byte)Amount3Options.Amount3Option3: //Blue
                                    ColorHSV.S = CurrentPixel.B / 255f;
                                    break;
                                case (byte)Amount3Options.Amount3Option4: //Alpha
                                    ColorHSV.S = CurrentPixel.A / 255f;
                                    break;
                                case (byte)Amount3Options.Amount3Option5: //Hue
                                    ColorHSV.S = ColorHSV.H / 360f;
                                    break;
                                case (byte)Amount3Options.Amount3Option6: //Saturation
                                    break;
                                case (byte)Amount3Options.Amount3Option7: //Value
                                    ColorHSV.S = ColorHSV.V / 255f;
                                    break;
                            }
                        } //<--
                        // Value stays on the byte scale, so channels copy over directly. Hue is
                        // divided by 1.4117 (180 degrees gives about 127.5) and saturation is
                        // multiplied by 255.
                        if (Amount2 == (byte)Amount2Options.Amount2Option7) //overwrite with value
                        {
                            //get amount3 value
                            switch (Amount3)
                            {
                                case (byte)Amount3Options.Amount3Option1: //Red
                                    ColorHSV.V = CurrentPixel.R;
                                    break;
                                case (byte)Amount3Options.Amount3Option2: //Green
                                    ColorHSV.V = CurrentPixel.G;
                                    break;
                                case (byte)Amount3Options.Amount3Option3: //Blue
                                    ColorHSV.V = CurrentPixel.B;
                                    break;
                                case (byte)Amount3Options.Amount3Option4: //Alpha
                                    ColorHSV.V = CurrentPixel.A;
                                    break;
                                case (byte)Amount3Options.Amount3Option5: //Hue
                                    ColorHSV.V = ColorHSV.H / 1.4117f;
                                    break;
                                case (byte)Amount3Options.Amount3Option6: //Saturation
                                    ColorHSV.V = ColorHSV.S * 255;
                                    break;
                                case (byte)Amount3Options.Amount3Option7: //Value
                                    break;
                            }
                        } //<--
                        // The RGB target copies one source into all three colour channels, which
                        // gives a grey level. With an alpha source, all three take the alpha level
                        // and alpha itself is kept.
                        if (Amount2 == (byte)Amount2Options.Amount2Option8) //overwrite with rgb
                        {
                            //get amount3 value
                            switch (Amount3)
                            {
                                case (byte)Amount3Options.Amount3Option1: //Red
                                    CurrentPixel.G = CurrentPixel.R;
                                    CurrentPixel.B = CurrentPixel.R;
                                    break;
                                case (byte)Amount3Options.Amount3Option2: //Green
                                    CurrentPixel.R = CurrentPixel.G;
                                    CurrentPixel.B = CurrentPixel.G;
                                    break;
                                case (byte)Amount3Options.Amount3Option3: //Blue
                                    CurrentPixel.R = CurrentPixel.B;
                                    CurrentPixel.G = CurrentPixel.B;
                                    break;
                                case (byte)Amount3Options.Amount3Option4: //Alpha
                                    CurrentPixel.R = CurrentPixel.A;
                                    CurrentPixel.G = CurrentPixel.A;
                                    CurrentPixel.B = CurrentPixel.A;
                                    break;
                                case (byte)Amount3Options.Amount3Option5: //Hue
                                    CurrentPixel.R = (byte)(ColorHSV.H * 0.7083f);
                                    CurrentPixel.G = (byte)(ColorHSV.H * 0.7083f);
                                    CurrentPixel.B = (byte)(ColorHSV.H * 0.7083f);
                                    break;
                                case (byte)Amount3Options.Amount3Option6: //Saturation
                                    CurrentPixel.R = (byte)(ColorHSV.S * 255);
                                    CurrentPixel.G = (byte)(ColorHSV.S * 255);
                                    CurrentPixel.B = (byte)(ColorHSV.S * 255);
                                    break;
                                case (byte)Amount3Options.Amount3Option7: //Value
                                    CurrentPixel.R = (byte)ColorHSV.V;
                                    CurrentPixel.G = (byte)ColorHSV.V;
                                    CurrentPixel.B = (byte)ColorHSV.V;
                                    break;
                            }
                        } //<--
                        // The HSV target derives all three parts from one source, each on its own
                        // scale. Red 255 gives hue 359.98, saturation 1 and value 255, which
                        // converts back to full red. The Hue, Saturation and Value sources rewrite
                        // only the other two parts.
                        if (Amount2 == (byte)Amount2Options.Amount2Option9) //overwrite with hsv
                        {
                            //get amount3 value
                            switch (Amount3)
                            {
                                case (byte)Amount3Options.Amount3Option1: //Red
                                    ColorHSV.H = CurrentPixel.R * 1.4117f;
                                    ColorHSV.S = CurrentPixel.R / 255f;
                                    ColorHSV.V = CurrentPixel.R;
                                    break;
                                case (byte)Amount3Options.Amount3Option2: //Green
                                    ColorHSV.H = CurrentPixel.G * 1.4117f;
                                    ColorHSV.S = CurrentPixel.G / 255f;
                                    ColorHSV.V = CurrentPixel.G;
                                    break;
                                case (byte)Amount3Options.Amount3Option3: //Blue
                                    ColorHSV.H = CurrentPixel.B * 1.4117f;
                                    ColorHSV.S = CurrentPixel.B / 255f;
                                    ColorHSV.V = CurrentPixel.B;
                                    break;
                                case (byte)Amount3Options.Amount3Option4: //Alpha
                                    ColorHSV.H = CurrentPixel.A * 1.4117f;
                                    ColorHSV.S = CurrentPixel.A / 255f;
                                    ColorHSV.V = CurrentPixel.A;
                                    break;
                                case (byte)Amount3Options.Amount3Option5: //Hue
                                    // The int literals 360 and 1.4117f divisors still produce
                                    // float results, because ColorHSV.H is a float.
                                    ColorHSV.S = ColorHSV.H / 360;
                                    ColorHSV.V = ColorHSV.H / 1.4117f;
                                    break;
                                case (byte)Amount3Options.Amount3Option6: //Saturation
                                    ColorHSV.H = ColorHSV.S * 360;
                                    ColorHSV.V = ColorHSV.S * 255;
                                    break;
                                case (byte)Amount3Options.Amount3Option7: //Value
                                    ColorHSV.H = ColorHSV.V * 1.4117f;
                                    ColorHSV.S = ColorHSV.V / 255;
                                    break;
                            }
                        }
                    } //<--
                    // Set writes Amount4 into the target on that target's scale: bytes take it
                    // directly, hue takes Amount4 * 1.4117 degrees and saturation takes Amount4 /
                    // 255. So Amount4 64 sets hue to 90.35 and saturation to 0.251.
                    if (Amount1 == (byte)Amount1Options.Amount1Option3)//Set channel value
                    {
                        //get amount2 value
                        switch (Amount2)
                        {
                            case (byte)Amount2Options.Amount2Option1: //Red
                                CurrentPixel.R = (byte)Amount4;
                                break;
                            case (byte)Amount2Options.Amount2Option2: //Green
                                CurrentPixel.G = (byte)Amount4;
                                break;
                            case (byte)Amount2Options.Amount2Option3: //Blue
                                CurrentPixel.B = (byte)Amount4;
                                break;
                            case (byte)Amount2Options.Amount2Option4: //Alpha
                                CurrentPixel.A = (byte)Amount4;
                                break;
                            case (byte)Amount2Options.Amount2Option5: //Hue
                                ColorHSV.H = Amount4 * 1.4117f;
                                break;
                            case (byte)Amount2Options.Amount2Option6: //Saturation
                                ColorHSV.S = Amount4 / 255f;
                                break;
                            case (byte)Amount2Options.Amount2Option7: //Value
                                ColorHSV.V = Amount4;
                                break;
                            case (byte)Amount2Options.Amount2Option8: //RGB
                                CurrentPixel.R = (byte)Amount4;
                                CurrentPixel.G = (byte)Amount4;
                                CurrentPixel.B = (byte)Amount4;
                                break;
                            case (byte)Amount2Options.Amount2Option9: //HSV
                                ColorHSV.H = Amount4 * 1.4117f;
                                ColorHSV.S = Amount4 / 255f;
                                ColorHSV.V = Amount4;
                                break;
                        }
                    } //<--
                    // Sharpen pushes the target away from the midpoint 128 with the factor k = 255
                    // / (255 - Amount4): levels above 128 are multiplied by k, levels below by 2 -
                    // k, and 128 itself is kept. An Amount4 of 0 is skipped, since k would be 1.
                    if (Amount1 == (byte)Amount1Options.Amount1Option4 && Amount4 != 0)//Sharpen channel value
                    {
                        float NewValue = 0;
                        //get amount2
                        switch (Amount2)
                        {
                            // Only the seven single targets load a level. For RGB and HSV,
                            // NewValue stays 0 and the write-back switch below has no case, so
                            // Sharpen leaves those targets' levels as they are.
                            case (byte)Amount2Options.Amount2Option1: //Red
                                NewValue = CurrentPixel.R;
                                break;
                            case (byte)Amount2Options.Amount2Option2: //Green
                                NewValue = CurrentPixel.G;
                                break;
                            case (byte)Amount2Options.Amount2Option3: //Blue
                                NewValue = CurrentPixel.B;
                                break;
                            case (byte)Amount2Options.Amount2Option4: //Alpha
                                NewValue = CurrentPixel.A;
                                break;
                            case (byte)Amount2Options.Amount2Option5: //Hue
                                NewValue = ColorHSV.H * 0.7083f;
                                break;
                            case (byte)Amount2Options.Amount2Option6: //Saturation
                                NewValue = ColorHSV.S * 255;
                                break;
                            case (byte)Amount2Options.Amount2Option7: //Value
                                NewValue = ColorHSV.V;
                                break;
                        }
                        //newValue gets changed
                        if (NewValue > 128)
                        {
                            NewValue *= (255f / (255f - Amount4));
                        }
                        else if (NewValue < 128)
                        {
                            // The expression (1 - (|k| - 1)) equals 2 - k for the positive k that
                            // Amount4 below 255 gives. Amount4 51 gives k 1.25, so 200 becomes 250
                            // and 100 becomes 75. Amount4 128 gives k 2.008, so every level from 1
                            // to 127 drops to 0 after clamping.
                            NewValue *= (1f - (Math.Abs(255f / (255f - Amount4)) - 1f));
                        }

                        // Clamping to 0..255 before write-back keeps the byte casts below from
                        // wrapping. Hue and saturation are then scaled back with 1.4117 and 1/255.
                        if (NewValue < 0)
                        {
                            NewValue = 0;
                        }
                        else if (NewValue > 255)
                        {
                            NewValue = 255;
                        }
                        //get amount2 value
                        switch (Amount2)
                        {
                            case (byte)Amount2Options.Amount2Option1: //Red
                                CurrentPixel.R = (byte)NewValue;
                                break;
                            case (byte)Amount2Options.Amount2Option2: //Green
                                CurrentPixel.G = (byte)NewValue;
                                break;
                            case (byte)Amount2Options.Amount2Option3: //Blue
                                CurrentPixel.B = (byte)NewValue;
                                break;
                            case (byte)Amount2Options.Amount2Option4: //Alpha
                                CurrentPixel.A = (byte)NewValue;
                                break;
                            case (byte)Amount2Options.Amount2Option5: //Hue
                                ColorHSV.H = NewValue * 1.4117f;
                                break;
                            case (byte)Amount2Options.Amount2Option6: //Saturation
                                ColorHSV.S = NewValue / 255f;
                                break;
                            case (byte)Amount2Options.Amount2Option7: //Value
                                ColorHSV.V = NewValue;
                                break;
                        }
                    } //<--
                    // Add, Subtract, Multiply and Divide share one block: Amount1 - 4 picks the
                    // ClampToNumber operation, and maxVal is the target's scale (255 for bytes and
                    // value, 360 for hue, 1 for saturation). The amount is rescaled the same way,
                    // so Amount4 51 adds 0.2 to saturation or about 72 degrees to hue.
                    if (Amount1 >= (byte)Amount1Options.Amount1Option5 && Amount1 <= (byte)Amount1Options.Amount1Option8) //Do basic math.
                    {
                        //get amount2 value
                        switch (Amount2)
                        {
                            case (byte)Amount2Options.Amount2Option1: //Red
                                CurrentPixel.R = (byte)ClampToNumber(Amount1 - 4, 255, CurrentPixel.R, Amount4);
                                break;
                            case (byte)Amount2Options.Amount2Option2: //Green
                                CurrentPixel.G = (byte)ClampToNumber(Amount1 - 4, 255, CurrentPixel.G, Amount4);
                                break;
                            case (byte)Amount2Options.Amount2Option3: //Blue
                                CurrentPixel.B = (byte)ClampToNumber(Amount1 - 4, 255, CurrentPixel.B, Amount4);
                                break;
                            case (byte)Amount2Options.Amount2Option4: //Alpha
                                CurrentPixel.A = (byte)ClampToNumber(Amount1 - 4, 255, CurrentPixel.A, Amount4);
                                break;
                            case (byte)Amount2Options.Amount2Option5: //Hue
                                // A hue clamped to 360 is wrapped by HsvToRgb into sector 0, the
                                // same colour as 0 degrees.
                                ColorHSV.H = ClampToNumber(Amount1 - 4, 360, ColorHSV.H, (Amount4 * 1.4117f));
                                break;
                            case (byte)Amount2Options.Amount2Option6: //Saturation
                                ColorHSV.S = ClampToNumber(Amount1 - 4, 1, ColorHSV.S, Amount4 / 255f);
                                break;
                            case (byte)Amount2Options.Amount2Option7: //Value
                                ColorHSV.V = ClampToNumber(Amount1 - 4, 255, ColorHSV.V, Amount4);
                                break;
                            case (byte)Amount2Options.Amount2Option8: //RGB
                                CurrentPixel.R = (byte)ClampToNumber(Amount1 - 4, 255, CurrentPixel.R, Amount4);
                                CurrentPixel.G = (byte)ClampToNumber(Amount1 - 4, 255, CurrentPixel.G, Amount4);
                                CurrentPixel.B = (byte)ClampToNumber(Amount1 - 4, 255, CurrentPixel.B, Amount4);
                                break;
                            case (byte)Amount2Options.Amount2Option9: //HSV
                                ColorHSV.H = ClampToNumber(Amount1 - 4, 360, ColorHSV.H, (Amount4 * 1.4117f));
                                ColorHSV.S = ClampToNumber(Amount1 - 4, 1, ColorHSV.S, Amount4 / 255f);
                                ColorHSV.V = ClampToNumber(Amount1 - 4, 255, ColorHSV.V, Amount4);
                                break;
                        }
                    } //<--
                    // Caps the target at Amount4 on its own scale and leaves lower levels
                    // untouched. Amount4 100 caps red at 100, hue at 141.17 degrees and saturation
                    // at 0.392.
                    if (Amount1 == (byte)Amount1Options.Amount1Option9) //Make less than value.
                    {
                        //get amount2 value
                        switch (Amount2)
                        {
                            case (byte)Amount2Options.Amount2Option1: //Red
                                if (CurrentPixel.R > (byte)Amount4)
                                    CurrentPixel.R = (byte)Amount4;
                                break;
                            case (byte)Amount2Options.Amount2Option2: //Green
                                if (CurrentPixel.G > (byte)Amount4)
                                    CurrentPixel.G = (byte)Amount4;
                                break;
                            case (byte)Amount2Options.Amount2Option3: //Blue
                                if (CurrentPixel.B > (byte)Amount4)
                                    CurrentPixel.B = (byte)Amount4;
                                break;
                            case (byte)Amount2Options.Amount2Option4: //Alpha
                                if (CurrentPixel.A > (byte)Amount4)
                                    CurrentPixel.A = (byte)Amount4;
                                break;
                            case (byte)Amount2Options.Amount2Option5: //Hue
                                if (ColorHSV.H > (Amount4 * 1.4117f))
                                    ColorHSV.H = (Amount4 * 1.4117f);
                                break;
                            case (byte)Amount2Options.Amount2Option6: //Saturation
                                if (ColorHSV.S > (Amount4 / 255f))
                                    ColorHSV.S = (Amount4 / 255f);
                                break;
                            case (byte)Amount2Options.Amount2Option7: //Value
                                if (ColorHSV.V > Amount4)
                                    ColorHSV.V = Amount4;
                                break;
                            case (byte)Amount2Options.Amount2Option8: //RGB
                                if (CurrentPixel.R > (byte)Amount4) { CurrentPixel.R = (byte)Amount4; }
                                if (CurrentPixel.G > (byte)Amount4) { CurrentPixel.G = (byte)Amount4; }
                                if (CurrentPixel.B > (byte)Amount4) { CurrentPixel.B = (byte)Amount4; }
                                break;
                            case (byte)Amount2Options.Amount2Option9: //HSV
                                if (ColorHSV.H > (Amount4 * 1.4117f)) { ColorHSV.H = (Amount4 * 1.4117f); }
                                if (ColorHSV.S > (Amount4 / 255f)) { ColorHSV.S = (Amount4 / 255f); }
                                if (ColorHSV.V > Amount4) { ColorHSV.V = Amount4; }
                                break;
                        }
                    }
                    // Raises levels below Amount4 on the target's scale up to it and leaves higher
                    // ones. With Amount4 255, every byte target becomes 255 and hue rises to
                    // 359.98.
                    if (Amount1 == (byte)Amount1Options.Amount1Option10) //Make greater than value.
                    {
                        //get amount2 value
                        switch (Amount2)
                        {
                            case (byte)Amount2Options.Amount2Option1: //Red
                                if (CurrentPixel.R < (byte)Amount4)
                                    CurrentPixel.R = (byte)Amount4;
                                break;
                            case (byte)Amount2Options.Amount2Option2: //Green
                                if (CurrentPixel.G < (byte)Amount4)
                                    CurrentPixel.G = (byte)Amount4;
                                break;
                            case (byte)Amount2Options.Amount2Option3: //Blue
                                if (CurrentPixel.B < (byte)Amount4)
                                    CurrentPixel.B = (byte)Amount4;
                                break;
                            case (byte)Amount2Options.Amount2Option4: //Alpha
                                if (CurrentPixel.A < (byte)Amount4)
                                    CurrentPixel.A = (byte)Amount4;
                                break;
                            case (byte)Amount2Options.Amount2Option5: //Hue
                                if (ColorHSV.H < (Amount4 * 1.4117f))
                                    ColorHSV.H = (Amount4 * 1.4117f);
                                break;
                            case (byte)Amount2Options.Amount2Option6: //Saturation
                                if (ColorHSV.S < (Amount4 / 255f))
                                    ColorHSV.S = (Amount4 / 255f);
                                break;
                            case (byte)Amount2Options.Amount2Option7: //Value
                                if (ColorHSV.V < Amount4)
                                    ColorHSV.V = Amount4;
                                break;
                            case (byte)Amount2Options.Amount2Option8: //RGB
                                if (CurrentPixel.R < (byte)Amount4) { CurrentPixel.R = (byte)Amount4; }
                                if (CurrentPixel.G < (byte)Amount4) { CurrentPixel.G = (byte)Amount4; }
                                if (CurrentPixel.B < (byte)Amount4) { CurrentPixel.B = (byte)Amount4; }
                                break;
                            case (byte)Amount2Options.Amount2Option9: //HSV
                                if (ColorHSV.H < (Amount4 * 1.4117f)) { ColorHSV.H = (Amount4 * 1.4117f); }
                                if (ColorHSV.S < (Amount4 / 255f)) { ColorHSV.S = (Amount4 / 255f); }
                                if (ColorHSV.V < Amount4) { ColorHSV.V = Amount4; }
                                break;

                        }
                    }
                    // Truncate snaps the target to the nearest multiple of Amount4 through Round
                    // and then limits it to the target's range; an Amount4 of 0 is skipped because
                    // Round would divide by zero. With Amount4 100, red 180 (1.8) becomes 200, red
                    // 250 (2.5, rounded to even 2) also becomes 200, and red 0 through 50 become
                    // 0.
                    if (Amount1 == (byte)Amount1Options.Amount1Option11 && Amount4 != 0) //truncate
                    {
                        switch (Amount2)
                        {
                            case (byte)Amount2Options.Amount2Option1: //Red
                                // ClampToByte takes effect when rounding overshoots: Amount4 170
                                // on red 255 gives 1.5, rounded to 2, which is 340 and is cut to
                                // 255.
                                CurrentPixel.R = Int32Util.ClampToByte((int)Round(Amount4, CurrentPixel.R));
                                break;
                            case (byte)Amount2Options.Amount2Option2: //Green
                                CurrentPixel.G = Int32Util.ClampToByte((int)Round(Amount4, CurrentPixel.G));
                                break;
                            case (byte)Amount2Options.Amount2Option3: //Blue
                                CurrentPixel.B = Int32Util.ClampToByte((int)Round(Amount4, CurrentPixel.B));
                                break;
                            case (byte)Amount2Options.Amount2Option4: //Alpha
                                CurrentPixel.A = Int32Util.ClampToByte((int)Round(Amount4, CurrentPixel.A));
                                break;
                            case (byte)Amount2Options.Amount2Option5: //Hue
                                // The hue result is capped at 360 and the saturation result at 1.
                                ColorHSV.H = Math.Min(360f, Round(Amount4 * 1.4117f, ColorHSV.H));
                                break;
                            case (byte)Amount2Options.Amount2Option6: //Saturation
                                ColorHSV.S = Math.Min(1f, Round(Amount4 / 255f, ColorHSV.S));
                                break;
                            case (byte)Amount2Options.Amount2Option7: //Value
                                // Value is rounded on the byte scale like the channels and clamped
                                // to 0..255 before it is stored back as a float.
                                ColorHSV.V = Int32Util.ClampToByte((int)Round(Amount4, ColorHSV.V));
                                break;
                            case (byte)Amount2Options.Amount2Option8: //RGB
                                CurrentPixel.R = Int32Util.ClampToByte((int)Round(Amount4, CurrentPixel.R));
                                CurrentPixel.G = Int32Util.ClampToByte((int)Round(Amount4, CurrentPixel.G));
                                CurrentPixel.B = Int32Util.ClampToByte((int)Round(Amount4, CurrentPixel.B));
                                break;
                            case (byte)Amount2Options.Amount2Option9: //HSV
                                ColorHSV.H = Math.Min(360f, Round(Amount4 * 1.4117f, ColorHSV.H));
                                ColorHSV.S = Math.Min(1f, Round(Amount4 / 255f, ColorHSV.S));
                                ColorHSV.V = Int32Util.ClampToByte((int)Round(Amount4, ColorHSV.V));
                                break;
                        }
                    }

                    // Red, Green, Blue, Alpha and RGB targets keep the edited CurrentPixel, and
                    // any HSV values computed for the pixel are dropped.
                    if (Amount2 == (byte)Amount2Options.Amount2Option1
                        || Amount2 == (byte)Amount2Options.Amount2Option2
                        || Amount2 == (byte)Amount2Options.Amount2Option3
                        || Amount2 == (byte)Amount2Options.Amount2Option4
                        || Amount2 == (byte)Amount2Options.Amount2Option8)
                    {
                        dst[x, y] = CurrentPixel;
                    }
                    else
                    {
                        // Hue, Saturation, Value and HSV targets rebuild red, green and blue from
                        // ColorHSV with truncation, while alpha stays as read from src. A grey
                        // pixel carries hue 0, so raising its saturation here tints it toward red.
                        HsvToRgb(ref CurrentPixel.R, ref CurrentPixel.G, ref CurrentPixel.B, ColorHSV.H, ColorHSV.S, ColorHSV.V);
                        dst[x, y] = CurrentPixel;
                    }
                }
            }
        }
    }
}
