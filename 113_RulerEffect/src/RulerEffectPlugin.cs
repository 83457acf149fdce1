/*
 * Renders a measuring ruler over the current selection as a Paint.NET Render effect.
 * OnCreatePropertyCollection and OnCreateConfigUI define and label the dialog's eleven settings.
 * OnSetRenderInfo copies the chosen values into the Amount fields, and OnRender then calls Render
 * once for each rectangle of interest, using only those fields. Render copies the source pixels of
 * its rectangle and then redraws the whole ruler clipped to that rectangle, so the separately
 * rendered pieces join into one ruler. List choices are stored as zero-based indexes, which Render
 * turns back into a unit, a denominator or a position.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace RulerEffect
{
	[PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Ruler")]
	public class RulerEffectPlugin : PropertyBasedEffect
    {
        // private members
        private byte Amount1; // Units Options [0,7] Default: 'Inches'
        private int Amount2 = 12; // Ruler Max (Integer) [1,100] Default: '12'
        /// <summary>
        /// Holds the numerator of the fractional part of the ruler length; Render divides it by the
        /// denominator chosen through Amount4.
        /// </summary>
        private byte Amount3; // Ruler Max (Fraction) [0,15] Default: '0'
        /// <summary>
        /// Holds an index from 0 to 3, which Render maps to the denominators 8, 10, 12 and 16.
        /// </summary>
        private byte Amount4; // (Fraction) [0,3] Default: '8th'
        private int Amount5 = 1; // Marker Step [1,100] Default: '1'
        private int Amount6 = 8; // Marker Sub-Units [1,16] Default: '8'
        /// <summary>
        /// Sets the fraction of the selection width the ruler covers, measured from the selection's
        /// left edge.
        /// </summary>
        private double Amount7 = 1; // Ruler Width (%) [.1,1] Default: '1.0'
        private int Amount8 = 50; // Ruler Height (px) [25,50] Default: '50'
        /// <summary>
        /// A value of 0 puts the ruler on the selection's bottom edge and 1 puts it on the top
        /// edge.
        /// </summary>
        private byte Amount9 = 0; // Position [0,1] Default: 'Bottom'
        private bool Amount10 = true; // Black and White [0,1] Default: 'checked'
        private bool Amount11 = true; // Draw Total Length [0,1] Default: 'checked'

        // IndirectUI properties
        public enum PropertyNames
        {
            Amount1,
            Amount2,
            Amount3,
            Amount4,
            Amount5,
            Amount6,
            Amount7,
            Amount8,
            Amount9,
            Amount10,
            Amount11,
        }

        /// <summary>
        /// Render switches on the position of each entry, not its name, so the order must stay in
        /// step with the unit switch and the display names.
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
            Amount1Option8
        }

        /// <summary>
        /// Has sixteen entries so that the chosen index equals the numerator 0 to 15 shown in the
        /// dialog.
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
            Amount3Option8,
            Amount3Option9,
            Amount3Option10,
            Amount3Option11,
            Amount3Option12,
            Amount3Option13,
            Amount3Option14,
            Amount3Option15,
            Amount3Option16
        }

        /// <summary>
        /// Entry positions 0 to 3 correspond to the denominators 8, 10, 12 and 16 in Render.
        /// </summary>
        public enum Amount4Options
        {
            Amount4Option1,
            Amount4Option2,
            Amount4Option3,
            Amount4Option4
        }

        public enum Amount9Options
        {
            Amount9Option1,
            Amount9Option2
        }

        public static string StaticName
        {
            get
            {
                return "Ruler";
            }
        }

        /// <summary>
        /// Loads the embedded resource Ruler.png, located through RulerEffectPlugin's assembly and
        /// namespace; each read creates a new Bitmap.
        /// </summary>
        public static Image StaticIcon
        {
            get
            {
                return new Bitmap(typeof(RulerEffectPlugin), "Ruler.png");
            }
        }

		/// <summary>
		/// Places the effect under the Render submenu and marks it configurable, so the dialog
		/// built below is shown.
		/// </summary>
		public RulerEffectPlugin()
			: base(StaticName, StaticIcon, SubmenuNames.Render, EffectFlags.Configurable)
		{

		}

        /// <summary>
        /// The ranges given here limit what the dialog accepts. Numeric defaults come from the
        /// field initializers, each list defaults to its first entry, and both checkboxes default
        /// to true.
        /// </summary>
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            props.Add(StaticListChoiceProperty.CreateForEnum<Amount1Options>(PropertyNames.Amount1, Amount1Options.Amount1Option1, false));
            props.Add(new Int32Property(PropertyNames.Amount2, Amount2, 1, 100));
            props.Add(StaticListChoiceProperty.CreateForEnum<Amount3Options>(PropertyNames.Amount3, Amount3Options.Amount3Option1, false));
            props.Add(StaticListChoiceProperty.CreateForEnum<Amount4Options>(PropertyNames.Amount4, Amount4Options.Amount4Option1, false));
            props.Add(new Int32Property(PropertyNames.Amount5, Amount5, 1, 100));
            props.Add(new Int32Property(PropertyNames.Amount6, Amount6, 1, 16));
            props.Add(new DoubleProperty(PropertyNames.Amount7, Amount7, .1, 1));
            props.Add(new Int32Property(PropertyNames.Amount8, Amount8, 25, 50));
            props.Add(StaticListChoiceProperty.CreateForEnum<Amount9Options>(PropertyNames.Amount9, Amount9Options.Amount9Option1, false));
            props.Add(new BooleanProperty(PropertyNames.Amount10, true));
            props.Add(new BooleanProperty(PropertyNames.Amount11, true));

            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = PropertyBasedEffect.CreateDefaultConfigUI(props);

            // The labels are assigned by enum position, so this list must follow the same order as
            // the unit switch in Render.
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Unit");
            PropertyControlInfo amount1Control = configUI.FindControlForPropertyName(PropertyNames.Amount1);
            amount1Control.SetValueDisplayName(Amount1Options.Amount1Option1, "Inches");
            amount1Control.SetValueDisplayName(Amount1Options.Amount1Option2, "Feet");
            amount1Control.SetValueDisplayName(Amount1Options.Amount1Option3, "Yards");
            amount1Control.SetValueDisplayName(Amount1Options.Amount1Option4, "Micrometers");
            amount1Control.SetValueDisplayName(Amount1Options.Amount1Option5, "Milimeters");
            amount1Control.SetValueDisplayName(Amount1Options.Amount1Option6, "Centimeters");
            amount1Control.SetValueDisplayName(Amount1Options.Amount1Option7, "Decimeters");
            amount1Control.SetValueDisplayName(Amount1Options.Amount1Option8, "Meters");

            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Ruler Max (Integer)");

            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Ruler Max (Fraction)");
            PropertyControlInfo amount3Control = configUI.FindControlForPropertyName(PropertyNames.Amount3);
            amount3Control.SetValueDisplayName(Amount3Options.Amount3Option1, "0");
            amount3Control.SetValueDisplayName(Amount3Options.Amount3Option2, "1");
            amount3Control.SetValueDisplayName(Amount3Options.Amount3Option3, "2");
            amount3Control.SetValueDisplayName(Amount3Options.Amount3Option4, "3");
            amount3Control.SetValueDisplayName(Amount3Options.Amount3Option5, "4");
            amount3Control.SetValueDisplayName(Amount3Options.Amount3Option6, "5");
            amount3Control.SetValueDisplayName(Amount3Options.Amount3Option7, "6");
            amount3Control.SetValueDisplayName(Amount3Options.Amount3Option8, "7");
            amount3Control.SetValueDisplayName(Amount3Options.Amount3Option9, "8");
            amount3Control.SetValueDisplayName(Amount3Options.Amount3Option10, "9");
            amount3Control.SetValueDisplayName(Amount3Options.Amount3Option11, "10");
            amount3Control.SetValueDisplayName(Amount3Options.Amount3Option12, "11");
            amount3Control.SetValueDisplayName(Amount3Options.Amount3Option13, "12");
            amount3Control.SetValueDisplayName(Amount3Options.Amount3Option14, "13");
            amount3Control.SetValueDisplayName(Amount3Options.Amount3Option15, "14");
            amount3Control.SetValueDisplayName(Amount3Options.Amount3Option16, "15");

            // The empty caption leaves the denominator list without a label of its own.
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "");
            PropertyControlInfo amount4Control = configUI.FindControlForPropertyName(PropertyNames.Amount4);
            amount4Control.SetValueDisplayName(Amount4Options.Amount4Option1, "8th");
            amount4Control.SetValueDisplayName(Amount4Options.Amount4Option2, "10th");
            amount4Control.SetValueDisplayName(Amount4Options.Amount4Option3, "12th");
            amount4Control.SetValueDisplayName(Amount4Options.Amount4Option4, "16th");

            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Marker Step");

            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "Marker Sub-Units");

            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, "Ruler Width (%)");
            // These values set the slider and up-down steps for the 0.1 to 1 width fraction.
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.SliderLargeChange, .25);
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.SliderSmallChange, .05);
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.UpDownIncrement, .01);

            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, "Ruler Height (px)");

            configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, "Position");
            // Shows the two position choices as radio buttons instead of a drop-down list.
            configUI.SetPropertyControlType(PropertyNames.Amount9, PropertyControlType.RadioButton);
            PropertyControlInfo amount9Control = configUI.FindControlForPropertyName(PropertyNames.Amount9);
            amount9Control.SetValueDisplayName(Amount9Options.Amount9Option1, "Bottom");
            amount9Control.SetValueDisplayName(Amount9Options.Amount9Option2, "Top");

            // Blanks the header above each checkbox and moves the caption into Description, which
            // is shown as the checkbox text.
            configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.Description, "Black and White");

            configUI.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.Description, "Draw Total Length");

       		return configUI;
        }

		/// <summary>
		/// Receives a new token before rendering. The list-choice values arrive as boxed enum
		/// values, so each is unboxed to int before being narrowed to byte. Render reads these
		/// fields and never reads the token.
		/// </summary>
		protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
		{
            Amount1 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount1).Value;
            Amount2 = newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value;
            Amount3 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount3).Value;
            Amount4 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount4).Value;
            Amount5 = newToken.GetProperty<Int32Property>(PropertyNames.Amount5).Value;
            Amount6 = newToken.GetProperty<Int32Property>(PropertyNames.Amount6).Value;
            Amount7 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount7).Value;
            Amount8 = newToken.GetProperty<Int32Property>(PropertyNames.Amount8).Value;
            Amount9 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount9).Value;
            Amount10 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount10).Value;
            Amount11 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount11).Value;

            // The base call comes after the fields are set, so the state is already updated when
            // the base class continues.
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
		}

        /// <summary>
        /// The host may split the work across several calls, each covering rois from startIndex up
        /// to but not including startIndex + length; every rectangle is rendered on its own.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;

            for (int i = startIndex; i < startIndex + length; ++i)
                Render(base.DstArgs.Surface, base.SrcArgs.Surface, rois[i]);
        }

        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            // With Black and White checked the ruler is black on white; otherwise it uses the
            // palette's primary and secondary colours.
            Color rulerColor = Amount10 ? Color.Black : (Color)this.EnvironmentParameters.PrimaryColor;
            Color bgColor = Amount10 ? Color.White : (Color)this.EnvironmentParameters.SecondaryColor;
            // The ruler is laid out against the selection's integer bounding box. A
            // non-rectangular selection therefore still gets a ruler spanning its box.
            Rectangle selection = this.EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();

            // A value of true means Top (index 1). For Bottom, the ruler's lower edge lands on the
            // selection's bottom.
            bool rulerPosition = (Amount9 == 1) ? true : false;
            // Example: a 600 px wide selection at width 0.5 gives a ruler 300 px long that starts
            // at the selection's left edge.
            float rulerWidth = selection.Width * (float)Amount7;
            float rulerHeight = Amount8;
            float rulerX = selection.Left;
            float rulerY = rulerPosition ? selection.Top : selection.Bottom - rulerHeight;
            float rulerLeft = rulerX;
            float rulerRight = ((rulerLeft + rulerWidth));

            string unitType;
            // Maps the unit index to the abbreviation drawn on the ruler; any index outside 0 to 7
            // falls back to inches.
            switch (Amount1)
            {
                case 0: unitType = "in"; break;
                case 1: unitType = "ft"; break;
                case 2: unitType = "yd"; break;
                case 3: unitType = "μm"; break;
                case 4: unitType = "mm"; break;
                case 5: unitType = "cm"; break;
                case 6: unitType = "dm"; break;
                case 7: unitType = "m"; break;
                default: unitType = "in"; break;
            }
            int rulerMaxInteger = Amount2;
            float rulerMaxFraction = Amount3;
            float rulerResolution;
            // Maps the denominator index to its value; any index outside 0 to 3 falls back to 8.
            switch (Amount4)
            {
                case 0: rulerResolution = 8; break;
                case 1: rulerResolution = 10; break;
                case 2: rulerResolution = 12; break;
                case 3: rulerResolution = 16; break;
                default: rulerResolution = 8; break;
            }
            // Example: Ruler Max 12 with numerator 3 in 8ths gives 12 + 3/8 = 12.375 units.
            float rulerMax = rulerMaxInteger + (rulerMaxFraction / rulerResolution);
            int rulerStep = Amount5;
            // Gives the pixels between labelled markers. A 600 px ruler with rulerMax 12 and step
            // 2 has 6 steps, so each is 100 px; with 8 sub-units the sub-ticks are 12.5 px apart.
            float rulerStepWidth = rulerWidth / (rulerMax / rulerStep);
            int rulerSubUnits = Amount6;
            float rulerSubUnitWidth = rulerStepWidth / rulerSubUnits;

            // Copies this rectangle's source pixels first, so everything outside the ruler keeps
            // the original image.
            dst.CopySurface(src, rect.Location, rect);

            using (RenderArgs ra = new RenderArgs(dst))
            {
                // The Graphics object draws onto dst and is only valid inside the RenderArgs
                // scope.
                Graphics g = ra.Graphics;
                g.TextRenderingHint = TextRenderingHint.AntiAlias;
                // Clipping to the rectangle keeps this call from drawing over parts of dst handled
                // by other calls, even though the full ruler geometry is replayed each time.
                g.Clip = new Region(rect);

                // Background for Ruler
                using (SolidBrush bgBrush = new SolidBrush(bgColor))
                {
                    // The background is filled before the border, text and ticks so that they are
                    // drawn on top of it.
                    g.FillRectangle(bgBrush, rulerX, rulerY, rulerWidth, rulerHeight);
                }

                // Font Color and Pen Color
                using (SolidBrush rulerBrush = new SolidBrush(rulerColor))
                using (Pen rulerPen = new Pen(rulerColor, 2.0f))
                using (Font rulerFont = new Font("Arial", 16, FontStyle.Regular))
                {
                    // Inset alignment keeps the 2 px border stroke inside the ruler rectangle
                    // instead of centring it on the edge.
                    rulerPen.Alignment = PenAlignment.Inset;

                    // Border for Ruler
                    g.DrawRectangle(rulerPen, rulerX, rulerY, rulerWidth, rulerHeight);

                    // Unit Text
                    float unitLeft = rulerLeft;
                    // For a bottom ruler the unit text sits in the lower part; with a height of 50
                    // its top is rulerY + 26. For a top ruler it starts at the ruler's top edge.
                    float unitTop = rulerPosition ? rulerY : rulerY + 1 + rulerHeight - 25;
                    g.DrawString(unitType, rulerFont, rulerBrush, unitLeft, unitTop);

                    // Ruler Length Text
                    if (Amount11)
                    {
                        // With numerator 3 in 8ths the text reads "12 - 3/8"; a zero numerator
                        // shows just the integer.
                        string fractionResolution = (rulerMaxFraction != 0) ? " - " + rulerMaxFraction.ToString() + "/" + rulerResolution.ToString() : "";
                        string lengthText = rulerMaxInteger.ToString() + fractionResolution;
                        string lengthLongText = "Total Length: " + lengthText + " " + unitType;
                        SizeF lengthSize = g.MeasureString(lengthLongText, rulerFont);
                        // When the label is wider than the ruler, the "Total Length: " prefix is
                        // shortened and then dropped. The bare value is drawn even if it is still
                        // too wide.
                        if (lengthSize.Width > rulerWidth)
                        {
                            lengthLongText = "Length: " + lengthText + " " + unitType;
                            lengthSize = g.MeasureString(lengthLongText, rulerFont);
                        }
                        if (lengthSize.Width > rulerWidth)
                        {
                            lengthLongText = lengthText + " " + unitType;
                            lengthSize = g.MeasureString(lengthLongText, rulerFont);
                        }
                        // Right-aligns the label with the ruler's right end and puts it just
                        // outside the ruler: above a bottom ruler and below a top one.
                        float lengthLeft = rulerRight - lengthSize.Width;
                        float lengthTop = rulerPosition ? (rulerY + rulerHeight) : rulerY - lengthSize.Height; // above ruler when position is bottom
                        // Eight copies offset by one pixel in the ruler colour form an outline.
                        // The two copies in the background colour drawn on top fill the glyphs, so
                        // the label stays readable over the image.
                        g.DrawString(lengthLongText, rulerFont, rulerBrush, (lengthLeft + 1), (lengthTop + 1));
                        g.DrawString(lengthLongText, rulerFont, rulerBrush, (lengthLeft - 1), (lengthTop - 1));
                        g.DrawString(lengthLongText, rulerFont, rulerBrush, (lengthLeft + 1), (lengthTop - 1));
                        g.DrawString(lengthLongText, rulerFont, rulerBrush, (lengthLeft - 1), (lengthTop + 1));
                        g.DrawString(lengthLongText, rulerFont, rulerBrush, (lengthLeft + 1), (lengthTop + 0));
                        g.DrawString(lengthLongText, rulerFont, rulerBrush, (lengthLeft - 1), (lengthTop - 0));
                        g.DrawString(lengthLongText, rulerFont, rulerBrush, (lengthLeft + 0), (lengthTop + 1));
                        g.DrawString(lengthLongText, rulerFont, rulerBrush, (lengthLeft - 0), (lengthTop - 1));
                        rulerBrush.Color = bgColor;
                        g.DrawString(lengthLongText, rulerFont, rulerBrush, lengthLeft, lengthTop);
                        g.DrawString(lengthLongText, rulerFont, rulerBrush, lengthLeft, lengthTop);
                        // Restores the brush colour, because the marker labels below reuse this
                        // brush.
                        rulerBrush.Color = rulerColor;
                    }

                    // Steps in whole Marker Step units from 0 up to rulerMax. With rulerMax 12.375
                    // and step 1 it visits 0 to 12, and the leftover 0.375 is covered only by
                    // sub-unit ticks.
                    for (float i = 0; i <= rulerMax; i += rulerStep)
                    {
                        // Value Text
                        float iText = rulerLeft + (rulerStepWidth * (i / rulerStep));
                        float iTextLeft = iText;
                        float iTop = rulerY;
                        float iBottom = rulerY + rulerHeight;
                        // The label shows the unit count, not the pixel position.
                        string iTextString = i.ToString();
                        SizeF iTextSize = g.MeasureString(iTextString, rulerFont);
                        // Right-aligns the label so it ends at its marker, which puts the 0 label
                        // to the left of the ruler's start.
                        float iTextStringLeft = iText - iTextSize.Width;
                        float iTextStringTop = rulerPosition ? rulerY : rulerY + 1 + rulerHeight - 25;
                        g.DrawString(iTextString, rulerFont, rulerBrush, iTextStringLeft, iTextStringTop);
                        // At the right end only the label is drawn; the marker and its sub-ticks
                        // are skipped.
                        if (iText >= rulerRight) break; // don't draw more than allocated, it may overflow to another section

                        // Marker
                        g.DrawLine(rulerPen, iText, iTop, iTextLeft, iBottom);

                        // Sub-Units
                        rulerPen.Width = 1.0f;
                        // Draws the rulerSubUnits - 1 ticks between this marker and the next at 1
                        // px width. A count of 1 draws none.
                        for (float n = 1; n < rulerSubUnits; ++n)
                        {
                            iText = iText + rulerSubUnitWidth;
                            // Stops one pixel short of the right end so that sub-ticks do not land
                            // on the border.
                            if (iText >= (rulerRight - 1)) break;
                            iTextLeft = iText;
                            // For a bottom ruler the ticks hang from its top edge; for a top ruler
                            // they rise from its bottom edge.
                            iTop = rulerPosition ? (rulerY + rulerHeight - 1) : rulerY;
                            // With 8 sub-units, n = 2 and n = 6 get half height, n = 4 gets 13/20,
                            // and 1, 3, 5 and 7 get 7/20. With 6 sub-units (even but not a
                            // multiple of 4), n = 3 gets 13/20 and the rest get half height. Odd
                            // counts give every tick half height.
                            if (rulerSubUnits % 4 == 0)
                            {
                                if (n == (rulerSubUnits / 4) || n == ((rulerSubUnits / 4) * 3))
                                {
                                    iBottom = rulerPosition ? (rulerY + rulerHeight - (rulerHeight * (1 / 2f))) : (rulerY + (rulerHeight * (1 / 2f)));
                                }
                                else if (n == (rulerSubUnits / 2))
                                {
                                    iBottom = rulerPosition ? (rulerY + rulerHeight - (rulerHeight * (13 / 20f))) : (rulerY + (rulerHeight * (13 / 20f)));
                                }
                                else
                                {
                                    iBottom = rulerPosition ? (rulerY + rulerHeight - (rulerHeight * (7 / 20f))) : (rulerY + (rulerHeight * (7 / 20f)));
                                }
                            }
                            else if (rulerSubUnits % 2 == 0)
                            {
                                if (n == (rulerSubUnits / 2))
                                {
                                    iBottom = rulerPosition ? (rulerY + rulerHeight - (rulerHeight * (13 / 20f))) : (rulerY + (rulerHeight * (13 / 20f)));
                                }
                                else
                                {
                                    iBottom = rulerPosition ? (rulerY + rulerHeight - (rulerHeight * (1 / 2f))) : (rulerY + (rulerHeight * (1 / 2f)));
                                }
                            }
                            else
                            {
                                iBottom = rulerPosition ? (rulerY + rulerHeight - (rulerHeight * (1 / 2f))) : (rulerY + (rulerHeight * (1 / 2f)));
                            }
                            g.DrawLine(rulerPen, iText, iTop, iTextLeft, iBottom);
                        }
                        // Restores the 2 px width for the next full-height marker, because the
                        // sub-unit loop narrowed the pen.
                        rulerPen.Width = 2.0f;
                    }
                }
            }
        }
    }
}
