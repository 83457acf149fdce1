/*
 * Shows a colour box and an alpha number for one option and keeps both in step with Value, which
 * is stored as a single ARGB integer. Clicking the box picks the colour and keeps the current
 * alpha. Changing the number keeps the colour and replaces its alpha. Every change goes through
 * the Value setter and then OnValueChanged, which refreshes both controls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ControlExtensions;

namespace OptionControls
{
    /// <summary>
    /// A colour box with its alpha: clicking the box picks the colour, the number beside it sets
    /// the alpha (0 to 255). The value is stored as an ARGB integer.
    /// </summary>
    public sealed class OptionColorsBoxAlpha : OptionControl
    {
        private readonly ControlColorRectangle _colorRectangle;
        private readonly ControlNumericUpDown _alphaNum;
        private readonly Label _alphaLabel;
        private readonly Button _resetButton;
        private readonly Color _defaultValue;
        private Color _value;

        public Color Value
        {
            get { return _value; }
            set
            {
                // Colours are compared by ARGB, not by Color equality, so Color.Red and
                // Color.FromArgb(255, 255, 0, 0) count as the same and raise no change.
                if (_value.ToArgb() != value.ToArgb())
                {
                    _value = value;
                    OnValueChanged();
                }
            }
        }

        /// <summary>
        /// The default colour takes the given alpha.
        /// </summary>
        public OptionColorsBoxAlpha(Enum optId, OptionContext optContext, Color defaultValue, int defaultAlpha)
            : base(optId, optContext)
        {
            SuspendLayout();

            _colorRectangle = new ControlColorRectangle { Name = "colorRectangle", Cursor = Cursors.Hand };
            _colorRectangle.Click += ColorRectangle_Click;
            _alphaLabel = new Label { Name = "alphaLabel", AutoSize = true, Text = Ui.MapKeyToText("ColorWheel.Label.Alpha") };
            _alphaNum = new ControlNumericUpDown { Name = "alphaNum", Minimum = 0, Maximum = 255, DecimalPlaces = 0, TextAlign = HorizontalAlignment.Right };
            // The new alpha goes back through the Value setter, whose OnValueChanged finds the
            // number already equal to Value.A and so does not loop.
            _alphaNum.ValueChanged += (s, e) => Value = Color.FromArgb((int)_alphaNum.Value, Value);
            _resetButton = CreateResetButton();

            Controls.AddRange(new Control[] { _displayNameControl, _labelControl, _colorRectangle, _alphaLabel, _alphaNum, _resetButton, _descriptionControl });

            // Example: White with defaultAlpha 128 gives ARGB 0x80FFFFFF.
            _defaultValue = Color.FromArgb(defaultAlpha, defaultValue);
            // The field is set directly and OnValueChanged is called by hand because an unset
            // Color has ARGB 0, so the setter would skip a default of transparent black and leave
            // the controls out of step.
            _value = _defaultValue;
            OnValueChanged();

            ShowResetButton = !Ui.propertyBasedLook;
            ResumeLayout(false);
        }

        private void ColorRectangle_Click(object sender, EventArgs e)
        {
            using (ColorDialog dialog = new ColorDialog { Color = Value, FullOpen = true })
            {
                // The dialog's colour takes the current alpha, so picking a colour never changes
                // the alpha.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    Value = Color.FromArgb(Value.A, dialog.Color);
            }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            int top = LayoutBegin();
            int left = LayoutLabel(top, out Rectangle labelRect);
            int right = LayoutResetButton(_resetButton, top);
            int height = _alphaNum.Height;
            // The number is right-aligned against the reset button, the alpha label sits half a
            // margin to its left, and the colour box fills the rest of the row back to the label.
            _alphaNum.Bounds = new Rectangle(right - Ui.baseNudWidth, top, Ui.baseNudWidth, height);
            _alphaLabel.Location = new Point(_alphaNum.Left - Ui.hMargin / 2 - _alphaLabel.PreferredWidth, top + (height - _alphaLabel.PreferredHeight) / 2);
            // Example: left 100 and a label starting at 180 with hMargin 8 give a 72-wide box; if
            // that is narrower than the row height, the box becomes a square.
            _colorRectangle.Bounds = new Rectangle(left, top, Math.Max(height, _alphaLabel.Left - Ui.hMargin - left), height);
            labelRect.Y += (height - labelRect.Height) / 2;
            _labelControl.Bounds = labelRect;
            _resetButton.Top = top + (height - _resetButton.Height) / 2;
            LayoutEnd(_alphaNum.Bottom, _resetButton.Bottom);
            base.OnLayout(levent);
        }

        protected override void OnValueChanged()
        {
            _colorRectangle.RectangleColor = Value;
            // The guard stops the number's ValueChanged from firing again when it already shows
            // this alpha.
            if (_alphaNum.Value != Value.A)
                _alphaNum.Value = Value.A;
            base.OnValueChanged();
        }

        protected override void OnReset()
        {
            Value = _defaultValue;
        }

        public override void OptionDefaultToValues(OptionDictionary values)
        {
            values[Id] = _defaultValue.ToArgb();
        }

        public override void OptionToValues(OptionDictionary values)
        {
            values[Id] = Value.ToArgb();
        }

        public override void ValuesToOption(OptionDictionary values)
        {
            // A missing key restores the default; a stored value must be a boxed int, or the cast
            // throws.
            Value = values.TryGetValue(Id, out object valueObject) ? Color.FromArgb((int)valueObject) : _defaultValue;
        }

        public static Color GetOptionValue(Enum optId, OptionDictionary values)
        {
            // Unlike ValuesToOption, this has no default to fall back on, so the key must already
            // be in values.
            return Color.FromArgb((int)values[optId.ToString()]);
        }
    }
}
