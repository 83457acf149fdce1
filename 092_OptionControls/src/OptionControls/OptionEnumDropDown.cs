/*
 * Presents TEnum's values in a drop-down list, optionally with a bitmap per value, and keeps the
 * list selection and the typed Value in step. Setting Value raises OnValueChanged only on a real
 * change. The OnValueChanged override moves the combo selection to the value's index before
 * notifying the base class. A user selection comes back through ComboBoxSelectedIndexChanged,
 * which maps the index to an enum value and sets Value only when the two differ, so the round trip
 * ends. The value is stored under the single key Id as a boxed TEnum.
 */
namespace OptionControls
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using ControlExtensions;

    public sealed class OptionEnumDropDown<TEnum>
        : OptionControl
        where TEnum : struct
    {
        private readonly ControlComboBox _comboBox;
        private readonly Button _resetButton;
        private Image[] _Images;

        public System.Drawing.Image[] Images
        {
            get { return _Images; }
            set
            {
            }
        }
        /// <summary>
        /// This delegate supplies the picture for each enum value. The constructor also calls it
        /// once, for the first value, to size the list.
        /// </summary>
        public delegate Bitmap IdToBitmap(TEnum id);


        private TEnum _value;
        private TEnum _defaultValue;

        public TEnum Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Equals compares the enum values, so reassigning the same value neither notifies
                // nor moves the selection.
                if (!_value.Equals(value))
                {
                    _value = value;
                    OnValueChanged();
                }
            }
        }

        /// <summary>
        /// An option control stands for its value, e.g. (TEnum)(OptionEnumDropDown&lt;TEnum&gt;)control.
        /// </summary>
        public static implicit operator TEnum(OptionEnumDropDown<TEnum> option)
        {
            // A null option throws NullReferenceException here.
            return option.Value;
        }

        public int MaxDropDownItems
        {
            get { return _comboBox.MaxDropDownItems; }
            set { _comboBox.MaxDropDownItems = value; }
        }

        /// <summary>
        /// The default is the first entry of Enum.GetValues.
        /// </summary>
        public OptionEnumDropDown(Enum optId, OptionContext optContext)
            : this(optId, optContext, (TEnum)Enum.GetValues(typeof(TEnum)).GetValue(0))
        {
        }

        public OptionEnumDropDown(Enum optId, OptionContext optContext, TEnum defaultValue, bool readOnly)
            : this(optId, optContext, defaultValue)
        {
            ReadOnly = readOnly;
        }

        public OptionEnumDropDown(Enum optId, OptionContext optContext, TEnum defaultValue)
            : this(optId, optContext, defaultValue, null)
        {
        }

        public OptionEnumDropDown(Enum optId, OptionContext optContext, TEnum defaultValue, IdToBitmap idToBitmap)
            : base(optId, optContext)
        {
            SuspendLayout();

            Size bitmapSize = Size.Empty;
            // Only the first value's bitmap decides the size passed to ControlComboBox, and that
            // probe bitmap is disposed right after its size is read.
            if (idToBitmap != null)
            {
                var bitmap = idToBitmap((TEnum)Enum.GetValues(typeof(TEnum)).GetValue(0));
                bitmapSize = bitmap.Size;
                bitmap.Dispose();
            }
            _comboBox = new ControlComboBox(bitmapSize)
            {
                Name = Id + ".ComboBox",
                DropDownStyle = ComboBoxStyle.DropDownList,
                AutoSize = true,
                FlatStyle = FlatStyle.System
            };

            _comboBox.SelectedIndexChanged += ComboBoxSelectedIndexChanged;

            // Items are added in Enum.GetValues order, so a combo index equals the position that
            // GetEnumIndexByValue and GetEnumValueByIndex use.
            foreach (var value in Enum.GetValues(typeof(TEnum)))
                _comboBox.Add(optContext.MapKeyToText(typeof(TEnum).Name + "." + value.ToString()), idToBitmap == null ? null : idToBitmap((TEnum)value));

            ToolTip.SetToolTip(_comboBox, optContext.MapKeyToText(Id + ".ToolTip", null));
            _comboBox.TabIndex = 1;

            _resetButton = CreateResetButton();
            Controls.AddRange(new Control[]
                              {
                                  _displayNameControl,
                                  _labelControl,
                                  _comboBox,
                                  _resetButton,
                                  _descriptionControl
                              });

            _defaultValue = defaultValue;
            // _value starts as default(TEnum). If defaultValue equals that, the setter sees no
            // change and skips OnValueChanged, so the call on the next line makes sure the
            // selection is set.
            Value = _defaultValue;
            OnValueChanged();

            ShowResetButton = !Ui.propertyBasedLook; 

            ResumeLayout(false);
            PerformLayout();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            int top = LayoutBegin();
            int left;

            // Do Labels
            Rectangle labelRect;
            left = LayoutLabel(top, out labelRect);

            int right = LayoutResetButton(_resetButton, top);
            _comboBox.Bounds = new Rectangle(left, top, right - left, _comboBox.Height);
            // The label and the reset button are centred vertically on the combo. Example: combo
            // height 24 and label height 16 move the label down 4.
            labelRect.Y += (_comboBox.Height - labelRect.Height)/2;
            _labelControl.Bounds = labelRect;
            _resetButton.Top = _comboBox.Top + (_comboBox.Height - _resetButton.Height) / 2;

            LayoutEnd(new[] { _comboBox.Bottom, _resetButton.Bottom});

            base.OnLayout(levent);
        }

        protected override void OnValueChanged()
        {
            // Updating SelectedIndex raises SelectedIndexChanged, whose handler finds the index
            // already matches Value and stops there.
            int index = GetEnumIndexByValue(Value);
            if (_comboBox.SelectedIndex != index)
            {
                _comboBox.SelectedIndex = index;
            }

            base.OnValueChanged();
        }

        protected override void OnReset()
        {
            Value = _defaultValue;
        }

        private void ComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            var newValue = GetEnumIndexByValue(Value);
            // Converts only when the selection differs from Value, so a change that OnValueChanged
            // itself made does not loop back.
            if (newValue != _comboBox.SelectedIndex)
            {
                Value = GetEnumValueByIndex(_comboBox.SelectedIndex);
            }
        }

        private int GetEnumIndexByValue(TEnum itemValue)
        {
            // First, make sure we're actually dealing with an Enum
            object[] attributes = typeof(TEnum).GetCustomAttributes(typeof(FlagsAttribute), true);
            if (attributes.Length > 0)
            {
                throw new ArgumentOutOfRangeException("Enums with [Flags] are not currently supported");
            }

            // Now do an obscene amount of work to deal with the fact 
            // that we can't declare "where TEnum : System.Enum".
            var enumValues = Enum.GetValues(typeof(TEnum));
            int itemIndex = Array.IndexOf(enumValues, itemValue);

            // Throw an exception if we couldn't find this value
            if (itemIndex == -1)
            {
                throw new ArgumentOutOfRangeException(string.Format(
                    "itemValue ({0}) is not a valid enum value for {1}", itemValue, typeof(TEnum).FullName));
            }

            return itemIndex;
        }

        private TEnum GetEnumValueByIndex(int index)
        {
            // The cast works because Enum.GetValues returns an array of the enum type. The index
            // must lie in 0 to count − 1, so -1 for "no selection" throws.
            var enumValues = (TEnum[])Enum.GetValues(typeof(TEnum));
            return enumValues[index];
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
            object outvObj;
            // A missing key restores the default; a stored entry must be a boxed TEnum, or the
            // unboxing cast throws.
            Value = values.TryGetValue(Id, out outvObj) ? (TEnum)outvObj : _defaultValue;
        }

        public static TEnum GetOptionValue(Enum optId, OptionDictionary values)
        {
            return (TEnum)values[(optId.ToString())];

        }
    }
}
