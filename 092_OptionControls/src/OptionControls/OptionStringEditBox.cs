/*
 * Edits a string option in a text box with a reset button, single-line or multi-line according to
 * Rows. Typing goes through TextBoxTextChanged into Value, clipped to the maximum length. Value's
 * setter calls OnValueChanged, which writes back to the text box only when the two differ, so each
 * edit settles after one round trip. The box height is Rows times the font height plus a border
 * offset measured at construction. The OptionDictionary overrides save Value, save the default or
 * load Value under the option's Id.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace OptionControls
{
    public sealed class OptionStringEditBox : OptionControl
    {
        /// <summary>
        /// Upper limit for the maxLength constructor argument.
        /// </summary>
        public static int MaxMaxLength
        {
            get
            {
                return 32767;
            }
        }

        private readonly ControlExtensions.ControlEditBox _textBox;
        private readonly Button _resetButton;
        /// <summary>
        /// The box's default height minus its font height. For example, 23 minus 15 gives 8, so 3
        /// rows give 3 × 15 + 8 = 53 pixels.
        /// </summary>
        private readonly int _borderOffset;
        private readonly int _maxLength;
        private string _value;
        private string _defaultValue;
        /// <summary>
        /// Starts at 0, so the constructor's Rows = 1 counts as a change and applies the
        /// single-line settings.
        /// </summary>
        private int _rows;


        public string Value
        {
            get
            {
                return _value;
            }

            set
            {
                if (_value != value)
                {
                    _value = value;
                    OnValueChanged();
                }
            }
        }

        public string Cue
        {
            get
            {
                return _textBox.Cue;
            }

            set
            {
                _textBox.Cue = value;
            }
        }

        public int Rows
        {
            get
            {
                return _rows;
            }

            set
            {
                if (value != _rows)
                {
                    _rows = value;

                    // Any value above 1 turns on multi-line entry with Return, a vertical scroll
                    // bar and word wrap. A value of 1 or less gives single-line mode.
                    var rowsGreaterThanOne = value > 1;
                    _textBox.Multiline = rowsGreaterThanOne;
                    _textBox.AcceptsReturn = rowsGreaterThanOne;
                    _textBox.ScrollBars = rowsGreaterThanOne ? ScrollBars.Vertical : ScrollBars.None;
                    _textBox.WordWrap = rowsGreaterThanOne;

                    // The height depends on Rows, so a new layout pass is requested.
                    PerformLayout();
                }
            }
        }

        public OptionStringEditBox(
            Enum optId,
            OptionContext optContext
            )
            : this(
                optId,
                optContext,
                string.Empty
            )
        {
        }

        public OptionStringEditBox(
            Enum optId,
            OptionContext optContext,
            string defaultValue
            )
            : this(
                optId,
                optContext,
                defaultValue,
                MaxMaxLength
            )
        {
        }

        public OptionStringEditBox(
            Enum optId,
            OptionContext optContext,
            string defaultValue,
            int maxLength,
            bool readOnly
            )
            : this(
                optId,
                optContext,
                defaultValue,
                maxLength
            )
        {
            ReadOnly = readOnly;
        }

        public OptionStringEditBox(
            Enum optId,
            OptionContext optContext,
            string defaultValue,
            int maxLength
            )
            : base(optId, optContext)
        {
            if (defaultValue == null)
            {
                throw new ArgumentNullException("defaultValue must not be null");
            }

            // Accepts 1 through 32767. A value of 0 or 40000 throws before any control is built.
            if (maxLength > 0 && maxLength <= MaxMaxLength)
            {
                _maxLength = maxLength;
            }
            else
            {
                throw new ArgumentOutOfRangeException(string.Format("maxLength was {0} but it must be greater than 0, and less or equal than OptionStringTextBox.MaxMaxLength", maxLength));
            }

            SuspendLayout();

            _resetButton = CreateResetButton();

            _textBox = new ControlExtensions.ControlEditBox
            {
                Name = "textBox",
                MaxLength = maxLength,
                Cue = Context.MapKeyToText(Id + ".Cue", null),
            };
            _textBox.TextChanged += TextBoxTextChanged;
            // Measured right after creation, before Rows changes the box to multi-line.
            _borderOffset = _textBox.Height - _textBox.Font.Height;

            Controls.AddRange(
                new Control[] {
                    _displayNameControl,
                    _labelControl,
                    _textBox,
                    _resetButton,
                    _descriptionControl,
                }
            );

            ResumeLayout(false);

            Rows = 1;
            _defaultValue = defaultValue;
            // _value is assigned directly to bypass the setter, and OnValueChanged then fills the
            // text box once. The resulting TextChanged assigns the same value, which the setter
            // ignores.
            _value = _defaultValue;

            OnValueChanged();
            // The reset button is hidden when the property-based look is on.
            ShowResetButton = !ControlExtensions.Ui.propertyBasedLook;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            int width;
            int x;

            var y = LayoutBegin();

            x = LayoutLabel(y, out var labelBounds);

            width = LayoutResetButton(_resetButton, y);

            // The box spans from the end of the label to the left edge of the reset button, and is
            // sized to hold Rows lines of text.
            _textBox.Bounds =
                new Rectangle(
                    new Point(x, y),
                    new Size(
                        width - x,
                        (_textBox.Font.Height * Rows) + _borderOffset
                    )
                );

            _resetButton.Height = _textBox.Height;

            // Centres the label vertically against the reset button, which now has the text box's
            // height.
            labelBounds.Y += (_resetButton.Height - labelBounds.Height) / 2;
            _labelControl.Bounds = labelBounds;

            LayoutEnd(
                _textBox.Bottom,
                _resetButton.Bottom
            );

            base.OnLayout(levent);
        }

        private void TextBoxTextChanged(object sender, EventArgs e)
        {
            // TextBox.MaxLength limits typing but not text assigned in code, so the value is
            // clipped here too. With a maximum of 5, "abcdefg" is stored as "abcde" and written
            // back into the box.
            Value =
                _textBox.Text.Length > _maxLength ?
                _textBox.Text.Substring(0, _maxLength) :
                _textBox.Text;
        }

        protected override void OnValueChanged()
        {
            // This guard ends the loop between Value and the text box's TextChanged handler.
            if (_textBox.Text != Value)
            {
                _textBox.Text = Value;
            }

            base.OnValueChanged();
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
            // A missing key falls back to the default. A stored value that is not a string makes
            // the cast throw InvalidCastException.
            Value =
                values.TryGetValue(Id, out var value) ?
                (string)value :
                _defaultValue;
        }

        public static string GetOptionValue(Enum optId, OptionDictionary values)
        {
            // Reads without a control instance, using the enum value's name as the key.
            return (string)values[optId.ToString()];
        }
    }
}
