using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.XPath;
using ControlExtensions;

namespace OptionControls
{
	/// <summary>
	/// Shows one radio button per TEnum name. TEnum must be an enum without [Flags], or index
	/// lookups throw.
	/// </summary>
	public sealed class OptionEnumRadioButtons<TEnum> : OptionControl
		where TEnum : struct
    {
		private readonly UserControl _buttonsPanel;
		private readonly Button _resetButton;
		private readonly RadioButton[] _radioButtons;
        private TEnum _value;
        private TEnum _defaultValue;
        private bool _packed;

		// public properties
		/// <summary>
		/// On get, obtains the currently selected value.
		/// On set, sets the new value and updates the UI.
		/// </summary>
		public TEnum Value
		{
			get { return _value; }
			set
			{
				// Assigning the current value raises nothing. This also stops the loop between
				// OnValueChanged and RadioButtonCheckedChanged.
				if (!_value.Equals(value))
				{
					_value = value;
					OnValueChanged();
				}
			}
		}

        /// <summary>
        /// An option control stands for its value, e.g. (TEnum)(OptionEnumRadioButtons&lt;TEnum&gt;)control.
        /// </summary>
        public static implicit operator TEnum(OptionEnumRadioButtons<TEnum> option)
        {
            return option.Value;
        }

        /// <summary>
        /// On get, obtains the packed state.
        /// On set, sets the new value for packed state and updates the UI.
        /// </summary>
        public bool Packed
        {
            get { return _packed; }
            set
            {
                if (value != _packed)
                {
                    _packed = value;
                    PerformLayout();
                }
            }
        }

        /// <summary>
        /// Must be at least 1, because OnLayout divides the row width by it.
        /// </summary>
        private int _columns = 1;
        /// <summary>
        /// Get or set the number of columns used for displaying items
        /// </summary>
        public int Columns
        {
            get
            {
                return _columns;
            }
            set
            {
                if (value != _columns)
                {
                    _columns = value;
                    PerformLayout();
                }
            }
        }

        /// <summary>
        /// For a given enum item sets the text displayed
        /// </summary>
        /// <param name="enumItem">A enum item</param>
        /// <param name="title">The text to display for the specific enum item</param>
        public void SetItemTitle(TEnum enumItem, string title)
        {
            // Throws ArgumentOutOfRangeException for a [Flags] enum or a value TEnum does not
            // define.
            var index = GetEnumIndexByItem(enumItem);
            _radioButtons[index].Text = title;
            PerformLayout();
        }

        /// <summary>
        /// For a given enum item set its visibility
        /// </summary>
        /// <param name="enumItem">A enum item</param>
        /// <param name="visible">True if visible</param>
        public void SetItemVisibility(TEnum enumItem, bool visible)
        {
            var index = GetEnumIndexByItem(enumItem);
            _radioButtons[index].Visible = visible;
            PerformLayout();
        }


		/// <summary>
		/// Constructs an OptionEnumRadioButtons object that has all items enabled and
		/// uses the first item defined by TEnum as the default value.
		/// </summary>
		/// <param name="optId">The associated documentation enum value (doesn't have to be exact cast)</param>
		/// <param name="optContext">The dictionary of tooltips for this panel</param>
        public OptionEnumRadioButtons(Enum optId, OptionContext optContext) :
            this(optId, optContext, (TEnum)Enum.GetValues(typeof(TEnum)).GetValue(0))
		{
        }


		/// <summary>
		/// Constructs an OptionEnumRadioButtons object that has all items enabled and
		/// and the default value of <paramref name="defaultValue" />.
		/// </summary>
		/// <param name="optId">The associated documentation enum value (doesn't have to be exact cast)</param>
		/// <param name="optContext">The dictionary of tooltips for this panel</param>
		/// <param name="defaultValue">The default value of the control</param>
		/// <param name="readOnly">The readonly state of the control</param>
        public OptionEnumRadioButtons(Enum optId, OptionContext optContext, TEnum defaultValue, bool readOnly) :
            this(optId, optContext, defaultValue)
		{
			ReadOnly = readOnly; // had to do in 2 steps since both this() and base() get called before this line
		}


        public OptionEnumRadioButtons(Enum optId, OptionContext optContext, TEnum defaultValue) : base(optId, optContext)
        {
            _defaultValue = defaultValue;
            _value = defaultValue;
            // Layout stays suspended until every child is added; the explicit PerformLayout below
            // then lays them out once.
            SuspendLayout();

            // GetNames and GetValues both sort by underlying value, so button i always matches
            // value i of GetValues.
            var enumItems = Enum.GetNames(typeof(TEnum));

            _radioButtons = new RadioButton[enumItems.Length];
            for (int i = 0; i < enumItems.Length; i++)
            {
                _radioButtons[i] = new RadioButton()
                {
                    Name = enumItems[i],
                    Text = optContext.MapKeyToText(typeof(TEnum).Name + "." + enumItems[i], enumItems[i]),
                    FlatStyle = FlatStyle.System,
                    Padding = new Padding(0),
                    Checked = enumItems[i] == _defaultValue.ToString(),
                };
                // The handler is attached after the initializer sets Checked, so checking the
                // default button does not raise it.
                _radioButtons[i].CheckedChanged += RadioButtonCheckedChanged;
            }

            _buttonsPanel = new UserControl();
            _buttonsPanel.Controls.AddRange(_radioButtons);
            _resetButton = CreateResetButton();

            Controls.AddRange(new Control[] { _displayNameControl, _labelControl, _buttonsPanel,
                _resetButton, _descriptionControl });

            // In the property-based look the reset button is hidden.
            ShowResetButton = !Ui.propertyBasedLook;
            Columns = 1;
            ResumeLayout(false);
            PerformLayout();
        }


        protected override void OnLayout(LayoutEventArgs levent)
		{
			int y = LayoutBegin();

			int labelLeft;
			Rectangle rLabel;
			labelLeft = LayoutLabel(y, out rLabel);

			int right;
			right = LayoutResetButton(_resetButton, y);

			// For example, 300 px between label and reset button with 3 columns gives each column
			// 100 px.
			int width = (right - labelLeft) / _columns;
			int buttonLeft = 0;
			int buttonTop = 0;

            // Remove the radioButton items that are not visible from the layout process
            var visibleRadioButtons = new RadioButton[_radioButtons.Length];
            var visible = 0;
            foreach (var radioButton in _radioButtons)
            {
                if (radioButton.Visible)
                {
                    visibleRadioButtons[visible++] = radioButton;
                }
            }

            ///////////////////////////////////////
            // layout radio buttons
            int left = buttonLeft;
            int i = 0;
            for (; i < visible; i++)
            {
                // Packed option means the (possibly) long radio button Texts will be written side-by-side
                if (Packed)
                {
                    // In packed mode every button sits on one row at its preferred size, with a
                    // gap of 2 * vMargin. buttonTop never advances.
                    var rsize = visibleRadioButtons[i].GetPreferredSize(new Size((right - left), 1));
                    visibleRadioButtons[i].Bounds = new Rectangle(new Point(left, buttonTop), rsize);
                    left += rsize.Width + 2 * Ui.vMargin;
                }
                else
                {
                    // Column is i % _columns. For example, with 2 columns, i = 3 sits in column 1
                    // at x = width.
                    visibleRadioButtons[i].Location = new Point(buttonLeft + (i % _columns) * width, buttonTop);
                    visibleRadioButtons[i].Width = width - Ui.hMargin;
                    Ui.LayoutUtility.PerformAutoLayout(visibleRadioButtons[i], Ui.AutoSizeStrategy.ExpandHeightToContentAndKeepWidth, Ui.EdgeSnapOptions.None);

                    // After the last column of a row, the next row starts below the tallest button
                    // of that row.
                    if ((i % _columns) == _columns - 1)
                    {
                        buttonTop = visibleRadioButtons[i].Bottom;
                        for (int j = (i - (_columns - 1)); j < i; ++j)
                        {
                            buttonTop = Math.Max(buttonTop, visibleRadioButtons[j].Bottom);
                        }

                        if (Ui.propertyBasedLook && (i < visible))
                        {
                            buttonTop += Ui.vMargin;
                        }
                    }
                }
            }
            // Buttons are placed inside the panel, so the last one's Bottom is the panel height.
            buttonTop = visible > 0 ? visibleRadioButtons[i - 1].Bottom : y;
            _buttonsPanel.Bounds = new Rectangle(labelLeft, y, (right - labelLeft), buttonTop);
            ///////////////////////////////////////

            if (visible > 0)
            {
                // center label text
                rLabel.Y += (visibleRadioButtons[0].Height - rLabel.Height) / 2;

                // size resetButton
                if (_resetButton.Bottom > _buttonsPanel.Top + visibleRadioButtons[i - 1].Bottom)
                {
                    // Shortens the reset button so it ends where the last visible button ends.
                    _resetButton.Height = _buttonsPanel.Top + visibleRadioButtons[i - 1].Bottom - _resetButton.Top;
                }
            }
            _labelControl.Bounds = rLabel;

            LayoutEnd(_labelControl.Bottom, _buttonsPanel.Bottom);

			base.OnLayout(levent);
		}


		/// <summary>
		/// Checking the button raises RadioButtonCheckedChanged, which sets Value again. That
		/// assignment is equal, so it stops there.
		/// </summary>
		protected override void OnValueChanged()
		{
			// update radio buttons in case we were the
			// ones told about the new value
			int index = GetEnumIndexByItem(this.Value);
			if (index < 0 || index >= _radioButtons.Length) return;

			if (_radioButtons.Length > index && ! _radioButtons[index].Checked)
			{
				_radioButtons[index].Checked = true;
			}

			base.OnValueChanged();
		}


		protected override void OnReset()
		{
			Value = _defaultValue;
		}


		// radio button event handlers
		private void RadioButtonCheckedChanged(object sender, EventArgs e)
		{
			var rb = (RadioButton)sender;

			// Unchecking a button also raises CheckedChanged. Only the newly checked one sets
			// Value, so each change sets it once.
			if (!rb.Checked) return;

			// determine which one fired this event
			int radioButtonIndex = Array.IndexOf(_radioButtons, rb);

			// get item from enum by looking it up in the enum by order
			var items = Enum.GetValues(typeof(TEnum));

			// Maps the button back to its value through the shared sort order of GetNames and
			// GetValues.
			Value = (TEnum)items.GetValue(radioButtonIndex);
		}

		private int GetEnumIndexByItem(TEnum itemValue)
		{
			// Flags enums are rejected: one combined value could match no single button, or
			// several.
			var flags = typeof(TEnum).GetCustomAttributes(typeof(FlagsAttribute), true);
			if (flags.Length > 0) 
				throw new ArgumentOutOfRangeException("Enums with [Flags] are not currently supported");

			var items = Enum.GetValues(typeof(TEnum));
			var ret = Array.IndexOf(items, itemValue);
			if (ret == -1) 
				throw new ArgumentOutOfRangeException(String.Format("itemValue ({0}) is not a valid enum value for {1}", 
                    itemValue, typeof(TEnum).FullName));

			return ret;
		}


		#region Methods for OptionBasedEffectConfigDialog integration
		public override void OptionDefaultToValues(OptionDictionary values) 
			{ values[Id] = _defaultValue; }

		public override void OptionToValues(OptionDictionary values) 
			{ values[Id] = this.Value; }

		/// <summary>
		/// A missing key falls back to the default. A stored value that is not a TEnum makes the
		/// cast throw.
		/// </summary>
		public override void ValuesToOption(OptionDictionary values) 
			{ this.Value = values.TryGetValue(Id, out var value) ? (TEnum)value : _defaultValue; }

        /// <summary>
        /// Unlike ValuesToOption, there is no fallback to a default when the key is absent.
        /// </summary>
        public static TEnum GetOptionValue(Enum optId, OptionDictionary values) 
            { return (TEnum)values[optId.ToString()]; }
		#endregion
    }
}
