#region Using directives

using System;
using System.Windows.Forms;
using System.Drawing;

using ControlExtensions;

#endregion

namespace OptionControls
{
    /// <summary>
    /// Allows users to select a file with a common OpenFileDialog with a
    /// defined filter that was set in the options of the control. A configurable
    /// textbox shows the results. The maximum length of the textbox is set
    /// in the constructor.
    /// </summary>
    public sealed class OptionFileOpenSelector : OptionControl
    {
        /// <summary>
        /// The textbox is kept in step with Value both ways: typing updates Value through
        /// TextBoxTextChanged, and OnValueChanged copies Value back only when the two differ, which
        /// stops the loop.
        /// </summary>
        private readonly ControlExtensions.ControlEditBox _textBox;
        private readonly ControlExecuteButton _browseButton;
        private readonly Button _resetButton;

        /// <summary>
        /// Captured right after creation so every layout pass restores the textbox to its natural
        /// height, whatever the label or buttons measure.
        /// </summary>
        private readonly int _baseTextBoxHeight;
        private readonly int _maxLength;

        private string _value;
        private string _defaultValue;

        /// <summary>
        /// Upper bound accepted for maxLength; the three-argument constructor uses it as the
        /// default, so a selector built without a length accepts up to 32767 characters.
        /// </summary>
        public static int MaxMaxLength
        {
            get
            {
                return 32767;
            }
        }

