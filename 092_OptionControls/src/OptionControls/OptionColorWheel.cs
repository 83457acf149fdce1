/*
 * Edits one color option, stored as signed 32-bit ARGB bits in _value, through an HSV wheel,
 * saturation, value and alpha gradient sliders, channel spin boxes, an optional hex box and a
 * palette drop-down. Every edit ends in SetValues; on a real change OnValueChanged splits the
 * value into channels, and SetPropertyValueFromArgb pushes them into every child control. Two
 * counters stop these updates from looping: _changingStack blocks the child change handlers while
 * one of them runs, and _inOnPropertyValueChanged stops child updates from writing back into the
 * value during OnValueChanged. A combo box chooses between a freely edited color and stored
 * primary or secondary colors, and only the free mode enables editing. The color and the mode are
 * saved to and loaded from an OptionDictionary under Id + ".Color" and Id + ".ColorSelect".
 */
using ControlExtensions;
using PaintDotNet;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ToolStripExtensions;
using Ui = ControlExtensions.Ui;

namespace OptionControls
{
    /// <summary>
    /// All building happens in the four-argument constructor; the other constructors only supply
    /// defaults. The layout puts the channel column at the right, the combo and swatch at the left,
    /// and the wheel with its sliders between them.
    /// </summary>
    public sealed class OptionColorWheel : OptionControl
    {
        //================================================================================================================

        private readonly ComboBox _comboBox;
        private readonly ControlColorRectangle _colorRectangle;
        private readonly ControlToolButton _paletteButton;
        /// <summary>
        /// The saturation and value slider handlers read this wheel's HsvColor as the base they
        /// modify.
        /// </summary>
        private readonly ControlColorWheel _hsvColorWheel;
        private readonly ControlColorGradient _hsvSaturationSlider;
        private readonly ControlColorGradient _hsvValueSlider;
        private readonly ControlColorGradient _alphaSlider;
        private readonly Label _alphaLabel;
        private readonly ControlNumericUpDown _alphaNud;
        /// <summary>
        /// This button restores only the default alpha; _resetButton restores only the default RGB.
        /// </summary>
        private readonly Button _aResetButton;
        private readonly Label _redLabel;
        private readonly ControlNumericUpDown _redNud;
        private readonly Label _greenLabel;
        private readonly ControlNumericUpDown _greenNud;
        private readonly Label _blueLabel;
        private readonly ControlNumericUpDown _blueNud;
        private readonly Label _hexLabel;
        private readonly ControlNumericUpDown _hexNud;
        private readonly Button _resetButton;

        /// <summary>
        /// Set from the AddAlpha flag; when false, SetValues forces every value opaque and the
        /// alpha row and slider stay hidden.
        /// </summary>
        private readonly bool _useAlpha;
        /// <summary>
        /// Set from AddHexInput; it only decides whether the hex row is shown and takes vertical
        /// space.
        /// </summary>
        private readonly bool _showHex;

        //================================================================================================================

        private const int RequiredMin = 0;
        /// <summary>
        /// Upper bound of the hex box without alpha: six hex digits, 16777215.
        /// </summary>
        private const int RequiredMaxRGB = (int)0x00FFFFFF;
        /// <summary>
        /// All 32 bits set, which is -1 as an int; the (uint) cast in the constructor turns it into
        /// 4294967295 for the hex box maximum.
        /// </summary>
        private const int RequiredMaxARGB = unchecked((int)0xFFFFFFFF);

        //================================================================================================================

        private int lShrink = 0;
        /// <summary>
        /// Color last held while Any was selected, kept apart from _value so that a trip to Primary
        /// or Secondary and back restores it.
        /// </summary>
        private int _anyValue;
        private int _value;
        private Color _defaultValue;
        /// <summary>
        /// Other color reported by the palette picker, handed to the next picker it opens.
        /// </summary>
        private Color _otherValue;
        /// <summary>
        /// Starts with no flags; the constructor sets it to Any.
        /// </summary>
        private ColorSelect _colorSelectSet;
        private int _primaryValue;
        private int _secondaryValue = unchecked((int)0xFFFFFFFF);
        /// <summary>
        /// Combo index of each entry, or int.MinValue when the entry is absent; SelectedIndex is
        /// never int.MinValue, so an absent entry never matches.
        /// </summary>
        private int _selectAnyIndex;
        private int _selectPrimaryIndex;
        private int _selectSecondaryIndex;
        /// <summary>
        /// Nonzero while a child control's change handler runs; each handler returns at once while
        /// it is nonzero, so the controls it updates cannot re-enter.
        /// </summary>
        private int _changingStack;
        /// <summary>
        /// Nonzero while OnValueChanged pushes the value into the child controls;
        /// SetPropertyValueFromArgb then leaves _value alone.
        /// </summary>
        private int _inOnPropertyValueChanged = 0;

        /// <summary>
        /// Single write path for the color. Without alpha the top byte is forced to 0xFF, so
        /// 0x00112233 becomes 0xFF112233. The value is copied into _anyValue whenever Any is
        /// selected, even when unchanged, and OnValueChanged runs only on a real change. The return
        /// value tells whether _value changed; the constructor uses it to force one refresh.
        /// </summary>
        public bool SetValues(int value)
        {
            bool result = false;
            if (!_useAlpha)
                value |= unchecked((int)0xFF000000);
            if (_comboBox.SelectedIndex == _selectAnyIndex)
                _anyValue = value;
            if (value != _value) {
                _value = value;
                result = true;
            }
            if (result)
                this.OnValueChanged();
            return result;
        }

