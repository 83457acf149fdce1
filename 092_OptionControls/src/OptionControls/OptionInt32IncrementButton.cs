/*
 * An option editor for an integer that a button steps up by one, wrapping from the maximum back to
 * the minimum. The base class supplies the id, context, display-name, label and description
 * controls and the layout helpers; this class adds the increment and reset buttons and places them
 * in OnLayout. Values move between the control and an OptionDictionary under Id, with the default
 * used when no entry exists.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ControlExtensions;

namespace OptionControls
{
    public sealed class OptionInt32IncrementButton : OptionControl
    {
        /// <summary>
        /// These hold the current, default and allowed range; only the click handler uses the
        /// range, and Value itself is not clamped.
        /// </summary>
        readonly Button _incrementButton;
        readonly Button _resetButton;
        int _value;
        int _defaultValue;
        int _minValue;
        int _maxValue;

        public int Value
        {
            get => _value;
            // Raises the change notification only when the value actually changes.
            set
            {
                if (_value != value)
                {
                    _value = value;
                    OnValueChanged();
                }
            }
        }

        public String ButtonText
        {
            get => _incrementButton.Text;
            set => _incrementButton.Text = value;
        }

        public LeftRightAlignment Alignment { get; set; }

        public OptionInt32IncrementButton(System.Enum optId, OptionContext optContext)
            : this(optId, optContext, defaultValue: 0)
        { }

        public OptionInt32IncrementButton(System.Enum optId, OptionContext optContext, int defaultValue)
            : this(optId, optContext, defaultValue, int.MinValue, int.MaxValue)
        { }

        /// <summary>
        /// ReadOnly is set after the full constructor has built the child controls.
        /// </summary>
        public OptionInt32IncrementButton(System.Enum optId, OptionContext optContext, int defaultValue, int minValue, int maxValue, bool readOnly)
            : this(optId, optContext, defaultValue, minValue, maxValue)
        {
            ReadOnly = readOnly;
        }

        /// <summary>
        /// Layout is suspended while the children are created and added, then run once at the end.
        /// </summary>
        public OptionInt32IncrementButton(System.Enum optId, OptionContext optContext, int defaultValue, int minValue, int maxValue)
            : base(optId, optContext)
        {
            SuspendLayout();

            _resetButton = CreateResetButton();

            _incrementButton = new Button
            {
                Name = "incrementButton",
                AutoSize = true,
                FlatStyle = FlatStyle.System
            };
            _incrementButton.Click += IncrementButtonClick;
            ButtonText = optContext.MapKeyToText(Id + ".Text", "+");

            Controls.AddRange(new Control[] { _displayNameControl, _labelControl, _incrementButton, _resetButton, _descriptionControl });

            _defaultValue = defaultValue;
            _minValue = minValue;
            _maxValue = maxValue;
            // The extra OnValueChanged call covers a default equal to the field's initial 0, where
            // the setter sees no change and would not notify.
            Value = defaultValue;

            OnValueChanged();

            ShowResetButton = !Ui.propertyBasedLook;

            ResumeLayout(performLayout: false);
            PerformLayout();
        }

        /// <summary>
        /// The label is centred vertically against the button height. An empty label gets zero
        /// height and no horizontal space; a non-empty one is widened to at least
        /// Ui.baseLabelWidth. The button then goes after the label or right-aligned to the edge
        /// returned by LayoutResetButton.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            var y = LayoutBegin();
            var x = LayoutIndent();

            var right = LayoutResetButton(_resetButton, y);

            var isLabelEmpty = String.IsNullOrEmpty(_labelControl.Text);
            _labelControl.PerformLayout();
            var labelSize = _labelControl.GetPreferredSize(new Size(right, 1));
            _labelControl.Location = new Point(x, y + (_incrementButton.Height - labelSize.Height) / 2);
            _labelControl.Size = isLabelEmpty ? new Size(right - x, 0) : labelSize;
            if (!isLabelEmpty && _labelControl.Width < Ui.baseLabelWidth)
            {
                _labelControl.Width = Ui.baseLabelWidth;
            }
            x += (isLabelEmpty ? 0 : _labelControl.Width + Ui.hMargin);

            _incrementButton.PerformLayout();
            _incrementButton.Location = new Point(Alignment == LeftRightAlignment.Left ? x : right - _incrementButton.Width, y);

            LayoutEnd(_incrementButton.Bottom, _resetButton.Bottom);

            base.OnLayout(levent);
        }

        /// <summary>
        /// The arithmetic runs in long so the full int range does not overflow: with min 0 and max
        /// 3, value 3 gives (4 - 0) % 4 = 0, back to 0; with the default int range, int.MaxValue
        /// gives (2^31 + 2^31) % 2^32 = 0, so int.MinValue.
        /// </summary>
        private void IncrementButtonClick(object? sender, EventArgs e)
        {
            // Wrap around to the minimum after the maximum:
            // new value := ((1 + oldValue - min) % range) + min
            long f = _minValue;
            long t = _maxValue;
            long range = t - f + 1;
            // A range of 0 arises only when max is exactly one below min; the click then leaves
            // the value unchanged.
            if (range == 0) return;
            long oldValue = Value;
            long kPlusOne = 1 + oldValue;
            long interim = (kPlusOne - f) % range;
            long newValue = f + interim;
            Value = (int)newValue;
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
        /// A missing entry restores the default; a stored value that is not a boxed int throws on
        /// the unboxing cast.
        /// </summary>
        public override void ValuesToOption(OptionDictionary values)
        {
            Value = values.TryGetValue(Id, out object? value) ? (int)value : _defaultValue;
        }

        /// <summary>
        /// Reads the entry keyed by optId.ToString(); a missing key throws rather than falling back
        /// to a default.
        /// </summary>
        public static int GetOptionValue(System.Enum optId, OptionDictionary values)
        {
            return (int)values[optId.ToString()];
        }
    }
}