        /// <summary>
        /// The text that will be showed in the textbox of the control
        /// </summary>
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Skips OnValueChanged when the text is unchanged, so re-assigning the same value
                // raises no change notification.
                if (_value != value)
                {
                    _value = value;
                    OnValueChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the cue (gray watermark) text that appears in the
        /// textbox of this control before the user enters any text.
        /// </summary>
        /// <value>The cue text.</value>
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

        /// <summary>
        /// Creates a new instance of the OptionFileOpenSelector with no
        /// default value.
        /// </summary>
        /// <param name="optId">The id of this control.</param>
        /// <param name="optContext">The context of where the option control is used.</param>
        public OptionFileOpenSelector(Enum optId, OptionContext optContext)
            : this(optId, optContext, string.Empty)
        {
        }

        /// <summary>
        /// Creates a new instance of the OptionFileOpenSelector with a
        /// default value. The control will be set to the max length
        /// for the textbox.
        /// </summary>
        /// <param name="optId">The id of this control.</param>
        /// <param name="optContext">The context of where the option control is used.</param>
        /// <param name="defaultValue">The default value of the textbox.</param>
        public OptionFileOpenSelector(Enum optId, OptionContext optContext,
            string defaultValue)
            : this(optId, optContext, defaultValue, MaxMaxLength)
        {
        }

        /// <summary>
        /// Creates a new instance of the OptionFileOpenSelector with a
        /// default value, maximum length, and a readonly flag.
        /// </summary>
        /// <param name="optId">The id of this control.</param>
        /// <param name="optContext">The context of where the option control is used.</param>
        /// <param name="defaultValue">The default value of the textbox.</param>
        /// <param name="maxLength">
        /// The maximum length of the textbox represented by an integer.
        /// </param>
        /// <param name="readOnly">
        /// Specifies if the textbox is read only or not.
        /// </param>
        public OptionFileOpenSelector(Enum optId, OptionContext optContext,
            string defaultValue, int maxLength, bool readOnly)
            : this(optId, optContext, defaultValue, maxLength)
        {
            // Set after the chained constructor has built the controls, since the base
            // constructors run first.
            ReadOnly = readOnly;
        }

        /// <summary>
        /// Creates a new instance of the OptionFileOpenSelector with a
        /// default value, and a maximum length.
        /// </summary>
        /// <param name="optId">The id of this control.</param>
        /// <param name="optContext">The context of where the option control is used.</param>
        /// <param name="defaultValue">The default value of the textbox.</param>
        /// <param name="maxLength">
        /// The maximum length of the textbox represented by an integer.
        /// </param>
        public OptionFileOpenSelector(Enum optId, OptionContext optContext,
            string defaultValue, int maxLength)
            : base(optId, optContext)
        {
            // An empty string is the "no default" case; null is rejected because Value, reset and
            // the options dictionary all take the default as a string.
            if (defaultValue == null)
            {
                throw new ArgumentNullException(
                    "defaultValue must not be null");
            }

            // Valid range is 1..MaxMaxLength inclusive, so 0 or a negative length throws instead
            // of producing a textbox that accepts nothing.
            if (maxLength <= 0 || maxLength > MaxMaxLength)
            {
                throw new ArgumentOutOfRangeException(string.Format(
                    "maxLength was {0} but it must be greater than 0, and less " +
                    "or equal than OptionStringTextBox.MaxMaxLength",
                    maxLength));
            }

            _maxLength = maxLength;

            // Layout stays suspended while the child controls are created and added, so OnLayout
            // does not run against a half-built control set.
            SuspendLayout();

            _resetButton = CreateResetButton();

            _textBox = new ControlExtensions.ControlEditBox
            {
                Name = "textBox",
                MaxLength = maxLength,
                Cue = Context.MapKeyToText(Id + ".Cue", null)
            };
            _textBox.TextChanged += TextBoxTextChanged;
            // Read before the control is laid out, while the textbox still has its default height.
            _baseTextBoxHeight = _textBox.Height;

            _browseButton = new ControlExecuteButton
            {
                Name = "browseButton",
                Text = Ui.MapKeyToText("Command.Browse")
            };
            _browseButton.Click += BrowseButton_Click;

            // The display name, label and description controls come from the base class and are
            // added here with this control's own children.
            Controls.AddRange(new Control[]
               {
                   _displayNameControl,
                   _labelControl,
                   _textBox,
                   _browseButton,
                   _resetButton,
                   _descriptionControl
               });

            ResumeLayout(false);

            // The dialog settings are read once at construction; Filter and DefaultExt may come
            // back null, and BrowseButton_Click handles a null Filter.
            Title = Context.MapKeyToText(Id + ".Title");
            Filter = Context.MapKeyToText(Id + ".Filter", null);
            DefaultExt = Context.MapKeyToText(Id + ".DefaultExt", null);

            // _value is assigned directly rather than through Value, so the textbox is filled by
            // the explicit OnValueChanged call below even when the default is empty.
            _defaultValue = defaultValue;
            _value = _defaultValue;

            OnValueChanged();

            // The reset button is hidden when Ui.propertyBasedLook is set.
            ShowResetButton = !Ui.propertyBasedLook;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            int y = LayoutBegin();
            int rollingRight, textBoxLeft;

            Rectangle labelBounds;
            textBoxLeft = LayoutLabel(y, out labelBounds);

            // Layout runs right to left: the reset button takes the far right, the browse button
            // sits to its left, and the textbox fills what remains after the label.
            rollingRight = LayoutResetButton(_resetButton, y);

            // We don't want to use GetPreferredWidth for the browse button
            Size preferredBrowseButtonSize = _browseButton.GetPreferredSize(Size.Empty);
            _browseButton.Bounds = new Rectangle(rollingRight - preferredBrowseButtonSize.Width, y, preferredBrowseButtonSize.Width, preferredBrowseButtonSize.Height);
            // Leaves a Ui.hMargin gap between the textbox and the browse button.
            rollingRight = _browseButton.Left - Ui.hMargin;

            _textBox.Location = new Point(textBoxLeft, y);
            _textBox.Width = rollingRight - textBoxLeft;
            _textBox.Height = _baseTextBoxHeight;

            // Centres the label vertically on the textbox; for a 20-pixel textbox and a 14-pixel
            // label it moves down 3 pixels.
            labelBounds.Y += (_textBox.Height - labelBounds.Height) / 2;
            _labelControl.Bounds = labelBounds;

            // Matches the reset button to the browse button so both buttons line up in the row.
            _resetButton.Height = _browseButton.Height;
            LayoutEnd(new[]
            {
                _textBox.Bottom,
                _browseButton.Bottom,
                _resetButton.Bottom
            });

            base.OnLayout(levent);
        }

        private void TextBoxTextChanged(object sender, EventArgs e)
        {
            //need to conform on sizing constraints
            Value = _textBox.Text.Length > _maxLength ?
                _textBox.Text.Substring(0, _maxLength) : _textBox.Text;
        }

        /// <summary>
        /// Sets or gets the title of the OpenFileDialog
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Sets or gets the filter of the OpenFileDialog
        /// </summary>
        public string Filter { get; set; }

        /// <summary>
        /// Sets or gets the DefaultExt of the OpenFileDialog
        /// </summary>
        public string DefaultExt { get; set; }

        private void BrowseButton_Click(object sender, EventArgs e)
        {
            // The current text is passed as FileName so the dialog opens on the file already
            // chosen.
            OpenFileDialog dlg = new OpenFileDialog
            {
                Title = Title,
                DefaultExt = DefaultExt,
                FileName = _textBox.Text
            };

            if (Filter != null)
            {
                dlg.Filter = Filter;
            }
            else
            {
                // Without a configured filter the dialog offers a single localized "all files"
                // entry matching *.*.
                dlg.Filter = Ui.MapKeyToText("File.AllFiles") + " (*.*)|*.*";
            }

            // When the dialog is cancelled the current value is left untouched.
            if (dlg.ShowDialog() != DialogResult.OK)
                return;
            // Setting the text raises TextChanged, which updates Value and the change
            // notification.
            _textBox.Text = dlg.FileName;
        }

        protected override void OnValueChanged()
        {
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
            object valueObj;

            // A missing key falls back to the default; a value of another type makes the cast
            // throw.
            Value = values.TryGetValue(Id, out valueObj) ? (string)valueObj : _defaultValue;
        }

        /// <summary>
        /// Gets the value (the selected file) of this control
        /// </summary>
        /// <param name="values">A dictionary of option value pairs.</param>
        /// <param name="optId">Id of option to retrieve</param>
        /// <returns>The string representation of the selected file.</returns>
        public static string GetOptionValue(Enum optId, OptionDictionary values)
        {
            // Indexes the dictionary directly, so a missing key throws rather than returning a
            // default.
            return (string)values[optId.ToString()];
        }
    }
}