        /// <summary>
        /// Setting goes through SetValues, so a control without alpha stores the color opaque.
        /// </summary>
        public Color Value
        {
            get { return Color.FromArgb(_value); }
            set { SetValues(value.ToArgb()); }
        }

        public int Argb
        {
            get { return _value; }
            set { SetValues(value); }
        }

        /// <summary>
        /// Adds entries in a fixed order, Any, Primary, Secondary, keeping only the flags present,
        /// so an entry's index depends on which flags precede it: with Primary and Secondary only,
        /// Primary is 0 and Secondary is 1.
        /// </summary>
        private void SetupComboBox()
        {
            _comboBox.Items.Clear();
            // All indices go back to the sentinel first, so an entry dropped by the new flag set
            // keeps no stale index.
            _selectAnyIndex = _selectPrimaryIndex = _selectSecondaryIndex = int.MinValue;
            if ((_colorSelectSet & OptionControls.ColorSelect.Any) != 0) {
                _comboBox.Items.Add(Ui.MapKeyToText("ColorWheel.Select.Any"));
                _selectAnyIndex = _comboBox.Items.Count - 1;
            }
            if ((_colorSelectSet & OptionControls.ColorSelect.Primary) != 0) {
                _comboBox.Items.Add(Ui.MapKeyToText("ColorWheel.Select.Primary"));
                _selectPrimaryIndex = _comboBox.Items.Count - 1;
            }
            if ((_colorSelectSet & OptionControls.ColorSelect.Secondary) != 0) {
                _comboBox.Items.Add(Ui.MapKeyToText("ColorWheel.SelectSecondary"));
                _selectSecondaryIndex = _comboBox.Items.Count - 1;
            }
            // With a single entry there is nothing to choose, so the combo is hidden and OnLayout
            // gives its slot the swatch width.
            _comboBox.Visible = (_comboBox.Items.Count > 1);
        }

        public ColorSelect ColorSelectSet
        {
            get {
                return _colorSelectSet;
            }
            set {
                // Requires at least one of the three flags and no other bit: Any|Primary passes,
                // while 0 or an unknown bit throws.
                if (0 == (value & (ColorSelect.Any | ColorSelect.Primary | ColorSelect.Secondary))
                    || 0 != (value & ~(ColorSelect.Any | ColorSelect.Primary | ColorSelect.Secondary)))
                {
                    throw new ArgumentException(this.Id + ": Bad ColorSelect value! " + value);
                }

                // Only a real change rebuilds the entries and relayouts; the rebuild restores no
                // selection, so ColorSelect must be assigned afterwards, as the constructor does.
                if (value != _colorSelectSet) {
                    _colorSelectSet = value;
                    SetupComboBox();
                    this.PerformLayout();
                }
            }
        }

        /// <summary>
        /// Maps the selected index back to a flag; with no entry selected no index matches and the
        /// getter throws.
        /// </summary>
        public ColorSelect ColorSelect
        {
            get {
                if (_comboBox.SelectedIndex == _selectAnyIndex) {
                    return OptionControls.ColorSelect.Any;
                }
                else if (_comboBox.SelectedIndex == _selectPrimaryIndex) {
                    return OptionControls.ColorSelect.Primary;
                }
                else if (_comboBox.SelectedIndex == _selectSecondaryIndex) {
                    return OptionControls.ColorSelect.Secondary;
                }
                throw new Exception(this.Id + ": ColorSelect: Bad ComboBox index");
            }
            set {
                // This only tests overlap with the set, so a combined flag such as Any|Primary
                // passes here, then reaches the default branch and throws.
                if ((this.ColorSelectSet & value) == 0) {
                    throw new Exception(this.Id + ": ColorSelect value is not in ColorSelectSet!");
                }
                // Once the constructor has attached SelectedIndexChanged, a change of index loads
                // the color stored for the new mode.
                switch (value) {
                    case OptionControls.ColorSelect.Any: _comboBox.SelectedIndex = _selectAnyIndex; break;
                    case OptionControls.ColorSelect.Primary: _comboBox.SelectedIndex = _selectPrimaryIndex; break;
                    case OptionControls.ColorSelect.Secondary: _comboBox.SelectedIndex = _selectSecondaryIndex; break;
                    default: throw new Exception(this.Id + ": Bad ColorSelect value " + value);
                }
            }
        }

        /// <summary>
        /// Stores ARGB bits and throws unless Primary is in the set. Storing does not touch Value;
        /// the color is applied when the Primary entry is next selected.
        /// </summary>
        public int Primary
        {
            get { return _primaryValue; }
            set {
                if ((this.ColorSelectSet & OptionControls.ColorSelect.Primary) == 0) {
                    throw new ArgumentException(this.Id + ": ColorSelect does not allow primary!");
                }
                _primaryValue = value;
            }
        }

        /// <summary>
        /// Same rules as Primary, for the secondary entry; its field starts with all bits set.
        /// </summary>
        public int Secondary
        {
            get { return _secondaryValue; }
            set {
                if ((this.ColorSelectSet & OptionControls.ColorSelect.Secondary) == 0) {
                    throw new ArgumentException(this.Id + ": ColorSelect does not allow secondary!");
                }
                _secondaryValue = value;
            }
        }

        //================================================================================================================

        public OptionColorWheel(Enum optId, OptionContext optContext)
            : this(optId, optContext, Color.Black)
        {
        }

        public OptionColorWheel(Enum optId, OptionContext optContext, Color defaultValue)
            : this(optId, optContext, defaultValue, ColorWheelEnum.AddPalette)
        {
        }

        /// <summary>
        /// ReadOnly is applied after the full constructor has built and filled every child control.
        /// </summary>
        public OptionColorWheel(Enum optId, OptionContext optContext, Color defaultValue,
                                          ColorWheelEnum colorWheelType, bool readOnly)
            : this(optId, optContext, defaultValue, colorWheelType)
        {
            this.ReadOnly = readOnly;
        }

