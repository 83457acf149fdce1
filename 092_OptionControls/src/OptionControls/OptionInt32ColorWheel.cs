/*
 * Edits one 32-bit ARGB color option through linked inputs: an HSV wheel, vertical saturation,
 * value and alpha gradient sliders, and red, green, blue and alpha numeric boxes, plus a selector
 * that switches between a freely edited color and the stored primary and secondary colors. The
 * wheel, slider and numeric-box handlers all end in SetPropertyValueFromArgb, with HSV edits going
 * through SetPropertyValueFromHsv first; it syncs every other input and writes Value. SetValues
 * stores the int and calls OnValueChanged, which pushes the stored color back into the inputs. Two
 * counters stop the event echoes this causes: _changingStack makes input handlers ignore events
 * raised while another update runs, and _inOnPropertyValueChanged stops the sync pass from writing
 * Value again. The color and the selection are saved to an option dictionary under the option id
 * plus ".Color" and ".ColorSelect".
 */
using ControlExtensions;
using PaintDotNet;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace OptionControls
{
    public sealed class OptionInt32ColorWheel : OptionControl
    {
        /// <summary>
        /// The constructor accepts only these ranges: 0 to 0xFFFFFF selects RGB mode, and 0 to
        /// RequiredMaxARGB selects ARGB mode.
        /// </summary>
        private const int RequiredMin = 0;
        private readonly static int RequiredMaxRGB = 0xFFFFFF;
        /// <summary>
        /// All 32 bits set, which is -1 as an int. A max of -1 is how the constructor recognizes
        /// alpha mode.
        /// </summary>
        private readonly static int RequiredMaxARGB = unchecked((int)0xFFFFFFFF);

        private readonly ComboBox _comboBox;

        private readonly ControlColorRectangle _colorRectangle;
        private readonly ControlColorWheel _hsvColorWheel;

        private readonly ControlColorGradient _saturationSlider;
        private readonly ControlColorGradient _valueSlider;
        private readonly ControlColorGradient _alphaSlider;

        private readonly Label _alphaLabel;
        private readonly ControlNumericUpDown _alphaNud;
        private readonly Button _aResetButton;

        private readonly Label _redLabel;
        private readonly ControlNumericUpDown _redNud;

        private readonly Label _greenLabel;
        private readonly ControlNumericUpDown _greenNud;

        private readonly Label _blueLabel;
        private readonly ControlNumericUpDown _blueNud;

        private readonly Button _resetButton;

        private readonly bool _useAlpha;

        /// <summary>
        /// lShrink is subtracted from the selector's left inset and width in OnLayout. While it is
        /// 0, the constructor also gives the label the System flat style.
        /// </summary>
        private int lShrink = 0;

        /// <summary>
        /// The color kept for the Any entry. SetValues updates it only while Any is selected, so
        /// loading the primary or secondary color does not overwrite it, and switching back to Any
        /// restores it.
        /// </summary>
        private int _anyValue;
        private int _value;
        private int _defaultValue;

        private int _minValue;
        private int _maxValue;

        /// <summary>
        /// Flag set of the selector entries that are offered. The ColorSelectSet setter only
        /// accepts values made of the low three bits.
        /// </summary>
        private ColorSelect _colorSelectSet;

        private int _primaryValue;
        /// <summary>
        /// Starts with all bits set, which Color.FromArgb reads as opaque white. _primaryValue
        /// starts at 0, which is transparent black.
        /// </summary>
        private int _secondaryValue = unchecked((int)0xFFFFFFFF);

        /// <summary>
        /// Positions of the entries in _comboBox. SetupComboBox sets an index to int.MinValue when
        /// its entry is absent.
        /// </summary>
        private int _selectAnyIndex;
        private int _selectPrimaryIndex;
        private int _selectSecondaryIndex;

        /// <summary>
        /// Greater than zero while an input handler is running. All input handlers return at once
        /// while it is set, so control updates made during a sync do not start a second sync.
        /// </summary>
        private int _changingStack;
        /// <summary>
        /// Greater than zero while OnValueChanged is syncing the inputs. SetPropertyValueFromArgb
        /// checks it so that it does not write Value back during that pass.
        /// </summary>
        private int _inOnPropertyValueChanged;

        /// <summary>
        /// Single entry point for storing the color. It returns true and raises OnValueChanged only
        /// when the stored int actually changes.
        /// </summary>
        public bool SetValues(int value)
        {
            bool anyChanged = false;

            // In RGB mode, the stored color is always opaque. For example, 0x00123456 is stored as
            // 0xFF123456.
            if (!_useAlpha)
            {
                // Set Alpha to 0xff
                value |= unchecked((int)0xff000000);
            }

            // This runs before the equality check, so the Any color is remembered even when the
            // value is unchanged.
            if (_comboBox.SelectedIndex == _selectAnyIndex)
            {
                _anyValue = value;
            }

            if (value != _value)
            {
                _value = value;
                anyChanged = true;
            }

            if (anyChanged)
            {
                OnValueChanged();
            }

            return anyChanged;
        }

        /// <summary>
        /// Exposes the stored int as a Color. Setting it goes through SetValues, so the alpha rule
        /// and change notification apply.
        /// </summary>
        public Color Value
        {
            get
            {
                return Color.FromArgb(_value);
            }

            set
            {
                SetValues(value.ToArgb());
            }
        }

        public int Argb
        {
            get { return _value; }
            set { SetValues(value); }
        }

        /// <summary>
        /// Rebuilds the selector from the allowed set, in the fixed order Any, Primary, Secondary.
        /// An index field for an entry that does not exist is set to a value no selection can have.
        /// </summary>
        private void SetupComboBox()
        {
            // SelectedIndex is -1 or a valid position and never equals int.MinValue, so an absent
            // entry can never match.
            _selectAnyIndex = int.MinValue;
            _selectPrimaryIndex = int.MinValue;
            _selectSecondaryIndex = int.MinValue;

            _comboBox.Items.Clear();

            if ((_colorSelectSet & OptionControls.ColorSelect.Any) != 0)
            {
                _comboBox.Items.Add(Ui.MapKeyToText("ColorWheel.Select.Any"));
                _selectAnyIndex = _comboBox.Items.Count - 1;
            }

            if ((_colorSelectSet & OptionControls.ColorSelect.Primary) != 0)
            {
                _comboBox.Items.Add(Ui.MapKeyToText("ColorWheel.Select.Primary"));
                _selectPrimaryIndex = _comboBox.Items.Count - 1;
            }

            if ((_colorSelectSet & OptionControls.ColorSelect.Secondary) != 0)
            {
                _comboBox.Items.Add(Ui.MapKeyToText("ColorWheel.SelectSecondary"));
                _selectSecondaryIndex = _comboBox.Items.Count - 1;
            }

            // With only one entry, such as Any alone, the selector is hidden. OnLayout then
            // narrows its column to the color rectangle's width.
            _comboBox.Visible = (_comboBox.Items.Count > 1);
        }

        public OptionControls.ColorSelect ColorSelectSet
        {
            get { return _colorSelectSet; }
            set
            {
                // Rejects an empty set and any bit outside the low three. For example, 0 and 8
                // both throw.
                if ((value & (ColorSelect)7) == 0 ||
                    (value & ~(ColorSelect)7) != 0)
                {
                    throw new ArgumentException(Id + ": Bad ColorSelect value! " + value);
                }

                // The selector is rebuilt and layout rerun only on an actual change. This lets the
                // constructor's first assignment from the zero default take effect.
                if (value != _colorSelectSet)
                {
                    _colorSelectSet = value;
                    SetupComboBox();
                    this.PerformLayout();
                }
            }
        }

        public OptionControls.ColorSelect ColorSelect
        {
            // Any is tested first. An index field for an option that is not in the set never
            // matches a selection.
            get
            {
                if (_comboBox.SelectedIndex == _selectAnyIndex)
                {
                    return OptionControls.ColorSelect.Any;
                }
                else if (_comboBox.SelectedIndex == _selectPrimaryIndex)
                {
                    return OptionControls.ColorSelect.Primary;
                }
                else if (_comboBox.SelectedIndex == _selectSecondaryIndex)
                {
                    return OptionControls.ColorSelect.Secondary;
                }

                // Reached when no entry is selected, that is, index -1, which none of the index
                // fields can equal.
                throw new Exception(Id + ": ColorSelect: Bad ComboBox index");
            }

            set
            {
                // A value must share at least one bit with the allowed set. A combined value that
                // passes this check still throws in the switch below, because only single entries
                // have a case.
                if ((ColorSelectSet & value) == 0)
                {
                    throw new Exception(Id + ": ColorSelect value is not in ColorSelectSet!");
                }

                switch (value)
                {
                    case ColorSelect.Any:
                        _comboBox.SelectedIndex = _selectAnyIndex;
                        break;

                    case ColorSelect.Primary:
                        _comboBox.SelectedIndex = _selectPrimaryIndex;
                        break;

                    case ColorSelect.Secondary:
                        _comboBox.SelectedIndex = _selectSecondaryIndex;
                        break;

                    default:
                        throw new Exception(Id + ": Bad ColorSelect value " + value);
                }
            }
        }

        /// <summary>
        /// Storing a primary color does not change the shown color. The color is read from here
        /// only when the selector index changes to the Primary entry.
        /// </summary>
        public int Primary
        {
            get { return _primaryValue; }
            set
            {
                if ((ColorSelectSet & (OptionControls.ColorSelect.Primary)) == 0)
                {
                    throw new ArgumentException(Id + ": ColorSelect does not allow primary!");
                }
                _primaryValue = value;
            }
        }

        public int Secondary
        {
            get { return _secondaryValue; }
            set
            {
                if ((ColorSelectSet & (OptionControls.ColorSelect.Secondary)) == 0)
                {
                    throw new ArgumentException(Id + ": ColorSelect does not allow secondary!");
                }
                _secondaryValue = value;
            }
        }

        public OptionInt32ColorWheel(Enum optId, OptionContext optContext)
            : this(optId, optContext, 0)
        {
        }

        /// <summary>
        /// The default range is 0 to 0xFFFFFF, so a control built this way is in RGB mode with
        /// forced opaque alpha.
        /// </summary>
        public OptionInt32ColorWheel(Enum optId, OptionContext optContext, int defaultValue)
            : this(optId, optContext, defaultValue, 0, 0x00ffffff)
        {
        }

        public OptionInt32ColorWheel(Enum optId, OptionContext optContext, int defaultValue, int minValue, int maxValue, bool readOnly)
            : this(optId, optContext, defaultValue, minValue, maxValue)
        {
            this.ReadOnly = readOnly;
        }

        /// <summary>
        /// Returns the default color as an ARGB int. For example, Color.Black gives 0xFF000000.
        /// </summary>
        private static int CstDefaultValue(ColorSelectType cst, Color defaultColor)
        {
            return defaultColor.ToArgb();
        }

        private static int CstMinValue(ColorSelectType cst)
        {
            return 0;
        }

        /// <summary>
        /// AlphaHsvRgb is the only type that gives the ARGB maximum (-1). Every other type gives
        /// the RGB maximum and therefore RGB mode.
        /// </summary>
        private static int CstMaxValue(ColorSelectType cst)
        {
            switch (cst)
            {
                case ColorSelectType.HsvRgb:
                    return RequiredMaxRGB;

                case ColorSelectType.AlphaHsvRgb:
                    return RequiredMaxARGB;

                default:
                    return RequiredMaxRGB;
            }
        }

        public OptionInt32ColorWheel(Enum optId, OptionContext optContext, ColorSelectType cst)
            : this(optId, optContext, CstDefaultValue(cst, Color.Black), CstMinValue(cst), CstMaxValue(cst))
        {
        }

        public OptionInt32ColorWheel(Enum optId, OptionContext optContext, ColorSelectType cst, Color defaultColor)
            : this(optId, optContext, CstDefaultValue(cst, defaultColor), CstMinValue(cst), CstMaxValue(cst))
        {
        }

        /// <summary>
        /// Builds and wires all child controls with layout suspended. The order matters: the
        /// selector handler is subscribed before the selection is set, and the default color is
        /// applied last, so that all inputs are synced before layout resumes.
        /// </summary>
        public OptionInt32ColorWheel(Enum optId, OptionContext optContext, int defaultValue, int minValue, int maxValue)
            : base(optId, optContext)
        {
            // For example, maxValue 0xFFFF or minValue 1 throws here, before any child control
            // exists.
            if (minValue != RequiredMin ||
                (maxValue != RequiredMaxRGB && maxValue != RequiredMaxARGB))
            {
                throw new ArgumentException(Id + ": The only ranges allowed for this control are [" +
                    RequiredMin + ", " + RequiredMaxRGB + "]  and [" + RequiredMin + ", " + RequiredMaxARGB + "]");
            }

            _useAlpha = (maxValue == RequiredMaxARGB);

            _defaultValue = defaultValue;

            _minValue = minValue;
            _maxValue = maxValue;

            this.SuspendLayout();

            if (lShrink == 0)
            {
                _labelControl.FlatStyle = FlatStyle.System;
            }

            {
                ComboBox comboBox;
                comboBox = new ComboBox();
                comboBox.Name = "colorComboBox";
                comboBox.FlatStyle = FlatStyle.System;
                comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                _comboBox = comboBox;
            }
            // At this point _colorSelectSet is still zero, so this leaves the selector empty. The
            // real entries are built when ColorSelectSet is assigned further down.
            SetupComboBox();

            {
                ControlColorRectangle cr;

                cr = new ControlColorRectangle();
                cr.Name = "colorRectangle";
                cr.TabStop = false;
                _colorRectangle = cr;
            }

            {
                ControlColorWheel cw;

                cw = new ControlColorWheel();
                cw.Name = "hsvColorWheel";
                _hsvColorWheel = cw;
            }
            // Each input's change event is routed to a handler that starts with the _changingStack
            // check.
            _hsvColorWheel.ColorChanged += new EventHandler(this.HsvColorWheelColorChanged);
            _hsvColorWheel.TabStop = false;
            ToolTip.SetToolTip(_hsvColorWheel, Ui.MapKeyToText("Color.HsvHueAndSaturation"));

            {
                ControlColorGradient cg;

                cg = new ControlColorGradient();
                cg.Name = "saturationSlider";
                cg.Orientation = Orientation.Vertical;
                _saturationSlider = cg;
            }
            _saturationSlider.ValueChanged += new Ui.IndexEventHandler(SaturationSliderValueChanged);
            _saturationSlider.TabStop = false;
            ToolTip.SetToolTip(_saturationSlider, Ui.MapKeyToText("Color.HsvSaturation"));

            {
                ControlColorGradient cg;

                cg = new ControlColorGradient();
                cg.Name = "valueSlider";
                cg.Orientation = Orientation.Vertical;
                _valueSlider = cg;
            }
            _valueSlider.ValueChanged += new Ui.IndexEventHandler(ValueSliderValueChanged);
            _valueSlider.TabStop = false;
            ToolTip.SetToolTip(_valueSlider, Ui.MapKeyToText("Color.HsvValue"));

            {
                ControlColorGradient cg;

                cg = new ControlColorGradient();
                cg.Name = "alphaSlider";
                cg.Orientation = Orientation.Vertical;
                _alphaSlider = cg;
            }
            _alphaSlider.ValueChanged += new Ui.IndexEventHandler(AlphaSliderValueChanged);
            _alphaSlider.TabStop = false;
            // Removes the ampersand mnemonic marker from the shared "Alpha" text, because a
            // tooltip would show it literally.
            ToolTip.SetToolTip(_alphaSlider, Ui.MapKeyToText("Alpha").Replace("&", ""));

            {
                Label label;

                label = new Label();
                label.Name = "redLabel";
                label.AutoSize = true;
                label.Text = Ui.MapKeyToText("ColorWheel.Label.Red");
                _redLabel = label;
            }

            {
                ControlNumericUpDown cnud;

                cnud = new ControlNumericUpDown();
                cnud.Name = "redNud";
                // Each numeric box covers one 8-bit channel, 0 to 255, which matches the shifts
                // used to build and split the ARGB int.
                cnud.Minimum = new decimal(0);
                cnud.Maximum = new decimal(255);
                cnud.TextAlign = HorizontalAlignment.Right;
                _redNud = cnud;
            }
            _redNud.ValueChanged += new EventHandler(this.RedNudValueChanged);

            {
                Label label;

                label = new Label();
                label.Name = "greenLabel";
                label.AutoSize = true;
                label.Text = Ui.MapKeyToText("ColorWheel.Label.Green");
                _greenLabel = label;
            }

            {
                ControlNumericUpDown cnud;

                cnud = new ControlNumericUpDown();
                cnud.Name = "greenNud";
                cnud.Minimum = new decimal(0);
                cnud.Maximum = new decimal(255);
                cnud.TextAlign = HorizontalAlignment.Right;
                _greenNud = cnud;
            }
            _greenNud.ValueChanged += new EventHandler(this.GreenNudValueChanged);

            {
                Label label;

                label = new Label();
                label.Name = "blueLabel";
                label.AutoSize = true;
                label.Text = Ui.MapKeyToText("ColorWheel.Label.Blue");
                _blueLabel = label;
            }

            {
                ControlNumericUpDown cnud;

                cnud = new ControlNumericUpDown();
                cnud.Name = "blueNud";
                cnud.Minimum = new decimal(0);
                cnud.Maximum = new decimal(255);
                cnud.TextAlign = HorizontalAlignment.Right;
                _blueNud = cnud;
            }
            _blueNud.ValueChanged += new EventHandler(this.BlueNudValueChanged);

            {
                Label label;

                label = new Label();
                label.Name = "alphaLabel";
                label.AutoSize = true;
                label.Text = Ui.MapKeyToText("ColorWheel.Label.Alpha");
                _alphaLabel = label;
            }

            {
                ControlNumericUpDown cnud;

                cnud = new ControlNumericUpDown();
                cnud.Name = "alphaNud";
                cnud.Minimum = new decimal(0);
                cnud.Maximum = new decimal(255);
                cnud.TextAlign = HorizontalAlignment.Right;
                _alphaNud = cnud;
            }
            _alphaNud.ValueChanged += new EventHandler(this.AlphaNudValueChanged);

            // The alpha reset button restores only the default alpha, and the main reset button
            // restores only the default RGB. See AResetButtonClick and ResetButtonClick.
            _aResetButton = CreateResetButton(new EventHandler(this.AResetButtonClick));
            _resetButton = CreateResetButton(new EventHandler(this.ResetButtonClick));

            _resetButton.Width = 1;
            _resetButton.Visible = true;

            // The order of this array sets the order of the controls in the Controls collection.
            this.Controls.AddRange(new Control[]
            {
                _displayNameControl,
                _labelControl,
                _comboBox,
                _hsvColorWheel,
                _saturationSlider,
                _valueSlider,
                _alphaSlider,
                _colorRectangle,
                _alphaLabel,
                _alphaNud,
                _aResetButton,
                _redLabel,
                _redNud,
                _greenLabel,
                _greenNud,
                _blueLabel,
                _blueNud,
                _resetButton,
                _descriptionControl
            });

            // This is subscribed before ColorSelect is assigned below. The selection change
            // therefore runs the handler, which sets the enabled states and loads _anyValue.
            _comboBox.SelectedIndexChanged += new EventHandler(this.ComboBoxSelectedIndexChanged);

            // Because _colorSelectSet starts at zero, this assignment counts as a change and
            // builds the selector with the single Any entry, which is then hidden.
            ColorSelectSet = ColorSelect.Any;
            this.ColorSelect = ColorSelect.Any;

            // SetValues raises OnValueChanged only on a change. If the default equals the current
            // int, for example 0 in ARGB mode, the sync is forced here, so the inputs never stay
            // unsynced.
            if (!SetValues(_defaultValue))
            {
                OnValueChanged();
            }

            // Passing false defers the layout pass instead of running it now.
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Lays the control out as three columns. The label and selector are on the left, the
        /// numeric boxes and reset buttons are on the right (placed by LayoutNuds), and the wheel
        /// group is centered in the space between them. The wheel group is the optional color
        /// rectangle, the optional alpha slider, the wheel, and the saturation and value sliders.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            int vPos = LayoutBegin();
            int left = LayoutIndent();

            int width = this.ClientSize.Width;

            Size rectSize = Ui.ScaleSize(new Size(28, 28));

            bool noLabel = string.IsNullOrEmpty(_labelControl.Text);
            // The label is measured against the remaining width and then widened to at least
            // Ui.baseLabelWidth. An empty label takes no space.
            Size labelSize = (noLabel) ? (new Size(0, 0)) : (_labelControl.GetPreferredSize(new Size(width - left, 1)));

            if (!noLabel && labelSize.Width < Ui.baseLabelWidth)
            {
                labelSize.Width = Ui.baseLabelWidth;
            }
            _labelControl.Bounds = new Rectangle(new Point(left, vPos), labelSize);

            int lTop = (noLabel) ? (vPos) : (_labelControl.Bottom + Ui.vMargin);

            _comboBox.Location = new Point(left + lShrink, lTop);
            // A visible selector gets the standard label width. A hidden one keeps a column as
            // wide as the color rectangle.
            _comboBox.Width = ((_comboBox.Visible) ? (Ui.baseLabelWidth) : (rectSize.Width)) - lShrink;
            _comboBox.PerformLayout();

            // bTop is where the space below the selector begins. The color rectangle is centered
            // in that space when the property-based look is off.
            int bTop = (_comboBox.Visible) ? (_comboBox.Bottom + Ui.hMargin) : (vPos);

            // From here on, width holds the left edge of the numeric-box column, minus a margin,
            // and not the client width.
            width = LayoutNuds(vPos);

            int rightEdge = width;
            // rightPool is the horizontal space left between the selector column and the
            // numeric-box column.
            int wheelLeft = _comboBox.Right + Ui.hMargin;
            int rightPool = rightEdge - wheelLeft;

            int wheelTop = vPos;
            int bottom;
            bottom = _resetButton.Bottom;
            // The wheel group is as tall as the distance from the top to the bottom of the main
            // reset button, which LayoutNuds stretches down to the blue row.
            int wheelHeight = bottom - wheelTop;

            _alphaSlider.Visible = _useAlpha;
            _alphaSlider.Top = vPos;
            _alphaSlider.Size = new Size(Ui.ScaleWidth(20), wheelHeight);

            // this value is a square edge length of the wheel
            int wheelSize = wheelHeight;

            _saturationSlider.Top = vPos;
            _saturationSlider.Size = new Size(Ui.ScaleWidth(20), wheelHeight);

            _valueSlider.Top = vPos;
            _valueSlider.Size = new Size(Ui.ScaleWidth(20), wheelHeight);

            // this value is the total width of all controls that must fit in rightPool:
            //     [colorRectangleOrMargin] [alphaSliderAndMarginOrNothing] wheel margin saturation margin value
            int totalWidth = ((Ui.propertyBasedLook) ? (rectSize.Width + Ui.hMargin) : (0)) +
                             ((_useAlpha) ? (_alphaSlider.Width + Ui.hMargin) : (0)) + wheelSize + Ui.hMargin +
                             _saturationSlider.Width + Ui.hMargin + _valueSlider.Width;

            // If the group is too wide, only the wheel shrinks. For example, with rightPool 180, a
            // wheel of 150, sliders of 20, a margin of 5, no alpha and no rectangle, the total is
            // 200, so the wheel becomes 130 and the total becomes 180.
            if (totalWidth > rightPool)
            {
                wheelSize -= (totalWidth - rightPool);
                totalWidth = rightPool;
            }

            // center the wheel area within the remaining space
            int excessWidth_2 = (rightPool - totalWidth) / 2;
            // Any spare width is split in half. For example, a rightPool of 220 and a total of 200
            // move the group 10 pixels to the right.
            int wheelMostLeft = wheelLeft + excessWidth_2;

            if (Ui.propertyBasedLook)
            {
                _colorRectangle.Left = wheelMostLeft;
                wheelMostLeft = _colorRectangle.Right + Ui.hMargin;
            }
            else
            {
                // Without the property-based look, the color rectangle sits centered under the
                // selector, halfway between bTop and the bottom of the group.
                _colorRectangle.Bounds = new Rectangle(_comboBox.Left + ((_comboBox.Width - rectSize.Width) / 2),
                    _colorRectangle.Top = bTop + ((bottom - bTop - rectSize.Height) / 2),
                    rectSize.Width, rectSize.Height);
            }

            // The alpha slider is placed even when hidden. The wheel only moves past it in alpha
            // mode.
            _alphaSlider.Left = wheelMostLeft;

            if (_useAlpha)
            {
                wheelMostLeft = _alphaSlider.Right + Ui.hMargin;
            }

            _hsvColorWheel.Left = wheelMostLeft;
            // The wheel is square and may be shorter than the group after shrinking, so it is
            // centered vertically within the group's height.
            _hsvColorWheel.Top = wheelTop + ((bottom - wheelTop - wheelSize) / 2);
            _hsvColorWheel.Size = new Size(wheelSize, wheelSize);

            _saturationSlider.Left = _hsvColorWheel.Right + Ui.hMargin;
            _valueSlider.Left = _saturationSlider.Right + Ui.hMargin;

            LayoutEnd(bottom);

            base.OnLayout(e);
        }

        /// <summary>
        /// Places the alpha row (alpha mode only) and the red, green and blue rows of numeric boxes
        /// to the left of the reset buttons. It returns the x position that limits the wheel group
        /// on the right.
        /// </summary>
        private int LayoutNuds(int vPos)
        {
            // A hidden reset button is sized to zero, and its position is then taken from
            // LayoutResetButton.
            _resetButton.Visible = OptionShowResetButton();

            if (_resetButton.Visible)
            {
                _resetButton.PerformLayout();
            }
            else
            {
                _resetButton.Size = new Size(0, 0);
            }

            int vMargin = Ui.vMargin;
            int nudWidth = Ui.ScaleWidth(50);

            int resetLeft = LayoutResetButton(_resetButton, vPos);

            // Numeric boxes end where the reset buttons begin. Labels are placed at resetLeft
            // minus Ui.baseNudWidth.
            int left = resetLeft - nudWidth;
            int top = vPos;

            int right = resetLeft - Ui.baseNudWidth;

            _alphaLabel.Visible = _useAlpha;
            _alphaNud.Visible = _useAlpha;

            _alphaNud.Bounds = new Rectangle(left, top, nudWidth, _alphaNud.Height);
            _alphaLabel.Location = new Point(right, _alphaNud.Top + ((_alphaNud.Height - _alphaLabel.Height) / 2));

            // The red row starts below the alpha row only in alpha mode. Otherwise it takes the
            // alpha row's top, and the alpha row is hidden.
            if (_useAlpha)
            {
                top = _alphaNud.Bottom + Ui.hMargin;
            }

            // The return value is not needed here. Only the top and height are then matched to the
            // alpha row.
            LayoutResetButton(_aResetButton, vPos);

            _aResetButton.Visible = _useAlpha;
            _aResetButton.Top = _alphaNud.Top;
            _aResetButton.Height = _alphaNud.Height;

            _redNud.Bounds = new Rectangle(left, top, nudWidth, _redNud.Height);
            _redLabel.Location = new Point(right, _redNud.Top + ((_redNud.Height - _redLabel.Height) / 2));

            top = _redNud.Bottom + vMargin;

            _greenNud.Bounds = new Rectangle(left, top, nudWidth, _greenNud.Height);
            _greenLabel.Location = new Point(right, _greenNud.Top + ((_greenNud.Height - _greenLabel.Height) / 2));

            top = _greenNud.Bottom + vMargin;

            _blueNud.Bounds = new Rectangle(left, top, nudWidth, _blueNud.Height);
            _blueLabel.Location = new Point(right, _blueNud.Top + ((_blueNud.Height - _blueLabel.Height) / 2));

            top = _blueNud.Bottom;

            // The main reset button spans the red, green and blue rows, from the top of the red
            // box to the bottom of the blue box.
            _resetButton.Top = _redNud.Top;
            _resetButton.Height = top - _redNud.Top;

            // Everything left of this x value is free for the selector and the wheel group.
            return right - Ui.hMargin;
        }

        /// <summary>
        /// Combines the default's alpha byte with the current RGB. For example, a default of
        /// 0x80FFFFFF and a current color of 0xFF102030 give 0x80102030.
        /// </summary>
        private void AResetButtonClick(object sender, EventArgs e)
        {
            Value = Color.FromArgb(Color.FromArgb(_defaultValue).A, Value);
        }

        /// <summary>
        /// Keeps the current alpha and takes the RGB from the default.
        /// </summary>
        private void ResetButtonClick(object sender, EventArgs e)
        {
            Value = Color.FromArgb(Value.A, Color.FromArgb(_defaultValue));
        }

        protected override void OnReset()
        {
            Value = Color.FromArgb(_defaultValue);
        }

        /// <summary>
        /// Loads the color for the newly selected entry. Values set while Primary or Secondary is
        /// selected skip the _anyValue update in SetValues, so the free color is preserved. Only
        /// the Any entry leaves the color inputs editable.
        /// </summary>
        private void ComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            if (_comboBox.SelectedIndex == _selectAnyIndex)
            {
                Value = Color.FromArgb(_anyValue);
            }
            else if (_comboBox.SelectedIndex == _selectPrimaryIndex)
            {
                Value = Color.FromArgb(Primary);
            }
            else if (_comboBox.SelectedIndex == _selectSecondaryIndex)
            {
                Value = Color.FromArgb(Secondary);
            }

            bool isAny = (_comboBox.SelectedIndex == _selectAnyIndex);

            _hsvColorWheel.Enabled = isAny;
            _saturationSlider.Enabled = isAny;
            _valueSlider.Enabled = isAny;
            _alphaSlider.Enabled = isAny;

            // The color rectangle stays enabled for every entry.
            _colorRectangle.Enabled = true;

            _redLabel.Enabled = isAny;
            _redNud.Enabled = isAny;
            _greenLabel.Enabled = isAny;
            _greenNud.Enabled = isAny;
            _blueLabel.Enabled = isAny;
            _blueNud.Enabled = isAny;
            _alphaLabel.Enabled = isAny;
            _alphaNud.Enabled = isAny;
        }

        private void HsvColorWheelColorChanged(object sender, EventArgs e)
        {
            // Skips events raised by another handler's sync, for example the wheel's ColorChanged
            // when SetPropertyValueFromArgb sets HsvColor.
            if (_changingStack > 0)
            {
                return;
            }

            _changingStack++;
            // use alpha and rgb from nud controls and use hue, saturation, and value
            HsvColor hsv = _hsvColorWheel.HsvColor;
            SetPropertyValueFromHsv(hsv);
            _changingStack--;
        }

        private void SaturationSliderValueChanged(object sender, Ui.IndexEventArgs ce)
        {
            if (_changingStack > 0)
            {
                return;
            }

            _changingStack++;
            // use alpha, hue and value from current values and use saturation from slider
            HsvColor hsv = _hsvColorWheel.HsvColor;
            // Maps the slider's 0–255 range to HSV's 0–100 with integer division. For example, 128
            // gives 50, and SetPropertyValueFromHsv maps 50 back to 127.
            hsv.Saturation = (_saturationSlider.Value * 100 / 255);
            SetPropertyValueFromHsv(hsv);
            _changingStack--;
        }

        private void ValueSliderValueChanged(object sender, Ui.IndexEventArgs ce)
        {
            if (_changingStack > 0)
            {
                return;
            }

            _changingStack++;
            // use alpha and hue from current values, saturation from the _hsvColorWheel and use value from slider
            HsvColor hsv = _hsvColorWheel.HsvColor;
            hsv.Value = (_valueSlider.Value * 100 / 255);
            SetPropertyValueFromHsv(hsv);
            _changingStack--;
        }

        private void AlphaSliderValueChanged(object sender, Ui.IndexEventArgs ce)
        {
            if (_changingStack > 0)
            {
                return;
            }

            _changingStack++;
            // The alpha slider supplies the new alpha, and RGB is read from the numeric boxes.
            SetPropertyValueFromArgb(_alphaSlider.Value, (int)_redNud.Value, (int)_greenNud.Value, (int)_blueNud.Value);
            _changingStack--;
        }

        private void RedNudValueChanged(object sender, EventArgs e)
        {
            if (_changingStack > 0)
            {
                return;
            }

            _changingStack++;
            // The red, green and blue handlers all rebuild the color from all four numeric boxes,
            // so they differ only in which event triggers them.
            SetPropertyValueFromArgb((int)_alphaNud.Value, (int)_redNud.Value, (int)_greenNud.Value,
                (int)_blueNud.Value);
            _changingStack--;
        }

        private void GreenNudValueChanged(object sender, EventArgs e)
        {
            if (_changingStack > 0)
            {
                return;
            }

            _changingStack++;
            SetPropertyValueFromArgb((int)_alphaNud.Value, (int)_redNud.Value, (int)_greenNud.Value,
                (int)_blueNud.Value);
            _changingStack--;
        }

        private void BlueNudValueChanged(object sender, EventArgs e)
        {
            if (_changingStack > 0)
            {
                return;
            }

            _changingStack++;
            SetPropertyValueFromArgb((int)_alphaNud.Value, (int)_redNud.Value, (int)_greenNud.Value,
                (int)_blueNud.Value);
            _changingStack--;
        }

        private void AlphaNudValueChanged(object sender, EventArgs e)
        {
            if (_changingStack > 0)
            {
                return;
            }

            _changingStack++;
            SetPropertyValueFromArgb((int)_alphaNud.Value, (int)_redNud.Value, (int)_greenNud.Value,
                (int)_blueNud.Value);
            _changingStack--;
        }

        /// <summary>
        /// Central sync. It writes the four channels into the numeric boxes, stores the color
        /// unless OnValueChanged is already running, and then rebuilds the wheel and the three
        /// slider gradients from the RGB values.
        /// </summary>
        private void SetPropertyValueFromArgb(int alpha, int red, int green, int blue)
        {
            // this check supports the situation where the changed value can be the same if the nud update
            // is triggered by a a change in another control that effects the value here, such as the color wheel HSV
            if (_redNud.Value != red)
            {
                _redNud.Value = red;
            }

            if (_greenNud.Value != green)
            {
                _greenNud.Value = green;
            }

            if (_blueNud.Value != blue)
            {
                _blueNud.Value = blue;
            }

            if (_alphaNud.Value != alpha)
            {
                _alphaNud.Value = alpha;
            }

            if (_inOnPropertyValueChanged <= 0)
            {
                // this check supports the situation where a new float color is very close to to another color but its int color version is identical
                int _value = (alpha << 24) | (red << 16) | (green << 8) | blue;

                // The Value setter calls SetValues, which calls OnValueChanged, which comes back
                // here with _inOnPropertyValueChanged set, so the recursion stops after one level.
                if (Value != Color.FromArgb(_value))
                {
                    Value = Color.FromArgb(_value);
                }
            }

            // The wheel's HSV is recomputed from the rounded RGB. SetPropertyValueFromHsv
            // overwrites it afterwards when the edit came from HSV.
            RgbColor rgb = new RgbColor(red, green, blue);
            HsvColor hsv = rgb.ToHsv();

            _hsvColorWheel.HsvColor = hsv;

            // Each gradient runs from the current color with that component at its minimum to the
            // same color with it at its maximum. For example, the saturation slider goes from
            // saturation 0 to saturation 100.
            _saturationSlider.Value = (hsv.Saturation * 255 / 100);
            HsvColor saturation = hsv;
            saturation.Saturation = 0;
            HsvColor saturation2 = hsv;
            saturation2.Saturation = 100;
            _saturationSlider.MinColor = saturation.ToColor();
            _saturationSlider.MaxColor = saturation2.ToColor();

            _valueSlider.Value = (hsv.Value * 255 / 100);
            HsvColor value = hsv;
            value.Value = 0;
            HsvColor value2 = hsv;
            value2.Value = 100;
            _valueSlider.MinColor = value.ToColor();
            _valueSlider.MaxColor = value2.ToColor();

            _alphaSlider.Value = alpha;
            // The alpha gradient runs from fully transparent to fully opaque in the current RGB.
            _alphaSlider.MinColor = Color.FromArgb(0, red, green, blue);
            _alphaSlider.MaxColor = Color.FromArgb(255, red, green, blue);
        }

        /// <summary>
        /// Applies an HSV edit. It converts to RGB and syncs through SetPropertyValueFromArgb using
        /// the current alpha box, then restores the exact HSV, because the HSV recomputed from
        /// rounded RGB can differ from it.
        /// </summary>
        private void SetPropertyValueFromHsv(HsvColor hsv)
        {
            try
            {
                RgbColor rgb = hsv.ToRgb();
                SetPropertyValueFromArgb((int)_alphaNud.Value, rgb.Red, rgb.Green, rgb.Blue);

                // Puts back the HSV that was edited, replacing the one recomputed from RGB, so
                // repeated edits do not drift.
                if (_hsvColorWheel.HsvColor != hsv)
                {
                    _hsvColorWheel.HsvColor = hsv;
                }

                _saturationSlider.Value = (hsv.Saturation * 255 / 100);
                var saturation = hsv;
                saturation.Saturation = 0;
                var saturation2 = hsv;
                saturation2.Saturation = 100;
                _saturationSlider.MinColor = saturation.ToColor();
                _saturationSlider.MaxColor = saturation2.ToColor();

                _valueSlider.Value = (hsv.Value * 255 / 100);
                var value = hsv;
                value.Value = 0;
                var value2 = hsv;
                value2.Value = 100;
                _valueSlider.MinColor = value.ToColor();
                _valueSlider.MaxColor = value2.ToColor();

                _alphaSlider.Value = (int)_alphaNud.Value;
                _alphaSlider.MinColor = Color.FromArgb(0, rgb.Red, rgb.Green, rgb.Blue);
                _alphaSlider.MaxColor = Color.FromArgb(255, rgb.Red, rgb.Green, rgb.Blue);
            }
            finally
            {
                // Runs in finally, so the control repaints even if a conversion throws.
                this.Refresh();
            }
        }

        /// <summary>
        /// Called after SetValues stores a new color, and from the constructor. It splits the
        /// stored int into bytes and syncs every input with the guard raised.
        /// </summary>
        protected override void OnValueChanged()
        {
            _inOnPropertyValueChanged++;

            try
            {
                int argb = Value.ToArgb();
                // Masking with 0xff after the arithmetic shift removes the sign bits. For example,
                // 0xFF102030 gives alpha 255, red 16, green 32 and blue 48.
                int alpha = (argb >> 24) & 0xff;
                int red = (argb >> 16) & 0xff;
                int green = (argb >> 8) & 0xff;
                int blue = argb & 0xff;

                SetPropertyValueFromArgb(alpha, red, green, blue);

                _colorRectangle.RectangleColor = Color.FromArgb(alpha, red, green, blue);
            }
            finally
            {
                _inOnPropertyValueChanged--;
            }
            // The base notification runs after the guard is lowered and the inputs show the new
            // color.
            base.OnValueChanged();
        }

        /// <summary>
        /// Writes the default color and the Any selection under the option id plus ".Color" and
        /// ".ColorSelect".
        /// </summary>
        public override void OptionDefaultToValues(OptionDictionary values)
        {
            values[Id + ".Color"] = _defaultValue;
            values[Id + ".ColorSelect"] = OptionControls.ColorSelect.Any;
        }

        public override void OptionToValues(OptionDictionary values)
        {
            // The stored color is the shown color. While Primary or Secondary is selected, that is
            // the loaded primary or secondary value.
            values[Id + ".Color"] = this.Value.ToArgb();
            values[Id + ".ColorSelect"] = this.ColorSelect;
        }

        /// <summary>
        /// Loads the color, then the selection, and then in the Any case loads the color again.
        /// Setting the selection can fire the selector handler, which replaces Value with
        /// _anyValue, Primary or Secondary.
        /// </summary>
        public override void ValuesToOption(OptionDictionary values)
        {
            object tempObj;

            if (values.TryGetValue(Id + ".Color", out tempObj))
            {
                this.Value = Color.FromArgb((int)tempObj);
            }
            else
            {
                this.Value = Color.FromArgb(_defaultValue);
            }

            if (values.TryGetValue(Id + ".ColorSelect", out tempObj))
            {
                // This throws if the stored selection is not in ColorSelectSet.
                this.ColorSelect = (ColorSelect)tempObj;
            }
            else
            {
                this.ColorSelect = OptionControls.ColorSelect.Any;
            }

            // Re-applies the saved color, so the free color wins over the _anyValue the selector
            // handler may have loaded.
            if (this.ColorSelect == OptionControls.ColorSelect.Any)
            {
                this.Value = values.TryGetValue(Id + ".Color", out tempObj) ? Color.FromArgb((int)tempObj) : Color.FromArgb(_defaultValue);
            }
        }

        /// <summary>
        /// Reads the saved color as an int. The indexer is used directly, so the key must be
        /// present.
        /// </summary>
        public static int GetOptionValue(Enum optId, OptionDictionary values)
        {
            int retVal = (int)values[optId.ToString() + ".Color"];

            return retVal;
        }

        /// <summary>
        /// Reads the saved selection as an int, under the option name plus ".ColorSelect".
        /// </summary>
        public static int GetOptionColorSelect(Enum optId, OptionDictionary values)
        {
            int retVal = (int)values[optId.ToString() + ".ColorSelect"];
            return retVal;
        }
    }
}
