/*
 * Edits a folder-path option through a text box, a Browse button that opens a FolderBrowserDialog,
 * and a reset button that restores the default. Typing goes through TextBoxTextChanged into Value,
 * clipped to the maximum length. Value's setter calls OnValueChanged, which writes back to the
 * text box only when the two differ, so the exchange stops after one round. Browsing copies the
 * text box into _browseFolderPath and shows the dialog, on a new STA thread when the UI thread is
 * MTA. It then writes the result into the text box, which updates Value in turn. The
 * OptionDictionary overrides save Value, save the default or load Value under the option's Id.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace OptionControls
{
    public sealed class OptionFileFolderSelector : OptionControl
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
        private readonly ControlExtensions.ControlExecuteButton _browseButton;
        private readonly Button _resetButton;
        /// <summary>
        /// Height captured right after the text box is created, and re-applied on every layout
        /// pass.
        /// </summary>
        private readonly int _baseTextBoxHeight;
        private readonly int _maxLength;
        private string _value;
        private string _defaultValue;

        public string Value
        {
            get
            {
                return _value;
            }

            set
            {
                // String inequality compares by value, so assigning equal text raises no
                // notification.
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

        /// <summary>
        /// Defaults to an empty path and the largest allowed length.
        /// </summary>
        public OptionFileFolderSelector(
            Enum optId,
            OptionContext optContext
            )
            :
            this(
                optId,
                optContext,
                string.Empty
            )
        {
        }

        public OptionFileFolderSelector(
            Enum optId,
            OptionContext optContext,
            string defaultValue
            )
            :
            this(
                optId,
                optContext,
                defaultValue,
                MaxMaxLength
            )
        {
        }

        public OptionFileFolderSelector(
            Enum optId,
            OptionContext optContext,
            string defaultValue,
            int maxLength,
            bool showNewFolderButton,
            bool readOnly
            )
            :
            this(
                optId,
                optContext,
                defaultValue,
                maxLength,
                showNewFolderButton
            )
        {
            // Applied after the whole chain, including ShowNewFolderButton, has run.
            ReadOnly = readOnly;
        }

        public OptionFileFolderSelector(
            Enum optId,
            OptionContext optContext,
            string defaultValue,
            int maxLength,
            bool showNewFolderButton
            )
            :
            this(
                optId,
                optContext,
                defaultValue,
                maxLength
            )
        {
            ShowNewFolderButton = showNewFolderButton;
        }

        public OptionFileFolderSelector(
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

            // The dialog's description text is looked up under the option's key plus ".Action".
            _browseFolderDescription = optContext.MapKeyToText(optId + ".Action");

            SuspendLayout();

            _resetButton = CreateResetButton();

            _textBox = new ControlExtensions.ControlEditBox
            {
                Name = "textBox",
                MaxLength = maxLength,
                Cue = Context.MapKeyToText(Id + ".Cue", null),
            };
            _textBox.TextChanged += TextBoxTextChanged;
            // Read before the first layout, so later layouts restore this original height.
            _baseTextBoxHeight = _textBox.Height;

            _browseButton = new ControlExtensions.ControlExecuteButton
            {
                Name = "browseButton",
                Text = ControlExtensions.Ui.MapKeyToText("Command.Browse"),
            };
            _browseButton.Click += BrowseButton_Click;

            Controls.AddRange(
                new Control[] {
                    _displayNameControl,
                    _labelControl,
                    _textBox,
                    _browseButton,
                    _resetButton,
                    _descriptionControl,
                }
            );

            ResumeLayout(false);

            // _value is assigned directly to bypass the setter, and OnValueChanged is then called
            // once to fill the text box. That raises TextChanged, whose handler assigns the same
            // value, which the setter ignores.
            _defaultValue = defaultValue;
            _value = _defaultValue;

            OnValueChanged();
            // The reset button is hidden when the property-based look is on.
            ShowResetButton = !ControlExtensions.Ui.propertyBasedLook;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            int width;
            int x;

            int y = LayoutBegin();

            x = LayoutLabel(y, out Rectangle labelBounds);

            // Layout works right to left. The value returned here is the right edge left over for
            // the Browse button.
            width = LayoutResetButton(_resetButton, y);

            Size browseButtonSize = _browseButton.GetPreferredSize(new Size(0, 0));
            _browseButton.Bounds =
                new Rectangle(
                    width - browseButtonSize.Width,
                    y,
                    browseButtonSize.Width,
                    browseButtonSize.Height
                );

            // The text box fills the space from the end of the label up to a margin before the
            // Browse button.
            width = _browseButton.Left - ControlExtensions.Ui.hMargin;
            _textBox.Location = new Point(x, y);
            _textBox.Width = width - x;
            _textBox.Height = _baseTextBoxHeight;

            // Centres the label on the text box: a 23-pixel box with a 15-pixel label moves the
            // label down by 4.
            labelBounds.Y += (_textBox.Height - labelBounds.Height) / 2;
            _labelControl.Bounds = labelBounds;

            // Matches the reset button to the Browse button's height.
            _resetButton.Height = _browseButton.Height;

            LayoutEnd(
                _textBox.Bottom,
                _browseButton.Bottom,
                _resetButton.Bottom
            );

            base.OnLayout(levent);
        }

        private void TextBoxTextChanged(object sender, EventArgs e)
        {
            // TextBox.MaxLength limits typing but not text assigned in code, so the value is
            // clipped here as well. With a maximum of 5, "abcdefg" becomes "abcde", and
            // OnValueChanged writes that back into the box.
            Value =
                _textBox.Text.Length > _maxLength ?
                _textBox.Text.Substring(0, _maxLength) :
                _textBox.Text;
        }

        public bool ShowNewFolderButton { get; set; }

        public Environment.SpecialFolder RootFolder { get; set; }

        /// <summary>
        /// These fields pass data between the click handler and BrowseForFolder, because the thread
        /// start delegate takes no arguments.
        /// </summary>
        IWin32Window _browseFolderOwner;
        string _browseFolderDescription;
        string _browseFolderPath;

        private void BrowseForFolder()
        {
            FolderBrowserDialog folderDlg = new FolderBrowserDialog();
            folderDlg.Description = _browseFolderDescription;
            folderDlg.SelectedPath = _browseFolderPath;
            folderDlg.ShowNewFolderButton = ShowNewFolderButton;
            folderDlg.RootFolder = RootFolder;
            // Only OK replaces the path. On cancel the path stays as the text copied in, so
            // writing it back changes nothing.
            if (folderDlg.ShowDialog(_browseFolderOwner) == DialogResult.OK)
            {
                _browseFolderPath = folderDlg.SelectedPath;
            }
        }

        private void BrowseForFolderInSeperateThread()
        {
            // Join blocks the click handler until the dialog closes, so _browseFolderPath holds
            // the result before it is read.
            Thread subThread = new Thread(BrowseForFolder);
            // FolderBrowserDialog needs a single-threaded apartment, and ShowDialog throws
            // ThreadStateException otherwise.
            subThread.SetApartmentState(ApartmentState.STA);
            subThread.Start();
            subThread.Join();
        }

        private void BrowseButton_Click(object sender, System.EventArgs e)
        {
            _browseFolderPath = _textBox.Text;
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.MTA)
            {
                // No owner window is passed, because the dialog runs on a thread other than the
                // one that owns this control.
                _browseFolderOwner = null;
                BrowseForFolderInSeperateThread();
            }
            else
            {
                _browseFolderOwner = this;
                BrowseForFolder();
            }
            // Setting the text raises TextChanged, which clips the text and stores it in Value.
            _textBox.Text = _browseFolderPath;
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
                values.TryGetValue(Id, out object value) ?
                    (string)value :
                    _defaultValue;
        }

        public static string GetOptionValue(Enum optId, OptionDictionary values)
        {
            // Reads without a control instance, using the enum value's name as the key and casting
            // the result to string.
            return (string)values[optId.ToString()];
        }
    }
}
