/*
 * Renders a Paint.NET fill effect that colours each pixel by breaking its horizontal and vertical
 * distance from a chosen centre into steps along a Fibonacci-style table.
 * OnCreatePropertyCollection and OnCreateConfigUI define the eight settings and their dialog.
 * OnSetRenderInfo copies the chosen values into instance fields, and OnRender then calls Render
 * once per region of interest, which reads those fields. Render maps each pixel through
 * GetFibColor, mixes in a palette, applies contrast and greyness blends, and writes to the
 * destination surface; it uses the source surface only for its bounds. Because the fields are
 * shared state, OnSetRenderInfo must run before any rendering.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;

namespace FibonacciFillEffect
{
    // Plugin metadata
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author => ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
        public string Copyright => ((AssemblyDescriptionAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false)[0]).Description;
        public string DisplayName => ((AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
        public Version Version => GetType().Assembly.GetName().Version;
        public Uri WebsiteUri => new Uri("http://www.getpaint.net/redirect/plugins.html");
    }

    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Fibonacci Fill")]
    public class FibonacciFillEffectPlugin : PropertyBasedEffect
    {
        #region Effect Properties & Statics

        public static string StaticName => "Fibonacci Fill";
        public static Image StaticIcon => new Bitmap(typeof(FibonacciFillEffectPlugin), "FibonacciFill.png");
        public static string SubmenuName => SubmenuNames.Render;

        public FibonacciFillEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }
 
        public enum PropertyNames { Amount1, Amount2, Amount3, Amount4, Amount5, Amount6, Amount7, Amount8 };

        public enum Amount5Options
        {
            Amount5Option1,
            Amount5Option2,
            Amount5Option3,
            Amount5Option4,
            Amount5Option5
        }

        #endregion

        #region Main Effect Methods

        /// <summary>
        /// These defaults match the property defaults, but OnSetRenderInfo overwrites every field
        /// before Render reads them.
        /// </summary>
        ColorBgra Amount1 = ColorBgra.FromBgr(0, 0, 0);
        Pair<double, double> Amount2 = Pair.Create(0.0, 0.0);
        int Amount3 = 30;
        int Amount4 = 64;
        byte Amount5 = (byte)5;
        double Amount6 = 0.5;
        double Amount7 = 0.0;
        bool Amount8 = false;

        /// <summary>
        /// The colour setting starts at the current primary colour, stored as a 24-bit RGB integer
        /// in the range 0 to 0xFFFFFF. The centre vector is limited to -1..1 on each axis, and the
        /// palette choice is stored as an enum whose order sets the switch case in Render.
        /// </summary>
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            ColorBgra PrimaryColor = EnvironmentParameters.PrimaryColor;
            PrimaryColor.A = Byte.MaxValue;
            ColorBgra SecondaryColor = EnvironmentParameters.SecondaryColor;

            props.Add(new Int32Property(PropertyNames.Amount1, ColorBgra.ToOpaqueInt32(PrimaryColor), 0, 0xffffff));
            props.Add(new DoubleVectorProperty(PropertyNames.Amount2, Pair.Create(0.0, 0.0), Pair.Create(-1.0, -1.0), Pair.Create(1.0, 1.0)));
            props.Add(new Int32Property(PropertyNames.Amount3, 30, -180, 180));
            props.Add(new Int32Property(PropertyNames.Amount4, 64, 1, 128));
            props.Add(StaticListChoiceProperty.CreateForEnum<Amount5Options>(PropertyNames.Amount5, Amount5Options.Amount5Option1, false));
            props.Add(new DoubleProperty(PropertyNames.Amount6, 0.5, 0.0, 1.0));
            props.Add(new DoubleProperty(PropertyNames.Amount7, 0.0, 0.0, 1.0));
            props.Add(new BooleanProperty(PropertyNames.Amount8, false));

            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            // The dialog starts from the default controls, and the lines below only change labels,
            // step sizes and control types.
            ControlInfo configUi = CreateDefaultConfigUI(props);

            configUi.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, (object)"Primary Color");
            configUi.SetPropertyControlType(PropertyNames.Amount1, PropertyControlType.ColorWheel);

            configUi.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, (object)"Center Position");
            configUi.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
            configUi.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
            configUi.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
            configUi.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderSmallChangeY, (object)0.05);
            configUi.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderLargeChangeY, (object)0.25);
            configUi.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.UpDownIncrementY, (object)0.01);
            configUi.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DecimalPlaces, (object)3);

            // The centre picker is drawn over an image of the selection's bounding box, so the
            // centre can be placed on the picture. The vector's -1..1 range spans that same box in
            // Render.
            Rectangle selection = EnvironmentParameters.GetSelection(EnvironmentParameters.SourceSurface.Bounds).GetBoundsInt();
            var src = ImageResource.FromImage(EnvironmentParameters.SourceSurface.CreateAliasedBitmap(selection));
            configUi.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.StaticImageUnderlay, (object)src);

            configUi.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, (object)"Modify Palette");

            configUi.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, (object)"Cycle Palette");

            configUi.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, (object)"Palette ");
            var Amount5Info = configUi.FindControlForPropertyName(PropertyNames.Amount5);
            Amount5Info.SetValueDisplayName(Amount5Options.Amount5Option1, "Color wheel");
            Amount5Info.SetValueDisplayName(Amount5Options.Amount5Option2, "Primary base");
            Amount5Info.SetValueDisplayName(Amount5Options.Amount5Option3, "Secondary base");
            Amount5Info.SetValueDisplayName(Amount5Options.Amount5Option4, "Hippy mix");
            Amount5Info.SetValueDisplayName(Amount5Options.Amount5Option5, "Pastel mix");

            configUi.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, (object)"Contrast");
            configUi.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUi.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUi.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.UpDownIncrement, 0.01);
            configUi.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DecimalPlaces, (object)3);

            configUi.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, (object)"Greyness");
            configUi.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUi.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUi.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.UpDownIncrement, 0.01);
            configUi.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DecimalPlaces, (object)3);

            // The empty display name drops the heading above this checkbox, and the Description
            // text becomes the checkbox label.
            configUi.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUi.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.Description, (object)"Three-fold pattern");

            return configUi;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Amount1 = ColorBgra.FromOpaqueInt32((newToken.GetProperty<Int32Property>(PropertyNames.Amount1)).Value);
            Amount2 = newToken.GetProperty<DoubleVectorProperty>(PropertyNames.Amount2).Value;
            Amount3 = (newToken.GetProperty<Int32Property>(PropertyNames.Amount3)).Value;
            Amount4 = (newToken.GetProperty<Int32Property>(PropertyNames.Amount4)).Value;

            // The enum's ordinal (0 to 4) becomes the byte that chooses the palette case in
            // Render.
            Amount5 = (byte)(0 + ((int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount5).Value));
            Amount6 = (newToken.GetProperty<DoubleProperty>(PropertyNames.Amount6)).Value;
            Amount7 = (newToken.GetProperty<DoubleProperty>(PropertyNames.Amount7)).Value;
            Amount8 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount8).Value;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        /// <summary>
        /// Sets the dialog title and a plain-text help message before the base class applies its
        /// own window settings.
        /// </summary>
        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            props[ControlInfoPropertyNames.WindowTitle].Value = (object)"Fibonacci Fill © 2016 Jane Doe and Alex Smith";
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = (object)WindowHelpContentType.PlainText;
            props[ControlInfoPropertyNames.WindowHelpContent].Value = (object)"Fibonacci Fill v1.1\nCopyright ©2016 by Jane Doe (aka Plugin Author One) and Alex Smith (aka Plugin Author Two)\nAll rights reserved.";

            base.OnCustomizeConfigUIWindowProperties(props);
        }

        /// <summary>
        /// The regions are rendered one after another. Render recomputes the selection and centre
        /// on each call, so separate tiles line up.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0)
            {
                return;
            }

            for (int i = startIndex; i < (startIndex + length); i++)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        #endregion

        #region Render

        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            // The centre is measured against the whole selection's bounds, not the current tile.
            // This keeps the pattern continuous across tiles.
            Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            ColorBgra PrimaryColor = EnvironmentParameters.PrimaryColor;
            ColorBgra SecondaryColor = EnvironmentParameters.SecondaryColor;

            // The colour from the settings is opaque, so dstColor keeps alpha 255 in palette cases
            // 0 to 2. Cases 3 and 4 also set alpha to 255.
            ColorBgra dstColor = Amount1;
            ColorBgra grayColor = Amount1;
            ColorBgra overlay = Amount1;

            int pat;
            int fibX, fibY;
            int fibR, fibG, fibB;

            int offset = Amount3;
            int cycle = Amount4;

            byte palette = (byte)Amount5;
            // contrast2 is the setting and contrast is its complement, so the two weights used in
            // the contrast blend below always sum to 1.
            double contrast = (1 - Amount6);
            double contrast2 = Amount6;
            double grey = Amount7;
            double invertgrey = (1 - grey);
            bool threefold = Amount8;
            byte iColor = 0;

            // Shifts each centre component from -1..1 to 0..2 so it can scale the selection size.
            double iPosX = Amount2.First + 1;
            double iPosY = Amount2.Second + 1;

            // The centre vector (-1..1 on each axis) is mapped to 0..selection width. Example: 0
            // on a 200-wide selection gives 100. The result is then offset by selection.Left and
            // selection.Top so it is measured from the selection's corner.
            int diffX = selection.Left + (int)Math.Round(iPosX * (selection.Right - selection.Left) / 2);
            int diffY = selection.Top + (int)Math.Round(iPosY * (selection.Bottom - selection.Top) / 2);

            for (int y = rect.Top; y < rect.Bottom; y++)
            {
                for (int x = rect.Left; x < rect.Right; x++)
                {
                    int newX = x - diffX;
                    int newY = y - diffY;

                    // The quadrant around the centre picks the starting index into the table.
                    // Points left of the centre start the x walk at 1 and the others at 3; points
                    // above the centre start the y walk at 0 and the others at 2. With steps of 4,
                    // each quadrant visits a different set of entries.
                    fibY = (newX < 0 ? 1 : 3);
                    fibX = (newY < 0 ? 0 : 2);

                    // The table value is multiplied by the cycle setting. The later (byte) casts
                    // keep only the low 8 bits, so large values wrap into bands. Example: 377 * 64
                    // = 24128, which becomes 64.
                    pat = GetFibColor(Math.Abs(newX), fibY, Math.Abs(newY), fibX) * cycle;
                    fibB = fibG = fibR = pat;

                    // In three-fold mode each channel starts one index further along, so red,
                    // green and blue walk different entries and fall out of step.
                    if (threefold)
                    {
                        fibR = GetFibColor(Math.Abs(newX), fibY, Math.Abs(newY), fibX) * cycle;
                        fibG = GetFibColor(Math.Abs(newX), fibY + 1, Math.Abs(newY), fibX + 1) * cycle;
                        fibB = GetFibColor(Math.Abs(newX), fibY + 2, Math.Abs(newY), fibX + 2) * cycle;
                    }

                    // Cases 0 to 2 average a base colour with the pattern and add the offset. The
                    // base is the chosen colour, the primary colour or the secondary colour. The
                    // byte cast wraps any sum above 255. Here R is paired with fibB and B with
                    // fibR.
                    switch (palette)
                    {
                        case 0:
                            dstColor.R = (byte)(((overlay.R + (byte)fibB) / 2) + offset);
                            dstColor.G = (byte)(((overlay.G + (byte)fibG) / 2) + offset);
                            dstColor.B = (byte)(((overlay.B + (byte)fibR) / 2) + offset);
                            break;
                        case 1:
                            dstColor.R = (byte)(((PrimaryColor.R + (byte)fibB) / 2) + offset);
                            dstColor.G = (byte)(((PrimaryColor.G + (byte)fibG) / 2) + offset);
                            dstColor.B = (byte)(((PrimaryColor.B + (byte)fibR) / 2) + offset);
                            break;
                        case 2:
                            dstColor.R = (byte)(((SecondaryColor.R + (byte)fibB) / 2) + offset);
                            dstColor.G = (byte)(((SecondaryColor.G + (byte)fibG) / 2) + offset);
                            dstColor.B = (byte)(((SecondaryColor.B + (byte)fibR) / 2) + offset);
                            break;
                        case 3:
                            // FromBgra takes blue first, so blue comes from fibR scaled by
                            // offset/6, green from fibG by offset/5 and red from fibB by offset/4.
                            dstColor = ColorBgra.FromBgra((byte)((fibR * offset) / 6), (byte)((fibG * offset) / 5), (byte)((fibB * offset) / 4), (byte)255);
                            break;
                        case 4:
                            // Each channel is a sine of the integer-divided pattern value, with
                            // phases 0, 2 and 4 radians. The sine is scaled to about ±127 and
                            // shifted by the offset.
                            dstColor = ColorBgra.FromBgra((byte)(Math.Sin((double)((fibB * cycle) / 64)) * 127 + offset), (byte)(Math.Sin((double)(((fibG * cycle) / 64) + 2)) * 127 + offset), (byte)(Math.Sin((double)(((fibR * cycle) / 64) + 4)) * 127 + offset), (byte)255);
                            break;
                    }

                    // This blends each channel with the midpoint between it and white. Example:
                    // with contrast 0.5, a channel of 100 gives 100*0.5 + 0.5*355*0.5 = 138.75,
                    // stored as 138. At 1 the channel is unchanged; at 0 the range 0..255 is
                    // squeezed into 127..255.
                    dstColor.R = (byte)((dstColor.R * contrast2) + (contrast * (dstColor.R + 255) * 0.5));
                    dstColor.G = (byte)((dstColor.G * contrast2) + (contrast * (dstColor.G + 255) * 0.5));
                    dstColor.B = (byte)((dstColor.B * contrast2) + (contrast * (dstColor.B + 255) * 0.5));

                    iColor = Intensity(dstColor);
                    grayColor = ColorBgra.FromBgra(iColor, iColor, iColor, 255);

                    // This is a linear mix between the colour and its grey intensity. Greyness 0
                    // keeps the colour, and 1 gives pure grey.
                    dstColor.R = (byte)((dstColor.R * invertgrey) + ((grayColor.R * grey)));
                    dstColor.G = (byte)((dstColor.G * invertgrey) + ((grayColor.G * grey)));
                    dstColor.B = (byte)((dstColor.B * invertgrey) + ((grayColor.B * grey)));

                    dst[x, y] = dstColor;
                }
            }
        }

        enum Direction
        {
            North,
            West,
            South,
            East
        }

        /// <summary>
        /// Walks each distance down by table entries, stepping the index by 4 each time, until the
        /// distance is zero or below. It then returns the entry at the larger of the two final
        /// indices. Example: vX=10, Ox=1 subtracts 1, 8 and 55 to reach index 13, while vY=0 leaves
        /// Oy=0, so the result is 377. A distance of 0 skips its loop and leaves its index at the
        /// start.
        /// </summary>
        private int GetFibColor(int vX, int Ox, int vY, int Oy)
        {
            // From the fourth entry on, each value is the sum of the two before it. The array
            // holds 35 entries, so the last index is 34.
            int[] FibArray = new int[] {
                0,      1,      2,      3,      5,      8,      13,     21,     34,     55,
                89,     144,    233,    377,    610,    987,    1597,   2584,   4181,   6765,
                10946,  17711,  28657,  46368,  75025,  121393, 196418, 317811, 514229, 832040,
                1346269,2178309,3524578,5702887,9227465
            };

            while (vX > 0)
            {
                vX -= FibArray[Ox];
                Ox += 4;
            }

            while (vY > 0)
            {
                vY -= FibArray[Oy];
                Oy += 4;
            }

            return Ox <= Oy ? FibArray[Oy] : FibArray[Ox];
        }

        /// <summary>
        /// Weights R, G and B by 0.299, 0.587 and 0.114, then scales by alpha squared over 255
        /// squared (65025). At alpha 255, as in Render, this is the plain weighted brightness.
        /// </summary>
        private byte Intensity(ColorBgra iColor)
        {
            byte iIntensity = 0;
            iIntensity = (byte)(((iColor.R * 0.299 + iColor.G * 0.587 + iColor.B * 0.114) * iColor.A * iColor.A) / 65025);
            return iIntensity;
        }

        #endregion
    }
}
