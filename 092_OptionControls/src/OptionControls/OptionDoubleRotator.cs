/*
 * Keeps one angle in _value and mirrors it into a dial and a numeric box, each of which feeds
 * edits back through Value. A change from either child goes through SetValue, which stores it and
 * calls OnValueChanged. That method writes each child only where it differs, so one exchange
 * settles the other side. The value is read from and written to an OptionDictionary, falling back
 * to the default when the key is absent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ControlExtensions;

namespace OptionControls
{
    /// <summary>
    /// Angle option: a ControlRotator dial beside a numeric box, plus a reset button. The range is
    /// [0..max] or [-max..max] as ControlRotator allows; without one it is -180 to 180 degrees.
    /// The value is stored under the option's Id.
    /// </summary>
    public sealed class OptionDoubleRotator : OptionControl
    {
        private readonly ControlRotator _rotator;
        private readonly ControlNumericUpDown _valueNud;
        private readonly Button _resetButton;

        /// <summary>
        /// Starts at 0.0 before the constructor's SetValue, so a default of 0.0 is not seen as a
        /// change there.
        /// </summary>
        private double _value;
        private readonly double _defaultValue;
        private readonly double _minValue;
        private readonly double _maxValue;

        public OptionDoubleRotator(Enum optId, OptionContext optContext)
            : this(optId, optContext, 0.0, -180.0, 180.0)
        {
        }

        public OptionDoubleRotator(Enum optId, OptionContext optContext, double defaultValue, double minValue, double maxValue)
            : base(optId, optContext)
        {
            // The default must lie in [minValue, maxValue] inclusive; e.g. a default of 200 with
            // max 180 throws before any child is built.
            if (defaultValue < minValue || defaultValue > maxValue)
            {
                throw new ArgumentOutOfRangeException("<defaultValue>=" + defaultValue + " out of range [" + minValue + ' ' + maxValue + ']');
            }

            SuspendLayout();

            _defaultValue = defaultValue;
            _minValue = minValue;
            _maxValue = maxValue;

            _rotator = new ControlRotator(defaultValue, minValue, maxValue) { Name = "rotator" };
            _rotator.ValueChanged += new EventHandler(RotatorValueChanged);

            // Two decimal places here also set the rounding that RotatorValueChanged applies to
            // dial angles.
            _valueNud = new ControlNumericUpDown()
            {
                Name = "numericUpDown",
                TextAlign = HorizontalAlignment.Right,
                DecimalPlaces = 2,
                Minimum = (decimal)minValue,
                Maximum = (decimal)maxValue,
                Increment = 1,
            };
            _valueNud.ValueChanged += new EventHandler(NumericUpDownValueChanged);

            _resetButton = CreateResetButton();

            Controls.AddRange(new Control[] {
                _displayNameControl,
                _labelControl,
                _rotator,
                _valueNud,
                _resetButton,
                _descriptionControl,
            });

            // With a default of 0.0 SetValue reports no change, so OnValueChanged is called
            // directly to fill the dial and the box once.
            if (!SetValue(defaultValue))
            {
                OnValueChanged();
            }

            ResumeLayout(false);
        }

        /// <summary>
        /// Notifies only on an exact change and returns whether there was one; no range check is
        /// made here.
        /// </summary>
        private bool SetValue(double value)
        {
            if (_value == value)
            {
                return false;
            }
            _value = value;
            OnValueChanged();
            return true;
        }

        public double Value
        {
            get { return _value; }
            set { SetValue(value); }
        }

        /// <summary>
        /// Pushes the value into the dial and the box, each only when it shows another value.
        /// </summary>
        protected override void OnValueChanged()
        {
            // The 1e-9 tolerance skips writing the dial when it already shows the value up to
            // floating-point noise.
            if (Math.Abs(_rotator.Value - _value) > 1e-9)
            {
                _rotator.Value = _value;
            }
            // A NumericUpDown rejects a Value outside Minimum..Maximum, so the value is clamped
            // first; e.g. with max 180 a stored 190 shows as 180.
            decimal nudValue = Math.Min(_valueNud.Maximum, Math.Max(_valueNud.Minimum, (decimal)_value));
            if (_valueNud.Value != nudValue)
            {
                _valueNud.Value = nudValue;
            }
            base.OnValueChanged();
        }

        private void RotatorValueChanged(object sender, EventArgs e)
        {
            // The dial keeps 5 decimals of its angle, so its value is rounded to the box's places.
            double value = Math.Round(_rotator.Value, _valueNud.DecimalPlaces);
            // E.g. a dial reading 45.123456 becomes 45.12; if that differs from the stored value
            // it is clamped to [min, max] and stored.
            if (value != _value)
            {
                Value = Math.Max(_minValue, Math.Min(_maxValue, value));
            }
        }

        private void NumericUpDownValueChanged(object sender, EventArgs e)
        {
            // Compared as decimal, so a box change that matches the stored value starts no new
            // round.
            if ((decimal)_value != _valueNud.Value)
            {
                Value = (double)_valueNud.Value;
            }
        }

        protected override void OnReadOnlyChanged()
        {
            // Read-only disables the dial but leaves the box enabled and only read-only.
            _rotator.Enabled = !ReadOnly;
            _valueNud.ReadOnly = ReadOnly;
            base.OnReadOnlyChanged();
        }

        /// <summary>
        /// Label, then the square dial (Ui.baseGadgetHeight), then the box beside the reset button.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            int top = LayoutBegin();
            Rectangle labelBounds;
            int left = LayoutLabel(top, out labelBounds);
            int right = LayoutResetButton(_resetButton, top);

            int side = Math.Min(Ui.baseGadgetWidth, Ui.baseGadgetHeight);
            _rotator.Bounds = new Rectangle(left, top, side, side);
            // The box sits against the reset button and is centred vertically on the dial.
            _valueNud.Bounds = new Rectangle(right - Ui.baseNudWidth, top + (side - _valueNud.Height) / 2, Ui.baseNudWidth, _valueNud.Height);

            labelBounds.Y += (side - labelBounds.Height) / 2;
            _labelControl.Bounds = labelBounds;
            _resetButton.Top = _valueNud.Top;
            _resetButton.Height = _valueNud.Height;
            LayoutEnd(_labelControl.Bottom, _rotator.Bottom, _valueNud.Bottom);
            base.OnLayout(levent);
        }

        protected override void OnReset()
        {
            Value = _defaultValue;
        }

        public override void OptionDefaultToValues(OptionDictionary values)
        {
            values[Id] = _defaultValue;
        }

        public override void OptionToValues(OptionDictionary values)
        {
            values[Id] = Value;
        }

        public override void ValuesToOption(OptionDictionary values)
        {
            object o;
            // A missing key restores the default; a value stored as another type than double makes
            // the unboxing cast throw.
            Value = values.TryGetValue(Id, out o) ? (double)o : _defaultValue;
        }

        public static double GetOptionValue(Enum optId, OptionDictionary values)
        {
            // Looks up the enum's name with no fallback to the default, unlike ValuesToOption.
            return (double)values[optId.ToString()];
        }
    }
}