        /// <summary>
        /// Returns the default color's ARGB bits; cst does not affect the result.
        /// </summary>
        private static int CstDefaultValue(ColorSelectType cst, Color defaultColor)
        {
            return defaultColor.ToArgb();
        }

        /// <summary>
        /// Alpha is used only for AlphaHsvRgb; HsvRgb and every other value give false.
        /// </summary>
        private static bool CstUseAlpha(ColorSelectType cst)
        {
            switch (cst) {
                case ColorSelectType.HsvRgb: return false;
                case ColorSelectType.AlphaHsvRgb: return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a new picker on each click, seeded with the current, default and last other
        /// color, and shows it at the palette button's top-right corner in screen coordinates.
        /// </summary>
        private void PaletteButton_Click(object sender, EventArgs e)
        {
            ToolStripDropDownColorPicker picker = new ToolStripDropDownColorPicker((IContainer)null, this.Value, this._defaultValue, this._otherValue);
            picker.ColorClicked += new EventHandler<ToolStripDropDownColorPicker.ColorPickerEventArgs>(this.PaletteButton_ColorClicked);
            picker.Show(this.PointToScreen(new Point(this._paletteButton.Right, this._paletteButton.Top)));
        }

        /// <summary>
        /// The other color is kept for the next opening; the chosen color goes through SetValues
        /// like any other edit.
        /// </summary>
        private void PaletteButton_ColorClicked(object sender, ToolStripDropDownColorPicker.ColorPickerEventArgs e)
        {
            this._otherValue = e.OtherColor;
            this.Value = e.Color;
        }

        /// <summary>
        /// Builds and wires every child control, then selects Any and loads the default color. The
        /// combo's SelectedIndexChanged handler is attached only after all controls exist and are
        /// added.
        /// </summary>
        public OptionColorWheel(Enum optId, OptionContext optContext, Color defaultValue, ColorWheelEnum colorWheelType)
            : base(optId, optContext)
        {
            this._useAlpha = (colorWheelType & ColorWheelEnum.AddAlpha) != 0;
            this._showHex = (colorWheelType & ColorWheelEnum.AddHexInput) != 0;
            this._defaultValue = defaultValue;
            // Layout stays suspended while controls are created and added; it is resumed at the
            // end without an immediate layout pass.
            this.SuspendLayout();

            if (this.lShrink == 0) {
                this._labelControl.FlatStyle = FlatStyle.System;
            }

            this._comboBox = new ComboBox();
            this._comboBox.Name = "colorComboBox";
            this._comboBox.FlatStyle = FlatStyle.System;
            this._comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            // _colorSelectSet is still empty here, so the combo gets no entries and stays hidden
            // until ColorSelectSet is assigned below.
            this.SetupComboBox();

            this._colorRectangle = new ControlColorRectangle();
            this._colorRectangle.Name = "colorRectangle";
            this._colorRectangle.TabStop = false;

            this._paletteButton = new ControlToolButton(OptionBased.Properties.Resources.Palette_16x16, Ui.MapKeyToText("Color.Palette").Replace("&",""));
            this._paletteButton.Click += new System.EventHandler(this.PaletteButton_Click);
            this._paletteButton.Visible = (colorWheelType & ColorWheelEnum.AddPalette) != 0;

            this._hsvColorWheel = new ControlColorWheel();
            this._hsvColorWheel.Name = "hsvColorWheel";
            this._hsvColorWheel.ColorChanged += new System.EventHandler(this.HsvColorWheelColorChanged);
            this._hsvColorWheel.TabStop = false;
            ToolTip.SetToolTip(this._hsvColorWheel, Ui.MapKeyToText("Color.HsvHueAndSaturation"));

            this._hsvSaturationSlider = new ControlColorGradient();
            this._hsvSaturationSlider.Name = "saturationSlider";
            this._hsvSaturationSlider.Orientation = Orientation.Vertical;
            this._hsvSaturationSlider.ValueChanged += new Ui.IndexEventHandler(this.HsvSaturationSlider_ValueChanged);
            this._hsvSaturationSlider.TabStop = false;
            ToolTip.SetToolTip(this._hsvSaturationSlider, Ui.MapKeyToText("Color.HsvSaturation"));

            this._hsvValueSlider = new ControlColorGradient();
            this._hsvValueSlider.Name = "valueSlider";
            this._hsvValueSlider.Orientation = Orientation.Vertical;
            this._hsvValueSlider.ValueChanged += new Ui.IndexEventHandler(this.HsvValueSlider_ValueChanged);
            this._hsvValueSlider.TabStop = false;
            ToolTip.SetToolTip(this._hsvValueSlider, Ui.MapKeyToText("Color.HsvValue"));

            this._alphaSlider = new ControlColorGradient();
            this._alphaSlider.Name = "alphaSlider";
            this._alphaSlider.Orientation = Orientation.Vertical;
            this._alphaSlider.ValueChanged += new Ui.IndexEventHandler(this.AlphaSliderValueChanged);
            this._alphaSlider.TabStop = false;
            ToolTip.SetToolTip(this._alphaSlider, Ui.MapKeyToText("Alpha").Replace("&",""));

            this._redLabel = new Label();
            this._redLabel.Name = "redLabel";
            this._redLabel.AutoSize = true;
            this._redLabel.Text = Ui.MapKeyToText("ColorWheel.Label.Red");

            this._redNud = new ControlNumericUpDown();
            this._redNud.Name = "redNud";
            this._redNud.Minimum = new decimal(RequiredMin);
            this._redNud.Maximum = new decimal(255);
            this._redNud.TextAlign = HorizontalAlignment.Right;
            this._redNud.ValueChanged += new System.EventHandler(this.RedNudValueChanged);

            this._greenLabel = new Label();
            this._greenLabel.Name = "greenLabel";
            this._greenLabel.AutoSize = true;
            this._greenLabel.Text = Ui.MapKeyToText("ColorWheel.Label.Green");

            this._greenNud = new ControlNumericUpDown();
            this._greenNud.Name = "greenNud";
            this._greenNud.Minimum = new decimal(RequiredMin);
            this._greenNud.Maximum = new decimal(255);
            this._greenNud.TextAlign = HorizontalAlignment.Right;
            this._greenNud.ValueChanged += new System.EventHandler(this.GreenNudValueChanged);

            this._blueLabel = new Label();
            this._blueLabel.Name = "blueLabel";
            this._blueLabel.AutoSize = true;
            this._blueLabel.Text = Ui.MapKeyToText("ColorWheel.Label.Blue");

            this._blueNud = new ControlNumericUpDown();
            this._blueNud.Name = "blueNud";
            this._blueNud.Minimum = new decimal(RequiredMin);
            this._blueNud.Maximum = new decimal(255);
            this._blueNud.TextAlign = HorizontalAlignment.Right;
            this._blueNud.ValueChanged += new System.EventHandler(this.BlueNudValueChanged);

            this._hexLabel = new Label();
            this._hexLabel.Name = "hexLabel";
            this._hexLabel.AutoSize = true;
            this._hexLabel.Text = Ui.MapKeyToText("ColorWheel.Label.Hex", "#:");

            this._hexNud = new ControlNumericUpDown();
            this._hexNud.Name = "hexNud";
            this._hexNud.Minimum = new decimal(RequiredMin);
            // The bound is converted through uint, so the alpha maximum is 4294967295 rather than
            // -1.
            this._hexNud.Maximum = (decimal)(uint)(_useAlpha ? RequiredMaxARGB : RequiredMaxRGB);
            this._hexNud.TextAlign = HorizontalAlignment.Right;
            this._hexNud.HideUpDown = true;
            this._hexNud.Hexadecimal = true;
            // Eight hex digits with alpha and six without, matching the maximum above.
            this._hexNud.Format = _useAlpha ? "X8" : "X6";
            this._hexNud.ValueChanged += new System.EventHandler(this.HexNud_ValueChanged);

            this._alphaLabel = new Label();
            this._alphaLabel.Name = "alphaLabel";
            this._alphaLabel.AutoSize = true;
            this._alphaLabel.Text = Ui.MapKeyToText("ColorWheel.Label.Alpha");

            this._alphaNud = new ControlNumericUpDown();
            this._alphaNud.Name = "alphaNud";
            this._alphaNud.Minimum = new decimal(RequiredMin);
            this._alphaNud.Maximum = new decimal(255);
            this._alphaNud.TextAlign = HorizontalAlignment.Right;
            this._alphaNud.ValueChanged += new System.EventHandler(this.AlphaNudValueChanged);

            this._aResetButton = CreateResetButton(new EventHandler(this.AResetButtonClick));

            this._resetButton = CreateResetButton(new EventHandler(this.ResetButtonClick));
            this._resetButton.Width = 1;
            this._resetButton.Visible = true;

            this.Controls.AddRange(new Control[] {
                this._displayNameControl, this._labelControl, 
                this._comboBox, this._hsvColorWheel, this._hsvSaturationSlider, this._hsvValueSlider,
                this._alphaSlider, this._colorRectangle, this._paletteButton,
                this._alphaLabel, this._alphaNud, this._aResetButton,
                this._redLabel, this._redNud, this._greenLabel, this._greenNud, this._blueLabel, this._blueNud,
                this._hexLabel, this._hexNud, this._resetButton, this._descriptionControl});
            this._comboBox.SelectedIndexChanged += new System.EventHandler(this.ComboBoxSelectedIndexChanged);

            // Trace with default Black and no alpha: one entry, Any, at index 0; selecting it sets
            // Value from _anyValue 0, forced to 0xFF000000, which differs from _value 0, so
            // OnValueChanged fires. Black is also 0xFF000000, so SetValues returns false and
            // OnValueChanged is called directly. With alpha and a default of Color.FromArgb(0), no
            // step changes _value from 0, and the direct call is the only one that fills the
            // controls.
            this.ColorSelectSet = ColorSelect.Any;
            this.ColorSelect = OptionControls.ColorSelect.Any;
            if (!SetValues(_defaultValue.ToArgb()))
                this.OnValueChanged();
            this.ResumeLayout(false);
        }

        //================================================================================================================
        // Layout

        protected override void OnLayout(LayoutEventArgs e)
        {
            int vPos = LayoutBegin();
            int left = LayoutIndent();
            int layoutWidth = this.ClientSize.Width;
            // Size of the swatch, and also the combo width when the combo is hidden.
            Size colorRectSize = Ui.ScaleSize(new Size(28, 28));

            bool noLabel = string.IsNullOrEmpty(this._labelControl.Text);
            // The label's preferred size is measured against the width left after the indent; with
            // no text it takes no space and the combo starts at vPos.
            Size labelSize = noLabel
                ? new Size(0, 0)
                : this._labelControl.GetPreferredSize(new Size(layoutWidth - left, 1));
            this._labelControl.Bounds = new Rectangle(new Point(left, vPos), labelSize);
            int nvPos = noLabel ? vPos : this._labelControl.Bottom + Ui.vMargin;

            this._comboBox.Location = new Point(left + lShrink, nvPos);
            this._comboBox.Width = (this._comboBox.Visible ? Ui.baseLabelWidth : colorRectSize.Width) - lShrink;
            this._comboBox.PerformLayout();

            int nudsBottom;
            // The right-hand channel column is placed first; the x it returns, just left of its
            // labels, becomes the right edge of the wheel area, and nudsBottom becomes the
            // control's bottom.
            layoutWidth = LayoutNuds(vPos, out nudsBottom);

            // Centers the swatch horizontally on the combo, and vertically between the combo top
            // and nudsBottom, counting the palette button below it when alpha is on. Example
            // without alpha: nvPos 20, nudsBottom 120 and swatch height 28 give top 20 + (100 -
            // 28) / 2 = 56.
            this._colorRectangle.Bounds = new Rectangle(
                   this._comboBox.Left + (this._comboBox.Width - colorRectSize.Width) / 2,
                   nvPos + (nudsBottom - nvPos
                       - (colorRectSize.Height + (_useAlpha ? Ui.vMargin + _paletteButton.Height : 0))) / 2,
                   colorRectSize.Width, colorRectSize.Height);
            // With alpha the palette button sits under the swatch and the wheel area starts right
            // of the swatch; without alpha the button sits right of the swatch and the wheel area
            // starts after the button.
            if (_useAlpha) {
                this._paletteButton.Location = new Point(
                    _colorRectangle.Left + (_colorRectangle.Width - this._paletteButton.Width) / 2 + 1,
                    _colorRectangle.Bottom + Ui.vMargin);
                left = _colorRectangle.Right + Ui.hMargin;
            }
            else {
                this._paletteButton.Location = new Point(
                    _colorRectangle.Right + Ui.hMargin,
                    _colorRectangle.Top + (_colorRectangle.Height - this._paletteButton.Height) / 2 + 1);
                left = _paletteButton.Right + Ui.hMargin;
            }

            // The area begins at vPos, not nvPos, so the wheel and HSV sliders may sit beside the
            // label; nvPos is passed so the alpha slider starts below it.
            LayoutWheelAndSliders(new Rectangle(left, vPos, layoutWidth - left, nudsBottom - vPos), nvPos);

            // The control's height ends at the bottom of the channel column.
            vPos = nudsBottom;
            this.LayoutEnd(vPos);
            base.OnLayout(e);
        }

        /// <summary>
        /// Lays out the right column top-down: alpha row when enabled, then red, green, blue, then
        /// hex when enabled, all labels at one x and all boxes against the reset button. Hidden
        /// rows are still positioned but do not advance nudY, so the next row takes their place.
        /// </summary>
        private int LayoutNuds(int vPos, out int nudsBottom)
        {
            this._resetButton.Visible = this.OptionShowResetButton();
            if (this._resetButton.Visible) {
                _resetButton.PerformLayout();
            }
            else {
                // A hidden reset button gets size 0 before LayoutResetButton places it.
                _resetButton.Size = new Size(0, 0);
            }

            int vMargin = Ui.vMargin;

            int nudWidth = Ui.ScaleWidth(50);
            // Boxes are placed nudWidth to the left of the x returned for the reset button.
            int right = LayoutResetButton(_resetButton, vPos);
            int left = right - nudWidth;
            int nudY = vPos;

            // Alpha row
            int rightLabelX = right - Ui.baseNudWidth;
            this._alphaLabel.Visible = this._useAlpha;
            this._alphaNud.Visible = this._useAlpha;
            this._alphaNud.Bounds = new Rectangle(left, nudY, nudWidth, this._alphaNud.Height);
            this._alphaLabel.Location = new Point(rightLabelX, _alphaNud.Top + (_alphaNud.Height - this._alphaLabel.Height) / 2);
            if (this._useAlpha) {
                // The gap below the alpha row is hMargin, while the gaps between the RGB rows are
                // vMargin.
                nudY = this._alphaNud.Bottom + Ui.hMargin;
            }
            // The alpha reset button is placed against the same right edge, aligned with and as
            // tall as the alpha box, and shown only with alpha.
            LayoutResetButton(this._aResetButton, vPos);
            this._aResetButton.Visible = this._useAlpha;
            this._aResetButton.Top = this._alphaNud.Top;
            this._aResetButton.Height = this._alphaNud.Height;

            this._redNud.Bounds = new Rectangle(left, nudY, nudWidth, this._redNud.Height);
            this._redLabel.Location = new Point(rightLabelX, _redNud.Top + (_redNud.Height - this._redLabel.Height) / 2);
            nudY = this._redNud.Bottom;

            this._greenNud.Bounds = new Rectangle(left, nudY + vMargin, nudWidth, this._greenNud.Height);
            this._greenLabel.Location = new Point(rightLabelX, _greenNud.Top + (_greenNud.Height - this._greenLabel.Height) / 2);
            nudY = this._greenNud.Bottom;

            this._blueNud.Bounds = new Rectangle(left, nudY + vMargin, nudWidth, this._blueNud.Height);
            this._blueLabel.Location = new Point(rightLabelX, _blueNud.Top + (_blueNud.Height - this._blueLabel.Height) / 2);
            nudY = this._blueNud.Bottom;

            this._hexLabel.Visible = this._showHex;
            this._hexNud.Visible = this._showHex;
            this._hexNud.Bounds = new Rectangle(left, nudY + Ui.vMargin, nudWidth, this._hexNud.Height);
            this._hexLabel.Location = new Point(rightLabelX, _hexNud.Top + (_hexNud.Height - this._hexLabel.Height) / 2);
            if (this._showHex) {
                nudY = this._hexNud.Bottom;
            }
            // The main reset button spans the red, green and blue rows; it resets RGB only.
            this._resetButton.Top = this._redNud.Top;
            this._resetButton.Height = this._blueNud.Bottom - this._redNud.Top;

            // This is the bottom of the last visible row: the hex row when shown, otherwise blue.
            nudsBottom = nudY;
            return rightLabelX - Ui.hMargin;
        }

        /// <summary>
        /// Fits the alpha slider, the square wheel and the saturation and value sliders left to
        /// right inside bounds, centering the group horizontally.
        /// </summary>
        private void LayoutWheelAndSliders(Rectangle bounds, int vPosRestricted)
        {
            this._alphaSlider.Visible = this._useAlpha;
            this._alphaSlider.Top = vPosRestricted;
            this._alphaSlider.Size = new Size(Ui.ScaleWidth(20), bounds.Bottom - vPosRestricted);

            // The wheel starts as a square as tall as the area.
            int side = bounds.Height;

            this._hsvSaturationSlider.Top = bounds.Top;
            this._hsvSaturationSlider.Size = new Size(Ui.ScaleWidth(20), bounds.Height);

            this._hsvValueSlider.Top = bounds.Top;
            this._hsvValueSlider.Size = new Size(Ui.ScaleWidth(20), bounds.Height);

            int allWidth = (this._useAlpha ? this._alphaSlider.Width + Ui.hMargin : 0) + side + Ui.hMargin
                + _hsvSaturationSlider.Width + Ui.hMargin + _hsvValueSlider.Width;
            // When the row is too wide only the wheel shrinks. Example without alpha, height 150,
            // sliders 20, hMargin 4: allWidth is 150 + 4 + 20 + 4 + 20 = 198; in a width of 180
            // the side drops by 18 to 132 and the group fills the width.
            if (allWidth > bounds.Width) {
                side -= (allWidth - bounds.Width);
                allWidth = bounds.Width;
            }
            int left = bounds.Left + (bounds.Width - allWidth) / 2;

            // The alpha slider is placed even when hidden; left moves past it only with alpha.
            this._alphaSlider.Left = left;
            if (this._useAlpha) left = this._alphaSlider.Right + Ui.hMargin;

            this._hsvColorWheel.Left = left;
            // Vertical centering matters once the side has shrunk below the area height.
            this._hsvColorWheel.Top = bounds.Top + (bounds.Height - side) / 2;
            this._hsvColorWheel.Size = new Size(side, side);

            this._hsvSaturationSlider.Left = this._hsvColorWheel.Right + Ui.hMargin;
            this._hsvValueSlider.Left = this._hsvSaturationSlider.Right + Ui.hMargin;
        }

        // Layout
        //================================================================================================================

        private void AResetButtonClick(object sender, EventArgs e)
        {
            // Keeps the current RGB and takes only the default's alpha.
            this.Value = Color.FromArgb(_defaultValue.A, this.Value);
        }

        private void ResetButtonClick(object sender, EventArgs e)
        {
            // Keeps the current alpha and takes the default's RGB.
            this.Value = Color.FromArgb(this.Value.A, this._defaultValue);
        }

        protected override void OnReset()
        {
            // Restores the whole default color, alpha included.
            this.Value = this._defaultValue;
        }

        /// <summary>
        /// Loads the color kept for the new mode: _anyValue for Any, or the stored Primary or
        /// Secondary. Writing Value under Primary or Secondary leaves _anyValue untouched, since
        /// SetValues copies only under Any.
        /// </summary>
        private void ComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            if (_comboBox.SelectedIndex == _selectAnyIndex) {
                this.Value = Color.FromArgb(_anyValue);
            }
            else if (_comboBox.SelectedIndex == _selectPrimaryIndex) {
                this.Value = Color.FromArgb(this.Primary);
            }
            else if (_comboBox.SelectedIndex == _selectSecondaryIndex) {
                this.Value = Color.FromArgb(this.Secondary);
            }

            // Only Any allows editing; in the other modes the wheel, sliders and channel boxes are
            // disabled while the swatch stays enabled.
            bool enableOverriden = _comboBox.SelectedIndex == _selectAnyIndex;
            this._hsvColorWheel.Enabled = enableOverriden;
            this._hsvSaturationSlider.Enabled = enableOverriden;
            this._hsvValueSlider.Enabled = enableOverriden;
            this._alphaSlider.Enabled = enableOverriden;
            this._colorRectangle.Enabled = true;
            this._redLabel.Enabled = enableOverriden;
            this._redNud.Enabled = enableOverriden;
            this._greenLabel.Enabled = enableOverriden;
            this._greenNud.Enabled = enableOverriden;
            this._blueLabel.Enabled = enableOverriden;
            this._blueNud.Enabled = enableOverriden;
            this._alphaLabel.Enabled = enableOverriden;
            this._alphaNud.Enabled = enableOverriden;
        }

        /// <summary>
        /// Every change handler follows this pattern: return if another handler is running, raise
        /// _changingStack, push the new color through SetPropertyValueFromHsv or
        /// SetPropertyValueFromArgb, lower the counter.
        /// </summary>
        private void HsvColorWheelColorChanged(object sender, EventArgs e)
        {
            if (this._changingStack != 0) return;
            ++this._changingStack;
            HsvColor hsv = this._hsvColorWheel.HsvColor;
            this.SetPropertyValueFromHsv(hsv);

            --this._changingStack;
        }

        private void HsvSaturationSlider_ValueChanged(object sender, Ui.IndexEventArgs ce)
        {
            if (this._changingStack != 0) return;
            ++this._changingStack;
            HsvColor hsv = this._hsvColorWheel.HsvColor;
            // Slider positions run 0 to 255 and HSV saturation 0 to 100, with integer division:
            // position 128 gives 12800 / 255 = 50, which maps back to 50 * 255 / 100 = 127.
            hsv.Saturation = (this._hsvSaturationSlider.Value * 100) / 255;
            this.SetPropertyValueFromHsv(hsv);

            --this._changingStack;
        }

        private void HsvValueSlider_ValueChanged(object sender, Ui.IndexEventArgs ce)
        {
            if (this._changingStack != 0) return;
            ++this._changingStack;
            HsvColor hsv = this._hsvColorWheel.HsvColor;
            // Same 0-255 to 0-100 mapping, here for the HSV value.
            hsv.Value = (this._hsvValueSlider.Value * 100) / 255;
            this.SetPropertyValueFromHsv(hsv);

            --this._changingStack;
        }

        private void AlphaSliderValueChanged(object sender, Ui.IndexEventArgs ce)
        {
            if (this._changingStack != 0) return;
            ++this._changingStack;
            // Takes alpha from the slider and RGB from the channel boxes.
            this.SetPropertyValueFromArgb(
                this._alphaSlider.Value, (int)this._redNud.Value, (int)this._greenNud.Value, (int)this._blueNud.Value);
            --this._changingStack;
        }

        private void RedNudValueChanged(object sender, EventArgs e)
        {
            if (this._changingStack != 0) return;
            ++this._changingStack;
            // The red, green and blue handlers each rebuild the full color from all four boxes, so
            // each also picks up the other boxes' current values.
            this.SetPropertyValueFromArgb((int)this._alphaNud.Value, (int)this._redNud.Value, (int)this._greenNud.Value, (int)this._blueNud.Value);
            --this._changingStack;
        }

        private void GreenNudValueChanged(object sender, EventArgs e)
        {
            if (this._changingStack != 0) return;
            ++this._changingStack;
            this.SetPropertyValueFromArgb((int)this._alphaNud.Value, (int)this._redNud.Value, (int)this._greenNud.Value, (int)this._blueNud.Value);
            --this._changingStack;
        }

        private void BlueNudValueChanged(object sender, EventArgs e)
        {
            if (this._changingStack != 0) return;
            ++this._changingStack;
            this.SetPropertyValueFromArgb((int)this._alphaNud.Value, (int)this._redNud.Value, (int)this._greenNud.Value, (int)this._blueNud.Value);
            --this._changingStack;
        }

        private void HexNud_ValueChanged(object sender, EventArgs e)
        {
            if (this._changingStack != 0) return;
            ++this._changingStack;
            // Splits the unsigned value into bytes. With alpha the top byte is the alpha, so
            // 0x80FF0000 gives alpha 0x80 and red 0xFF; without alpha the box holds six digits and
            // alpha comes from the alpha box.
            uint val = (uint)this._hexNud.Value;
            this.SetPropertyValueFromArgb(
                this._useAlpha ? (byte)(val >> 24) : (byte)this._alphaNud.Value,
                (byte)(val >> 16),
                (byte)(val >> 8),
                (byte)val);
            --this._changingStack;
        }

        private void AlphaNudValueChanged(object sender, EventArgs e)
        {
            if (this._changingStack != 0) return;
            ++this._changingStack;
            this.SetPropertyValueFromArgb((int)this._alphaNud.Value, (int)this._redNud.Value,
                                          (int)this._greenNud.Value, (int)this._blueNud.Value);
            --this._changingStack;
        }

        /// <summary>
        /// Fans a color out to every child control: channel boxes, wheel, slider positions and
        /// gradient ends. Each box is written only when it differs. Outside OnValueChanged it also
        /// writes Value, which on a change runs OnValueChanged and returns here with that counter
        /// raised.
        /// </summary>
        private void SetPropertyValueFromArgb(int alpha, int red, int green, int blue)
        {
            if (this._redNud.Value != red) this._redNud.Value = red;
            if (this._greenNud.Value != green) this._greenNud.Value = green;
            if (this._blueNud.Value != blue) this._blueNud.Value = blue;
            if (this._alphaNud.Value != alpha) this._alphaNud.Value = alpha;
            if (_inOnPropertyValueChanged == 0) {
                // Packs channels from high byte to low: (255, 16, 32, 48) gives 0xFF102030.
                int color = (alpha << 24) | (red << 16) | (green << 8) | blue;
                if (this.Value != Color.FromArgb(color)) {
                    this.Value = Color.FromArgb(color);
                }
            }
            // The wheel gets the HSV form of the RGB, and the slider positions scale percent to
            // 0-255: saturation 40 gives 40 * 255 / 100 = 102.
            RgbColor rgbColor = new RgbColor(red, green, blue);
            HsvColor hsvColor = rgbColor.ToHsv();
            this._hsvColorWheel.HsvColor = hsvColor;
            this._hsvSaturationSlider.Value = (hsvColor.Saturation * 255) / 100;
            // The saturation slider's ends are the same color at saturation 0 and 100, so its
            // gradient shows what moving it would give; the value slider does the same with value
            // 0 and 100.
            HsvColor gradientColor = hsvColor;
            gradientColor.Saturation = 0;
            HsvColor gradientColor2 = hsvColor;
            gradientColor2.Saturation = 100;
            this._hsvSaturationSlider.MinColor = gradientColor.ToColor();
            this._hsvSaturationSlider.MaxColor = gradientColor2.ToColor();
            this._hsvValueSlider.Value = (hsvColor.Value * 255) / 100;
            gradientColor = hsvColor;
            gradientColor.Value = 0;
            gradientColor2 = hsvColor;
            gradientColor2.Value = 100;
            this._hsvValueSlider.MinColor = gradientColor.ToColor();
            this._hsvValueSlider.MaxColor = gradientColor2.ToColor();
            this._alphaSlider.Value = alpha;
            // The alpha slider fades from fully transparent to opaque in the same RGB.
            this._alphaSlider.MinColor = Color.FromArgb(0, red, green, blue);
            this._alphaSlider.MaxColor = Color.FromArgb(0xFF, red, green, blue);
        }

        /// <summary>
        /// Applies an HSV color from the wheel or sliders, keeping the alpha box's alpha. The ARGB
        /// fan-out sets the wheel from an RGB-to-HSV round trip, so the exact input HSV is written
        /// back and the sliders recomputed from it; a hue the round trip cannot keep, as for a
        /// gray, is not lost.
        /// </summary>
        private void SetPropertyValueFromHsv(HsvColor hsv)
        {
            try {
                RgbColor rgbColor = hsv.ToRgb();
                this.SetPropertyValueFromArgb((int)this._alphaNud.Value, rgbColor.Red, rgbColor.Green, rgbColor.Blue);

                if (_hsvColorWheel.HsvColor != hsv) {
                    _hsvColorWheel.HsvColor = hsv;
                }

                this._hsvSaturationSlider.Value = hsv.Saturation * 255 / 100;
                var hsColor = hsv;
                hsColor.Saturation = 0;
                HsvColor hsColor2 = hsv;
                hsColor2.Saturation = 100;
                this._hsvSaturationSlider.MinColor = hsColor.ToColor();
                this._hsvSaturationSlider.MaxColor = hsColor2.ToColor();
                this._hsvValueSlider.Value = hsv.Value * 255 / 100;
                hsColor = hsv;
                hsColor.Value = 0;
                hsColor2 = hsv;
                hsColor2.Value = 100;
                this._hsvValueSlider.MinColor = hsColor.ToColor();
                this._hsvValueSlider.MaxColor = hsColor2.ToColor();
                this._alphaSlider.Value = (int)this._alphaNud.Value;
                this._alphaSlider.MinColor = Color.FromArgb(0, rgbColor.Red, rgbColor.Green, rgbColor.Blue);
                this._alphaSlider.MaxColor = Color.FromArgb(0xFF, rgbColor.Red, rgbColor.Green, rgbColor.Blue);
            }
            finally {
                // Repaints the control even when a conversion or assignment throws.
                this.Refresh();
            }
        }

        /// <summary>
        /// Splits the new value into channels, fans them out with _inOnPropertyValueChanged raised
        /// so child updates cannot write back into _value, then updates the swatch and hex box. The
        /// counter is lowered in finally, and only afterwards does the base class raise its
        /// notification.
        /// </summary>
        protected override void OnValueChanged()
        {
            ++this._inOnPropertyValueChanged;
            try {
                int value = this.Value.ToArgb();
                // Each shift is masked with 0xFF, so a negative int, meaning any alpha of 0x80 or
                // more, still yields channels of 0 to 255.
                int alpha = (value >> 24) & 0xFF;
                int red = (value >> 16) & 0xFF;
                int green = (value >> 8) & 0xFF;
                int blue = (value) & 0xFF;
                this.SetPropertyValueFromArgb(alpha, red, green, blue);
                this._colorRectangle.RectangleColor = Color.FromArgb(alpha, red, green, blue);
                // Without alpha only the low 24 bits go to the hex box: 0xFF102030 shows as
                // 102030.
                this._hexNud.Value = (decimal)(uint)(this._useAlpha ? value : value & RequiredMaxRGB);
            }
            finally {
                --this._inOnPropertyValueChanged;
            }
            base.OnValueChanged();
        }

        public override void OptionDefaultToValues(OptionDictionary values)
        {
            // Uses the same keys that OptionToValues writes and ValuesToOption reads.
            values[Id + ".Color"] = this._defaultValue.ToArgb();
            values[Id + ".ColorSelect"] = OptionControls.ColorSelect.Any;
        }

        public override void OptionToValues(OptionDictionary values)
        {
            values[this.Id + ".Color"] = this.Value.ToArgb();
            // Stores the color as a boxed int and the mode as a ColorSelect; the getter throws if
            // no combo entry is selected.
            values[this.Id + ".ColorSelect"] = this.ColorSelect;
        }

        public override void ValuesToOption(OptionDictionary values)
        {
            object value;
            // Loads the color first, then the mode; a missing key falls back to the default color
            // or to Any. A change of mode reloads the color kept for it through the combo handler,
            // so under Any the color is read from values once more; under Primary or Secondary the
            // stored color stands.
            this.Value = values.TryGetValue(this.Id + ".Color", out value) ? Color.FromArgb((int)value) : this._defaultValue;
            this.ColorSelect = values.TryGetValue(this.Id + ".ColorSelect", out value)
                                          ? (ColorSelect)(ColorSelect)value : OptionControls.ColorSelect.Any;
            if (this.ColorSelect == OptionControls.ColorSelect.Any)
                this.Value = values.TryGetValue(this.Id + ".Color", out value) ? Color.FromArgb((int)value) : this._defaultValue;
        }

        public static Color GetOptionValue(Enum optId, OptionDictionary values)
        {
            // Reads a saved color without a control, by the optId name plus ".Color"; the entry
            // must be the boxed int that OptionToValues or OptionDefaultToValues writes.
            return Color.FromArgb((int)values[optId.ToString() + ".Color"]);
        }

        public static int GetOptionColorSelect(Enum optId, OptionDictionary values)
        {
            // Reads the saved mode by the optId name plus ".ColorSelect" and unboxes it as an int.
            return (int)values[optId.ToString() + ".ColorSelect"];
        }
    }
}
