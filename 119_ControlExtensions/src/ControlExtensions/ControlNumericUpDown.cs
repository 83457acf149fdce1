/*
 * Extends the WinForms NumericUpDown so the shown text is the stored Value passed through an
 * offset and a factor, optionally followed by a unit suffix that a NumericUnit converts to and
 * from, and so stepping can wrap or jump through a fixed list of values. Text is produced by
 * UpdateEditText, which first parses any pending user edit and then formats ViewValue through
 * GetNumberText. Text is read back by ParseEditText, which strips the unit, parses, converts to
 * the base unit and stores the result through ViewValue. When display scaling is on but the
 * framework left the spin buttons at their unscaled width, the constructor widens them, paints
 * them itself and keeps the text box position and right margin in step with the new width.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Windows.Forms.VisualStyles;
using System.Runtime.InteropServices;
using System.Resources;

namespace ControlExtensions
{
    public sealed class ControlNumericUpDown : NumericUpDown
    {
        /// <summary>
        /// Child control 0 is the spin-button strip and child 1 is the text box; every child access
        /// below goes through these two indices.
        /// </summary>
        private const int UpDownControlId = 0;
        private const int TextBoxControlId = 1;

        // cached Buttons width before scaling
        private const int DefaultButtonsWidth = 16;
        // cached Control width before scaling
        private const int DefaultControlWidth = 120;

        /// <summary>
        /// Set only when scaling is enabled and the buttons still have the unscaled 16-pixel width;
        /// the custom resize, margin and paint hooks are installed only then, and HideUpDown
        /// adjusts the margin only then.
        /// </summary>
        private bool ScalingFixesNeeded = false;
        /// <summary>
        /// Width the buttons should have; when no fix is needed this is simply the width the
        /// framework gave them.
        /// </summary>
        private int ScaledButtonsWidth;
        /// <summary>
        /// Right margin of the text box as read at construction, the base onto which the extra
        /// button width is added.
        /// </summary>
        private int TextBoxRightMargin;

        /// <summary>
        /// Mouse state rebuilt in UpDownButtons_Paint: _down tells whether a left-button press is
        /// being tracked, _upDown whether that press began on the upper half, the Pushed flags
        /// which half is drawn pressed and the Hot flags which half is drawn hovered.
        /// </summary>
        private bool _down;
        private bool _upDown;
        private bool _upPushed;
        private bool _downPushed;
        private bool _upHot;
        private bool _downHot;

        /// <summary>
        /// Added to Value before scaling for display; a change reformats the text at once.
        /// </summary>
        public decimal ViewOffset
        {
            get
            {
                return _viewOffset;
            }
            set
            {
                if (_viewOffset != value)
                {
                    _viewOffset = value;
                    UpdateEditText();
                }
            }
        }
        public decimal ViewFactor
        {
            get
            {
                return _viewFactor;
            }
            set
            {
                if (_viewFactor != value)
                {
                    // Zero and negatives are rejected because the ViewValue setter divides by the
                    // factor when reading typed text.
                    if (value <= 0.0m)
                    {
                        throw new ArgumentOutOfRangeException("ViewFactor must be greater than zero.");
                    }
                    _viewFactor = value;
                    UpdateEditText();
                }
            }
        }
        private decimal _viewOffset = 0.0m;
        private decimal _viewFactor = 1.0m;
        /// <summary>
        /// Number as the user sees it: Value 10 with offset 5 and factor 2 shows 30, and typing 30
        /// gives 30 / 2 - 5 = 10. The setter clamps to Minimum..Maximum so the assignment to Value
        /// cannot throw.
        /// </summary>
        private decimal ViewValue
        {
            get
            {
                return (Value + _viewOffset) * _viewFactor;
            }
            set
            {
                Value = Constrain((value / _viewFactor) - _viewOffset);
            }
        }

        public ControlNumericUpDown()
            : base()
        {
            // _NumericUnit already starts as null, so the setter sees no change here and the
            // suffix handling stays off until a unit is assigned.
            NumericUnit = null;
            SizeChanged += new System.EventHandler(this.ControlNumericUpDown_SizeChanged);
            // Text box size and location hooks correct the layout when the buttons are hidden or
            // widened.
            Controls[TextBoxControlId].SizeChanged += new System.EventHandler(this.TextBox_SizeChanged);
            AutoSize = false;
            Controls[TextBoxControlId].LocationChanged += new System.EventHandler(this.TextBox_LocationChanged);

            // Width the framework actually gave the buttons, used as it is when no fix is needed.
            ScaledButtonsWidth = Controls[0].Width;
            if (Ui.IsScalingEnabled)
            {
                // A width still equal to 16 while scaling is on means the framework did not scale
                // the buttons itself.
                ScalingFixesNeeded = ScaledButtonsWidth == DefaultButtonsWidth;
                if (ScalingFixesNeeded)
                {
                    ScaledButtonsWidth = Ui.ScaleWidth(DefaultButtonsWidth);
                    // Read before any margin change so later margin settings can add to the
                    // original value.
                    TextBoxRightMargin = TextBoxGetRightMargin(Controls[TextBoxControlId]);
                    Controls[TextBoxControlId].VisibleChanged += new System.EventHandler(this.TextBox_FixRightMargin);
                    Controls[TextBoxControlId].EnabledChanged += new System.EventHandler(this.TextBox_FixRightMargin);
                    Controls[UpDownControlId].SizeChanged += new System.EventHandler(this.UpDownButtons_SizeChanged);
                    // Setting the width raises UpDownButtons_SizeChanged, which keeps the strip
                    // anchored to its outer edge.
                    Controls[UpDownControlId].Width = ScaledButtonsWidth;
                    Controls[UpDownControlId].Paint += new System.Windows.Forms.PaintEventHandler(this.UpDownButtons_Paint);
                }
            }
        }

        /// <summary>
        /// Height the control should have for its font: the digit height rounded up to even (15
        /// becomes 16) plus the non-text allowance PreferredHeight - FontHeight - 3, with the text
        /// part never below a scaled 16 pixels.
        /// </summary>
        private int OptimalHeight
        {
            get
            {
                int textHeight = TextRenderer.MeasureText("0", Font).Height;
                if (textHeight % 2 == 1)
                {
                    textHeight++;
                }
                // With PreferredHeight fixed at 38 and FontHeight 15 the allowance is 20, so a
                // 16-pixel digit height yields 36.
                int extraHeight = PreferredHeight - FontHeight - 3;
                int height = textHeight + extraHeight;
                if (height < Ui.ScaleHeight(16) + extraHeight)
                {
                    height = Ui.ScaleHeight(16) + extraHeight;
                }
                Ui.Test("optimalHeight=" + height);
                return height;
            }
        }

        /// <summary>
        /// Gives the text box the requested height minus the same allowance OptimalHeight added,
        /// then shifts FontHeight by the height difference; for height 36 and FontHeight 15 the
        /// text box gets 16 and FontHeight becomes 36 - 23 = 13.
        /// </summary>
        private void SetHeight(int height)
        {
            int extraHeight = PreferredHeight - FontHeight - 3;
            int textBoxHeight = height - extraHeight;
            // The maximum is set first, otherwise the Height assignment below would be clipped to
            // the old maximum.
            Controls[TextBoxControlId].MaximumSize = new Size(Controls[TextBoxControlId].MaximumSize.Width, textBoxHeight);
            Controls[TextBoxControlId].Height = textBoxHeight;
            FontHeight = height - (PreferredHeight - FontHeight);
            Height = PreferredHeight;
        }

        /// <summary>
        /// Every font change recomputes and applies the height.
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            Ui.Test("NUD: OnFontChanged");
            SetHeight(OptimalHeight);
        }

        public new int Width { get { return base.Width; } set { base.Width = value; } }

        /// <summary>
        /// Assignments through this property are discarded.
        /// </summary>
        public new int Height { get { return base.Height; } set { } }
        /// <summary>
        /// Reports a constant 38 and only logs attempts to set it; OptimalHeight and SetHeight
        /// derive the non-text allowance from it.
        /// </summary>
        public int PreferredHeight
        {
            get { return 38; }
            set { Ui.Test("NUD: Set Height " + value + " skipped"); }
        }
        /// <summary>
        /// Size and Bounds pass through to the base control but log each assignment through
        /// Ui.Test.
        /// </summary>
        public new System.Drawing.Size Size { get { return base.Size; } set { Ui.Test("NUD: Set Size " + value); base.Size = value; } }

        public new System.Drawing.Rectangle Bounds { get { return base.Bounds; } set { Ui.Test("NUD: Set Bounds " + value); base.Bounds = value; } }


        // Minor correction of position
        private void TextBox_FixRightMargin(object sender, System.EventArgs e)
        {
            // Shifts the text inward by the extra button width: if the scaled width is 24 and the
            // original margin 1, the margin becomes 9, or stays 1 while the buttons are hidden.
            // Hooked to visibility and enabled changes of the text box.
            TextBoxSetRightMargin(Controls[TextBoxControlId], (HideUpDown ? 0 : ScaledButtonsWidth - DefaultButtonsWidth) + TextBoxRightMargin);
        }

        /// <summary>
        /// Keeps the strip at ScaledButtonsWidth whenever something resizes it, unless the buttons
        /// are hidden.
        /// </summary>
        private void UpDownButtons_SizeChanged(object sender, System.EventArgs e)
        {
            if (!HideUpDown)
            {
                // correct the size of buttons
                Control Me = (Control)sender;
                // Buttons to the right of the text box keep their right edge and grow leftward;
                // buttons on the left keep their left edge. Once the width matches, a repeated
                // event changes nothing.
                if (Me.Location.X > Controls[TextBoxControlId].Location.X)
                {
                    Me.Bounds = new Rectangle(Me.Bounds.Right - ScaledButtonsWidth, Me.Location.Y, ScaledButtonsWidth, Me.Height);
                }
                else
                {
                    Me.Width = ScaledButtonsWidth;
                }
            }
        }
        /// <summary>
        /// Acts only when the text box sits to the right of the buttons: it is moved to start right
        /// after the scaled strip, or at the strip's own position while the buttons are hidden.
        /// </summary>
        private void TextBox_LocationChanged(object sender, System.EventArgs e)
        {
            // correct the location of the text box

            Control Me = (Control)sender;
            if (Me.Location.X < Controls[UpDownControlId].Location.X)
            {
                return;
            }
            Me.Location = new Point(Controls[UpDownControlId].Location.X + (HideUpDown ? 0 : ScaledButtonsWidth), Me.Location.Y);
        }
        /// <summary>
        /// Replaces the framework's drawing of the buttons. Mouse state is not taken from events
        /// but sampled from the global cursor position and button state on each paint, and the
        /// flags set here decide the look of both halves.
        /// </summary>
        private void UpDownButtons_Paint(object sender, PaintEventArgs e)
        {
            // Correct the drawing of buttons, only when scaling is enabled and buttons were not scaled in-place (by proper version of .NET)

            Control Me = (Control)sender;
            Size sz = Me.ClientSize;
            int halfHeight = sz.Height / 2;
            Point pt = Me.PointToClient(Control.MousePosition);

            // A held left button starts a new press only when the pointer is over the strip; a
            // press already being tracked stays down wherever the pointer moves.
            bool hot = ((Control.MouseButtons & MouseButtons.Left) != 0);
            if (hot && !_down)
            {
                hot = Me.ClientRectangle.Contains(pt);
            }

            bool finalUpdate;
            // Update state and optimize redraw
            if (_down != hot)
            {
                _down = hot;
                if (_down)
                {
                    // The half under the pointer at press time owns the press until the button is
                    // released.
                    _upDown = pt.Y < halfHeight;
                    _upPushed = _upDown;
                    _downPushed = !_upDown;
                    _upHot = _upPushed;
                    _downHot = _downPushed;
                    finalUpdate = false;
                }
                else
                {
                    // On release nothing is drawn pushed and hover is recomputed below.
                    _upPushed = false;
                    _downPushed = false;
                    finalUpdate = true;
                }
            }
            else if (_down)
            {
                // During a press the owning half is drawn pushed only while the pointer stays
                // inside that same half; dragging from the upper half to the lower half shows
                // neither pushed.
                if (Me.ClientRectangle.Contains(pt) && (_upDown == (pt.Y < halfHeight)))
                {
                    _upPushed = _upDown;
                    _downPushed = !_upDown;
                }
                else
                {
                    _upPushed = false;
                    _downPushed = false;
                }
                finalUpdate = false;
            }
            else
            {
                finalUpdate = true;
            }
            if (finalUpdate)
            {
                // With no press active, hover goes to the half under the pointer, or to neither
                // when the pointer is outside.
                if (Me.ClientRectangle.Contains(pt))
                {
                    _upHot = pt.Y < halfHeight;
                    _downHot = !_upHot;
                }
                else
                {
                    _upHot = false;
                    _downHot = false;
                }
            }


            //-- Actual drawing
            int width = Me.Width;

            if (Application.RenderWithVisualStyles)
            {
                // Disabled wins over pressed, which wins over the hot or normal look chosen when
                // the renderer is created.
                VisualStyleRenderer renderer = new VisualStyleRenderer(_upHot ? VisualStyleElement.Spin.Up.Hot : VisualStyleElement.Spin.Up.Normal);
                if (!Me.Enabled)
                {
                    renderer.SetParameters(VisualStyleElement.Spin.Up.Disabled);
                }
                else if (_upPushed)
                {
                    renderer.SetParameters(VisualStyleElement.Spin.Up.Pressed);
                }
                renderer.DrawBackground(e.Graphics, new Rectangle(0, 0, width, halfHeight));
                if (!Me.Enabled)
                {
                    renderer.SetParameters(VisualStyleElement.Spin.Down.Disabled);
                }
                else if (_downPushed)
                {
                    renderer.SetParameters(VisualStyleElement.Spin.Down.Pressed);
                }
                else
                {
                    renderer.SetParameters(_downHot ? VisualStyleElement.Spin.Down.Hot : VisualStyleElement.Spin.Down.Normal);
                }
                renderer.DrawBackground(e.Graphics, new Rectangle(0, halfHeight, width, halfHeight));
            }
            else
            {
                // Without visual styles hover is not shown; each half is drawn pushed, normal or
                // inactive.
                ControlPaint.DrawScrollButton(e.Graphics, new Rectangle(0, 0, width, halfHeight), ScrollButton.Up, _upPushed ? ButtonState.Pushed : (Enabled ? ButtonState.Normal : ButtonState.Inactive));
                ControlPaint.DrawScrollButton(e.Graphics, new Rectangle(0, halfHeight, width, halfHeight), ScrollButton.Down, _downPushed ? ButtonState.Pushed : (Enabled ? ButtonState.Normal : ButtonState.Inactive));
            }
            // halfHeight is the button client height halved down, compared with the control's
            // client height halved up; if both heights are 21 this gives 10 against 11, so the
            // bottom row left under the two 10-pixel halves is painted in BackColor.
            if (halfHeight != (this.ClientSize.Height + 1) / 2)
            {
                // Simulates plugging up the gap between the buttons when the height is odd
                using (Pen pen = new Pen(this.BackColor))
                {
                    Rectangle texr = Me.ClientRectangle;
                    e.Graphics.DrawLine(pen, texr.Left, texr.Bottom - 1, texr.Right - 1, texr.Bottom - 1);
                }
            }
        }


        /// <summary>
        /// While the buttons are hidden, a resize first drops the text box minimum width so layout
        /// can shrink it; TextBox_SizeChanged then sets it again.
        /// </summary>
        private void ControlNumericUpDown_SizeChanged(object sender, EventArgs e)
        {
            if (HideUpDown)
            {
                Controls[TextBoxControlId].MinimumSize = new Size(0, Controls[TextBoxControlId].MinimumSize.Height);
                PerformLayout();
            }
        }
        private void TextBox_SizeChanged(object sender, EventArgs e)
        {
            // Width the text box and buttons leave unused; client width 120, text box 100 and
            // buttons 16 give 4.
            int widthPadding = ClientSize.Width - (Controls[TextBoxControlId].Width + Controls[UpDownControlId].Width);
            // With hidden buttons the text box minimum width becomes its own width plus the
            // buttons' width, 116 in that example, so it covers the space the buttons free up; a
            // negative padding is skipped.
            if (HideUpDown && widthPadding >= 0)
            {
                Controls[TextBoxControlId].MinimumSize = new Size(ClientSize.Width - widthPadding, Controls[TextBoxControlId].MinimumSize.Height);
            }
        }

        // need this variable because Visible state of UpDownButtons will always return true
        // for some reason
        private bool _hideUpDown = false;
        public bool HideUpDown
        {
            get
            {
                return _hideUpDown;
            }
            set
            {
                if (value != _hideUpDown)
                {
                    _hideUpDown = value;
                    Controls[UpDownControlId].Visible = !_hideUpDown;
                    // Resetting the minimum width and relaying out lets TextBox_SizeChanged
                    // recompute the width for the new state; with the scaling fix, the right
                    // margin then loses or regains the extra button width.
                    Controls[TextBoxControlId].MinimumSize = new Size(0, Controls[TextBoxControlId].MinimumSize.Height);
                    PerformLayout();
                    if (ScalingFixesNeeded)
                    {
                        TextBoxSetRightMargin(Controls[TextBoxControlId], (_hideUpDown ? 0 : ScaledButtonsWidth - DefaultButtonsWidth) + TextBoxRightMargin);
                    }
                }
            }
        }

        private const int EM_SETCUEBANNER = 0x1501;  // 5377
        private const int EM_GETCUEBANNER = 0x1502;  // 5378

        /// <summary>
        /// Write-only; sets the text box's placeholder through EM_SETCUEBANNER, with wParam 1 so
        /// the cue stays visible while the box has focus.
        /// </summary>
        public string Cue
        {
            set
            {
                SendMessageW(Controls[TextBoxControlId].Handle, EM_SETCUEBANNER, 1, value);
            }
        }

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, Int32 msg, IntPtr wp, IntPtr lp);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern Int32 SendMessageW(IntPtr hWnd, int msg, int wParam, [MarshalAs(UnmanagedType.LPWStr)] string lParam);

        /// <summary>
        /// EM_SETMARGINS takes the right margin in the high word of lParam, hence the shift by 16;
        /// EC_RIGHTMARGIN limits the change to that side.
        /// </summary>
        private static void TextBoxSetRightMargin(Control control, int margin)
        {
            SendMessage(control.Handle, WM.Interface.EM_SETMARGINS, (IntPtr)EC.EC_RIGHTMARGIN, (IntPtr)(margin << 16));
        }

        private static void TextBoxSetLeftMargin(Control control, int margin)
        {
            SendMessage(control.Handle, WM.Interface.EM_SETMARGINS, (IntPtr)EC.EC_LEFTMARGIN, (IntPtr)(margin));
        }

        /// <summary>
        /// EM_GETMARGINS returns the left margin in the low word and the right margin in the high
        /// word.
        /// </summary>
        private static int TextBoxGetRightMargin(Control control)
        {
            return ((int)SendMessage(control.Handle, WM.Interface.EM_GETMARGINS, (IntPtr)0, (IntPtr)0)) >> 16;
        }

        private static int TextBoxGetLeftMargin(Control control)
        {
            return ((int)SendMessage(control.Handle, WM.Interface.EM_GETMARGINS, (IntPtr)0, (IntPtr)0)) & 0xffff;
        }

        private bool _suppressZero = false;
        /// <summary>
        /// When on, a zero value shows an empty box and an empty box parses back as zero.
        /// </summary>
        public bool SuppressZero
        {
            get
            {
                return _suppressZero;
            }
            set
            {
                if (value != _suppressZero)
                {
                    _suppressZero = value;
                    UpdateEditText();
                }
            }
        }

        /// <summary>
        /// Chooses what UpButton and DownButton do at the range ends; UpDownList is consulted only
        /// with None.
        /// </summary>
        public UpDownWrapMode Wrap
        {
            get { return _wrap; }
            set { _wrap = value; }
        }
        private UpDownWrapMode _wrap = UpDownWrapMode.UseIncrement;

        /// <summary>
        /// The setter demands strictly ascending values inside Minimum..Maximum, so {1, 1, 2} or a
        /// first value below Minimum throws.
        /// </summary>
        public double[] UpDownList
        {
            get { return _upDownList; }
            set
            {
                for (int index = value.Length - 1; index > 0; index--)
                {
                    if (value[index] <= value[index - 1])
                        throw new ArgumentException("UpDownList must be ordered from low to high value");
                }
                if ((value[0] < (Double)Minimum) || (value[value.Length - 1] > (Double)Maximum))
                    throw new ArgumentException(String.Format("UpDownList out of range [{0} {1}]", Minimum, Maximum));
                _upDownList = value;
            }
        }
        private double[] _upDownList = null;

        /// <summary>
        /// Parses a pending edit first so stepping starts from what the user typed. Each handled
        /// case assigns Value and returns; otherwise the base adds Increment and clamps at Maximum.
        /// </summary>
        public override void UpButton()
        {
            if (UserEdit)
            {
                ParseEditText();
            }
            try
            {
                switch (_wrap)
                {
                    case UpDownWrapMode.None:
                        // Jumps to the first list item greater than Value, or to the last item
                        // when none is: with list {1, 2, 5}, Value 2 gives 5 and Value 7 also
                        // gives 5.
                        if (_upDownList != null && _upDownList.Length > 0)
                        {
                            // Position before first match or after last item if all the items are lower than the current value
                            int index = 0;
                            for (; index < _upDownList.Length; ++index)
                                if ((Double)Value < _upDownList[index])
                                    break;
                            index = (index >= _upDownList.Length) ? _upDownList.Length - 1 : index;
                            Value = (Decimal)_upDownList[index];
                            return;
                        }
                        break;
                    case UpDownWrapMode.UseOpposite:
                        // Overshooting Maximum restarts at Minimum.
                        if (Value + Increment > Maximum)
                        {
                            Value = Minimum;
                            return;
                        }
                        break;
                    case UpDownWrapMode.UseIncrement:
                        // Carries the overshoot over to Minimum: range 0..10, Increment 3 and
                        // Value 9 give 0 + (12 - 10) = 2.
                        if (Value + Increment > Maximum)
                        {
                            Value = Minimum + ((Value + Increment) - Maximum);
                            return;
                        }
                        break;
                }
            }
            catch (OverflowException)
            {
                // Value + Increment overflowed decimal, so the step is treated as reaching
                // Maximum.
                Value = Maximum;
                return;
            }
            base.UpButton();
        }

        /// <summary>
        /// Mirror of UpButton toward Minimum; when no case applies the base subtracts Increment and
        /// clamps at Minimum.
        /// </summary>
        public override void DownButton()
        {
            if (UserEdit)
            {
                ParseEditText();
            }
            try
            {
                switch (_wrap)
                {
                    case UpDownWrapMode.None:
                        if (_upDownList != null && _upDownList.Length > 0)
                        {
                            // Position after first match or before last item if all the items are higher than the current value
                            int index = _upDownList.Length - 1;
                            for (; index >= 0; --index)
                                if ((Double)Value > _upDownList[index])
                                    break;
                            index = (index < 0) ? 0 : index;
                            Value = (Decimal)_upDownList[index];
                            return;
                        }
                        break;
                    case UpDownWrapMode.UseOpposite:
                        if (Value - Increment < Minimum)
                        {
                            Value = Maximum;
                            return;
                        }
                        break;
                    case UpDownWrapMode.UseIncrement:
                        if (Value - Increment < Minimum)
                        {
                            // Range 0..10, Increment 3 and Value 1 give 10 + (-2 - 0) = 8.
                            Value = Maximum + ((Value - Increment) - Minimum);
                            return;
                        }
                        break;
                }
            }
            catch (OverflowException)
            {
                // Value - Increment overflowed decimal, so the step is treated as reaching
                // Minimum.
                Value = Minimum;
                return;
            }
            base.DownButton();
        }

        /// <summary>
        /// Selects only the number, without a trailing unit, so typing replaces the figure; the
        /// unit id returned is not needed here.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            string t;
            int n;
            t = GetTextAndUnit(out n);
            Select(0, t.Length);    // Also sets caret to the beginning
            base.OnEnter(e);
        }

        public string Format
        {
            get { return _format; }
            set
            {
                // A null format restores the default formats chosen in GetNumberText; any
                // assignment reformats at once.
                _format = value == null ? null : string.Copy(value);
                UpdateEditText();
            }
        }

        private string _format = null;

        /// <summary>
        /// Clamps to Minimum..Maximum so that assigning the result to Value cannot throw.
        /// </summary>
        private decimal Constrain(decimal value)
        {
            if (value < Minimum) return Minimum;
            if (value > Maximum) return Maximum;
            return value;
        }

        /// <summary>
        /// Returns the trimmed text with any unit suffix the NumericUnit recognizes removed, plus
        /// that unit's id; with no unit, or no suffix recognized, the id is 0, and empty text gives
        /// an empty string.
        /// </summary>
        private string GetTextAndUnit(out int unitId)
        {
            unitId = 0;

            if (string.IsNullOrEmpty(Text)) { return string.Empty; }

            string t = string.Copy(Text).Trim();
            if (NumericUnit != null)
            {
                int n = NumericUnit.EndsWithId(t);
                if (n >= 0)
                {
                    t = t.Remove(t.Length - NumericUnit.IdToText(n).Length);
                    t = t.Trim();
                    unitId = n;
                }
            }
            return t;
        }

        /// <summary>
        /// Zero gives an empty string under SuppressZero; hex truncates to long and uses Format or
        /// "X"; decimal uses Format or "N"/"F" plus DecimalPlaces in the current culture, so
        /// DecimalPlaces 2 with ThousandsSeparator gives "N2" and 1234.5 shows as 1,234.50 in
        /// en-US.
        /// </summary>
        private string GetNumberText(decimal num)
        {
            string t;

            if ((num == 0.0m) && SuppressZero)
            {
                t = "";
            }
            else
            {
                if (Hexadecimal)
                {
                    long ln = (long)num;
                    t = ln.ToString(Format != null ? Format : "X", CultureInfo.InvariantCulture);
                }
                else
                {
                    t = num.ToString((Format != null) ? Format : ((ThousandsSeparator ? "N" : "F")
                        + DecimalPlaces.ToString(CultureInfo.CurrentCulture)),
                        CultureInfo.CurrentCulture);
                }
            }
            return t;
        }

        /// <summary>
        /// Turns the text back into Value: strip the unit, parse, convert the unit value to the
        /// base unit, then store through ViewValue, which removes offset and factor and clamps.
        /// </summary>
        private void ParseEditText()
        {
            int n;
            bool parsed;
            string t = GetTextAndUnit(out n);
            try
            {
                decimal num = 0.0m;
                parsed = false;
                // Empty text and a lone minus sign are incomplete input and leave Value unchanged,
                // except that empty text means zero under SuppressZero.
                if ((!string.IsNullOrEmpty(t)) && ((t.Length != 1) || (t != "-")))
                {
                    if (Hexadecimal)
                    {
                        num = Convert.ToDecimal(Convert.ToInt32(t, 16));
                    }
                    else
                    {
                        num = decimal.Parse(t, CultureInfo.CurrentCulture);
                    }
                    parsed = true;
                }
                else if ((SuppressZero) && (t != null) && (t == ""))
                {
                    num = 0.0m;
                    parsed = true;
                }
                // The unit typed is remembered even when the number part was empty or a lone
                // minus, so the next reformat uses it.
                if (NumericUnit != null)
                {
                    NumericUnitId = n;
                }
                if (parsed)
                {
                    if (NumericUnit != null)
                    {
                        num = (decimal)NumericUnit.UnitValueToBaseValue(NumericUnitId, (double)num);
                    }
                    ViewValue = num;
                }
            }
            catch
            {
            }
            finally
            {
                // Cleared in every case, so a failed parse leaves the old Value, which the next
                // UpdateEditText writes back over the text.
                UserEdit = false;
            }
        }

        /// <summary>
        /// Parses a pending edit first, then writes the text; ChangingText tells the base that this
        /// text change is not a user edit.
        /// </summary>
        protected override void UpdateEditText()
        {
            if (UserEdit)
            {
                ParseEditText();
            }
            ChangingText = true;
            if (NumericUnit != null)
            {
                // Shows the value converted into the current unit, then a space and the unit text,
                // matching what GetTextAndUnit strips.
                decimal num = (decimal)NumericUnit.BaseValueToUnitValue(NumericUnitId, (double)ViewValue);
                string c = " " + NumericUnit.IdToText(NumericUnitId);
                Text = GetNumberText(num) + c;
            }
            else
            {
                String t = GetNumberText(ViewValue);
                Text = t;
            }
        }

        /// <summary>
        /// On validation the text is parsed and then rewritten in formatted form.
        /// </summary>
        protected override void ValidateEditText()
        {
            ParseEditText();
            UpdateEditText();
        }

        /// <summary>
        /// The base rejects non-numeric keys; unit characters and spaces bypass it so a suffix can
        /// be typed.
        /// </summary>
        protected override void OnTextBoxKeyPress(object source, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (NumericUnit != null)
            {
                if (NumericUnit.IsUnitChar(e.KeyChar) || (e.KeyChar == ' '))
                {
                    return;
                }
            }
            base.OnTextBoxKeyPress(source, e);
        }

        /// <summary>
        /// Rescales Value when the unit's multiplier changes while a non-zero unit id is active:
        /// Value 5 with the multiplier going from 1000 to 1 becomes 5 * 1 / 1000 = 0.005, clamped
        /// to the range; UpdateEditText is called here only when clamping changed the result.
        /// </summary>
        private void _NumericUnit_MultiplierChanged(object sender, System.EventArgs e)
        {
            if (NumericUnitId != 0)
            {
                decimal N = (decimal)((double)Value * NumericUnit.Multiplier / _LastNumericUnitMultiplier);
                Value = Constrain(N);
                if (Value != N)
                {
                    UpdateEditText();
                }
            }
            // Recorded in every case, including unit id 0, so the next ratio starts from the
            // current multiplier.
            _LastNumericUnitMultiplier = NumericUnit.Multiplier;
        }

        /// <summary>
        /// Multiplier seen last, used as the denominator for the next rescale.
        /// </summary>
        double _LastNumericUnitMultiplier = 0.0;
        /// <summary>
        /// Unit currently shown; 0 is also what parsing yields when no suffix matched.
        /// </summary>
        int NumericUnitId = 0;

        /// <summary>
        /// Guards _ToolTip_Popup against re-entry while it resets the tip text.
        /// </summary>
        bool inPopup = false;

        /// <summary>
        /// Assigning a different unit subscribes to its multiplier changes, creates the tooltip on
        /// first use, sets the tip to the unit's description of the shown value and reformats the
        /// text with the suffix.
        /// </summary>
        public NumericUnit NumericUnit
        {
            get
            {
                return _NumericUnit;
            }
            set
            {
                if ((object)value != (object)_NumericUnit)
                {
                    _NumericUnit = value;
                    _NumericUnit.MultiplierChanged += new System.EventHandler(_NumericUnit_MultiplierChanged);
                    _LastNumericUnitMultiplier = _NumericUnit.Multiplier;
                    if (_ToolTip == null) _ToolTip = new ToolTip();
                    _ToolTip.SetToolTip(this, NumericUnit.ToTooltip(NumericUnitId, (double)ViewValue));
                    _ToolTip.Popup += new PopupEventHandler(_ToolTip_Popup);
                    _ToolTip.ShowAlways = true;
                    UpdateEditText();
                }
            }
        }
        private NumericUnit _NumericUnit = null;
        private ToolTip _ToolTip = null;

        /// <summary>
        /// Refreshes the tip just before it shows so it reflects the current value and unit.
        /// </summary>
        private void _ToolTip_Popup(object sender, PopupEventArgs e)
        {
            if (inPopup) { return; }
            inPopup = true;
            _ToolTip.SetToolTip(this, NumericUnit.ToTooltip(NumericUnitId, (double)ViewValue));
            inPopup = false;
        }


    }
}
