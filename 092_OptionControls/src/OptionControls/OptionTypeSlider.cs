using System;
using System.Drawing;
using System.Windows.Forms;
using ControlExtensions;

namespace OptionControls
{
    /// <summary>
    /// How a slider spreads the values over its integer positions: evenly, exponentially, or as a
    /// zoom factor (each doubling one fixed step).
    /// </summary>
    public enum SliderScaleEnum
    {
        Normal,
        Exponential,
        Zoom,
    }

    /// <summary>
    /// Base for an option that edits one value with a slider and a numeric box side by side, plus a
    /// reset button. Subclasses map the value to the slider's int positions and to the box's
    /// decimal. The value is stored under the option's Id.
    /// </summary>
    public abstract class OptionTypeSlider<TValue> : OptionControl
        where TValue : struct, IComparable<TValue>
    {
        private readonly ControlTrackBar _slider;
        protected readonly ControlNumericUpDown _valueNud;
        private readonly Button _resetButton;

        protected TValue _value;
        protected TValue _defaultValue;
        protected TValue _minValue;
        protected TValue _maxValue;
        private TValue _sliderSmallChange;
        private TValue _sliderLargeChange;

        protected abstract int ToSliderValue(TValue value);
        protected abstract TValue FromSliderValue(int sliderValue);
        protected abstract decimal ToNudValue(TValue value);
        protected abstract TValue FromNudValue(decimal nudValue);

        protected OptionTypeSlider(Enum optId, OptionContext optContext, TValue defaultValue, TValue minValue, TValue maxValue)
            : base(optId, optContext)
        {
            // The default must lie in [min, max] inclusive, or construction fails before any
            // child control is built.
            if (defaultValue.CompareTo(minValue) < 0 || defaultValue.CompareTo(maxValue) > 0)
            {
                throw new ArgumentOutOfRangeException("<defaultValue>=" + defaultValue + " out of range [" + minValue + ' ' + maxValue + ']');
            }

            SuspendLayout();

            _slider = new ControlTrackBar()
            {
                Name = "slider",
                AutoSize = false,
                TickStyle = TickStyle.None,
            };
            _slider.ValueChanged += new EventHandler(SliderValueChanged);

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
            _sliderSmallChange = default(TValue);
            _sliderLargeChange = default(TValue);

            ValidateMinMaxRange();
            SetRangesOfEmbeddedControls();

            Controls.AddRange(new Control[] {
                _displayNameControl,
                _labelControl,
                _slider,
                _valueNud,
                _resetButton,
                _descriptionControl,
            });

            // When the default equals the field's initial value Value reports no change, so the
            // boxes are filled here at least once.
            if (!SetValue(defaultValue))
            {
                OnValueChanged();
            }

            ResumeLayout(false);
        }

        /// <summary>
        /// Stores the value and raises OnValueChanged only when it differs. No range check is made
        /// here; the range is enforced by the slider and the box.
        /// </summary>
        private bool SetValue(TValue value)
        {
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

        /// <summary>
        /// An option control stands for its value, e.g. (double)(OptionTypeSlider&lt;double&gt;)control.
        /// </summary>
        public static implicit operator TValue(OptionTypeSlider<TValue> option)
        {
            return option.Value;
        }

        public int DecimalPlaces
        {
            get { return _valueNud.DecimalPlaces; }
            set
            {
                _valueNud.DecimalPlaces = value;
                // The slider mapping may depend on the decimal places, so the ranges are rebuilt
                // and the value pushed out again.
                SetRangesOfEmbeddedControls();
                OnValueChanged();
            }
        }

        public TValue SliderSmallChange
        {
            get { return _sliderSmallChange; }
            set
            {
                _sliderSmallChange = value;
                SetRangesOfEmbeddedControls();
            }
        }

        public TValue SliderLargeChange
        {
            get { return _sliderLargeChange; }
            set
            {
                _sliderLargeChange = value;
                SetRangesOfEmbeddedControls();
            }
        }

        public TValue UpDownIncrement
        {
            get { return FromNudValue(_valueNud.Increment); }
            set { _valueNud.Increment = ToNudValue(value); }
        }

        /// <summary>
        /// A change step in slider positions: the distance the step makes from the minimum, at
        /// least one position and at most the whole range.
        /// </summary>
        private int SliderStep(TValue change, int range)
        {
            long step = Math.Abs((long)ToSliderValue(change) - ToSliderValue(default(TValue)));
            return (int)Math.Max(1, Math.Min(step, Math.Max(1, range)));
        }

        protected void SetRangesOfEmbeddedControls()
        {
            int sliderMin = ToSliderValue(_minValue);
            int sliderMax = ToSliderValue(_maxValue);
            _slider.Minimum = Math.Min(sliderMin, sliderMax);
            _slider.Maximum = Math.Max(sliderMin, sliderMax);
            _slider.SmallChange = SliderStep(_sliderSmallChange, _slider.Maximum - _slider.Minimum);
            _slider.LargeChange = SliderStep(_sliderLargeChange, _slider.Maximum - _slider.Minimum);

            _valueNud.Minimum = ToNudValue(_minValue);
            _valueNud.Maximum = ToNudValue(_maxValue);
        }

        /// <summary>
        /// The conversions are called only to see whether they throw; their results are discarded.
        /// </summary>
        private void ValidateMinMaxRange()
        {
            try
            {
                ToNudValue(_minValue);
                ToNudValue(_maxValue);
            }
            catch (Exception exc)
            {
                string msg = string.Format("The property's range, [{0}, {1}], cannot be accomodated. Try a smaller range, or a smaller value for DecimalPlaces.",
                    _minValue, _maxValue);
                throw new Exception(msg, exc);
            }
        }

        /// <summary>
        /// Pushes the value into the slider and the box, writing each only when it shows another
        /// value; this ends the round trip with their ValueChanged handlers.
        /// </summary>
        protected override void OnValueChanged()
        {
            int sliderValue = ToSliderValue(_value).Clamp(_slider.Minimum, _slider.Maximum);
            if (_slider.Value != sliderValue)
            {
                _slider.Value = sliderValue;
            }

            decimal nudValue = Math.Min(_valueNud.Maximum, Math.Max(_valueNud.Minimum, ToNudValue(_value)));
            if (_valueNud.Value != nudValue)
            {
                _valueNud.Value = nudValue;
            }

            base.OnValueChanged();
        }

        private void SliderValueChanged(object sender, EventArgs e)
        {
            if (ToSliderValue(_value) != _slider.Value)
            {
                Value = FromSliderValue(_slider.Value);
            }
        }

        private void NumericUpDownValueChanged(object sender, EventArgs e)
        {
            if (ToNudValue(_value) != _valueNud.Value)
            {
                Value = FromNudValue(_valueNud.Value);
            }
        }

        protected override void OnReadOnlyChanged()
        {
            _slider.Enabled = !ReadOnly;
            _valueNud.ReadOnly = ReadOnly;
            base.OnReadOnlyChanged();
        }

        /// <summary>
        /// Label, then the slider, then the box right before the reset button; all on one row.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            int top = LayoutBegin();
            Rectangle labelBounds;
            int left = LayoutLabel(top, out labelBounds);
            int right = LayoutResetButton(_resetButton, top);

            _valueNud.Bounds = new Rectangle(right - Ui.baseNudWidth, top, Ui.baseNudWidth, _valueNud.Height);
            _slider.Bounds = Ui.GetGoodSliderBounds(_slider, left, top, Math.Max(1, _valueNud.Left - Ui.hMargin - left));

            labelBounds.Y += (_valueNud.Height - labelBounds.Height) / 2;
            _labelControl.Bounds = labelBounds;
            _resetButton.Height = _valueNud.Height;
            LayoutEnd(_labelControl.Bottom, _valueNud.Bottom, _slider.Bottom, _resetButton.Bottom);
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

        /// <summary>
        /// A missing key falls back to the default; a value of another type makes the cast throw.
        /// </summary>
        public override void ValuesToOption(OptionDictionary values)
        {
            object o;
            Value = values.TryGetValue(Id, out o) ? (TValue)o : _defaultValue;
        }

        /// <summary>
        /// Throws when the key is absent, unlike ValuesToOption, which falls back to the default.
        /// </summary>
        public static TValue GetOptionValue(Enum optId, OptionDictionary values)
        {
            return (TValue)values[optId.ToString()];
        }
    }
}
