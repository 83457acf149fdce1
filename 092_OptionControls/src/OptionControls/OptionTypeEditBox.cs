/*
 * Holds one value of a comparable struct type and mirrors it into a numeric box, whose edits come
 * back through Value. Subclasses supply the two conversions. The constructor already uses them for
 * the box's bounds, so they run before any subclass constructor body. Dictionary reads fall back
 * to the default when the key is absent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ControlExtensions;

namespace OptionControls
{
    /// <summary>
    /// Base for an option that edits one value in a numeric box with a reset button. Subclasses
    /// convert between TValue and the box's decimal. The value is stored under the option's Id.
    /// </summary>
    public abstract class OptionTypeEditBox<TValue> : OptionControl
        where TValue : struct, IComparable<TValue>
    {
        protected readonly ControlNumericUpDown _valueNud;
        private readonly Button _resetButton;

        /// <summary>
        /// Holds default(TValue) until the constructor's SetValue stores the default.
        /// </summary>
        protected TValue _value;
        protected TValue _defaultValue;
        protected TValue _minValue;
        protected TValue _maxValue;

        protected abstract decimal ToNudValue(TValue value);
        protected abstract TValue FromNudValue(decimal nudValue);

        protected OptionTypeEditBox(Enum optId, OptionContext optContext, TValue defaultValue, TValue minValue, TValue maxValue)
            : base(optId, optContext)
        {
            // CompareTo enforces min <= default <= max; e.g. a default of 0 with range [1, 10]
            // throws.
            if (defaultValue.CompareTo(minValue) < 0 || defaultValue.CompareTo(maxValue) > 0)
            {
                throw new ArgumentOutOfRangeException("<defaultValue>=" + defaultValue + " out of range [" + minValue + ' ' + maxValue + ']');
            }

            SuspendLayout();

            _valueNud = new ControlNumericUpDown()
            {
                Name = "numericUpDown",
                TextAlign = HorizontalAlignment.Right,
            };
            _valueNud.ValueChanged += new EventHandler(NumericUpDownValueChanged);

            _resetButton = CreateResetButton();

            _defaultValue = defaultValue;
            _minValue = minValue;
            _maxValue = maxValue;
            // These calls run from the base constructor, before any subclass constructor body, so
            // the conversions see only field initializers of the subclass.
            _valueNud.Minimum = ToNudValue(_minValue);
            _valueNud.Maximum = ToNudValue(_maxValue);

            Controls.AddRange(new Control[] {
                _displayNameControl,
                _labelControl,
                _valueNud,
                _resetButton,
                _descriptionControl,
            });

            // When the default equals default(TValue), e.g. 0, SetValue reports no change, so
            // OnValueChanged fills the box once here.
            if (!SetValue(defaultValue))
            {
                OnValueChanged();
            }

            ResumeLayout(false);
        }

        private bool SetValue(TValue value)
        {
            // Writing an equal value raises nothing; there is no range check, the box only clamps
            // what it shows.
            if (_value.Equals(value))
            {
                return false;
            }
            _value = value;
            OnValueChanged();
            return true;
        }

        public TValue Value
        {
            get { return _value; }
            set { SetValue(value); }
        }

        public TValue UpDownIncrement
        {
            // The step is kept in the box as a decimal and converted on each read and write.
            get { return FromNudValue(_valueNud.Increment); }
            set { _valueNud.Increment = ToNudValue(value); }
        }

        /// <summary>
        /// Writes the box only when it shows another value, which ends the round trip with its
        /// ValueChanged handler.
        /// </summary>
        protected override void OnValueChanged()
        {
            // E.g. with range [0, 100] a Value of 150 stays stored as 150 while the box shows 100.
            decimal nudValue = Math.Min(_valueNud.Maximum, Math.Max(_valueNud.Minimum, ToNudValue(_value)));
            if (_valueNud.Value != nudValue)
            {
                _valueNud.Value = nudValue;
            }
            base.OnValueChanged();
        }

        private void NumericUpDownValueChanged(object sender, EventArgs e)
        {
            // Compared in box units, so a box change that maps back to the stored value starts no
            // new round.
            if (ToNudValue(_value) != _valueNud.Value)
            {
                Value = FromNudValue(_valueNud.Value);
            }
        }

        protected override void OnReadOnlyChanged()
        {
            _valueNud.ReadOnly = ReadOnly;
            base.OnReadOnlyChanged();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            int top = LayoutBegin();
            Rectangle labelBounds;
            int left = LayoutLabel(top, out labelBounds);
            LayoutResetButton(_resetButton, top);

            // The box starts where the label ends, at the fixed width Ui.baseNudWidth, and the
            // label is centred on its height.
            _valueNud.Bounds = new Rectangle(left, top, Ui.baseNudWidth, _valueNud.Height);
            labelBounds.Y += (_valueNud.Height - labelBounds.Height) / 2;
            _labelControl.Bounds = labelBounds;
            _resetButton.Height = _valueNud.Height;
            // The height ends at the lowest of the label, box and button bottoms.
            LayoutEnd(_labelControl.Bottom, _valueNud.Bottom, _resetButton.Bottom);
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
            // A missing key gives the default; a value boxed as another type, e.g. an int read as
            // double, makes the unboxing cast throw.
            Value = values.TryGetValue(Id, out o) ? (TValue)o : _defaultValue;
        }

        public static TValue GetOptionValue(Enum optId, OptionDictionary values)
        {
            // Looks up the enum's name with no fallback to the default.
            return (TValue)values[optId.ToString()];
        }
    }
}
