/*
 * Edits a set of flags as a multi-column checked list with one item per TEnum member, using the
 * member order of Enum.GetNames, so item index j always matches name j. Defaults are copied at
 * construction, and the reset button and OnReset restore them. Each check change raises
 * ValueChanged through the base class. The state is stored in an OptionDictionary as one bool per
 * member under the key Id + "." + member name.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using PaintDotNet;
using ControlExtensions;

namespace OptionControls
{
    public sealed class OptionEnumCheckedListBox<TEnum> : OptionControl where TEnum : struct
    {
        #region Constructors & Destructor

        public OptionEnumCheckedListBox(Enum optId, OptionContext optContext)
            : this(optId, optContext, new bool[Enum.GetValues(typeof(TEnum)).Length])
        {
        }

        public OptionEnumCheckedListBox(Enum optId, OptionContext optContext, bool[] defaultCheckedValues, bool readOnly)
            : this(optId, optContext, defaultCheckedValues)
        {
            this.ReadOnly = readOnly;
        }

        public OptionEnumCheckedListBox(Enum optId, OptionContext optContext, bool[] defaultCheckedValues)
            : base(optId, optContext)
        {
            // Setting the field first means the later Rows = 3 leaves the value unchanged, so no
            // layout happens before the explicit PerformLayout at the end.
            _rows = 3;

            string[] enumNames = Enum.GetNames(typeof(TEnum));
            // There must be exactly one default per member, otherwise ArgumentException is thrown.
            // The values are copied, so later changes to the caller's array have no effect.
            if (enumNames.Length != defaultCheckedValues.Length)
            {
                throw new ArgumentException("Bad number of default values");
            }
            _defaultValues = new bool[enumNames.Length];
            for (var j = 0; j < enumNames.Length; ++j)
            {
                _defaultValues[j] = defaultCheckedValues[j];
            }
            this.SuspendLayout();
            _listBox = new ControlCheckedListBox()
            {
                CheckOnClick = true,
                IntegralHeight = true
            };
            _listBox.MultiColumn = true;
            // This is only a start value. OnLayout resizes the columns to fit the available width.
            _listBox.ColumnWidth = 100;
            _listBox.ItemChecked += ListBox_ItemChecked;
            
            for (var j = 0; j < enumNames.Length; ++j)
            {
                // Each item's text is looked up under "<enum type name>.<member name>", with the
                // member name as the second argument.
                _listBox.Items.Add(optContext.MapKeyToText(typeof(TEnum).Name + "." + enumNames[j], enumNames[j]), _defaultValues[j]);
            }

            _resetButton = CreateResetButton();            

            this.Controls.Add(_displayNameControl);
            this.Controls.Add(_labelControl);
            this.Controls.Add(_listBox);
            this.Controls.Add(_resetButton);
            this.Controls.Add(_descriptionControl);
            // The reset button is hidden in the property-based look.
            this.ShowResetButton = !Ui.propertyBasedLook;
            this.Rows = 3;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Events

        protected override void OnLayout(LayoutEventArgs levent)
        {
            int vPos = base.LayoutBegin();
            Rectangle labelBounds;
            int left = LayoutLabel(vPos, out labelBounds);
            int right = LayoutResetButton(_resetButton, vPos);
            // Rows + 1 item heights are used. With Rows 3 and a 16-pixel item height, the list is
            // 64 pixels tall.
            int height = (Rows + 1) * _listBox.GetItemHeight(0);

            _listBox.Bounds =
                new Rectangle(left, vPos, right - left, height);
            // Columns take a third of the client width, with at least 10 pixels, so a
            // 270-pixel-wide list gives 90-pixel columns.
            _listBox.ColumnWidth = Math.Max(10, _listBox.ClientSize.Width / 3);

            // Centres the label vertically against the reset button's height. A 24-pixel button
            // and a 16-pixel label move the label down by 4.
            labelBounds.Y += (_resetButton.Height - labelBounds.Height) / 2;
            _labelControl.Bounds = labelBounds;

            base.LayoutEnd(_listBox.Bottom);
            base.OnLayout(levent);
        }

        protected override void OnValueChanged()
        {
            base.OnValueChanged();
        }

        protected override void OnReset()
        {
            for (int j = 0; j < _listBox.Items.Count; ++j)
            {
                _listBox.SetItemChecked(j, _defaultValues[j]);
            }
        }

        private void ListBox_ItemChecked(object sender, EventArgs e)
        {
            // Every check change in the list raises the option's value-change notifications.
            OnValueChanged();
        }

        public bool IsItemChecked(TEnum enumItem)
        {
            var index = GetEnumIndexByItem(enumItem);
            return _listBox.GetItemChecked(index);
        }

        public void CheckItem(TEnum enumItem, bool check)
        {
            var index = GetEnumIndexByItem(enumItem);
            // SetItemChecked is called only when the state differs from the requested one.
            if (_listBox.GetItemChecked(index) != check)
            {
                _listBox.SetItemChecked(index, check);
            }
        }

        public void SetItemTitle(TEnum enumItem, string title)
        {
            var index = this.GetEnumIndexByItem(enumItem);
            _listBox.Items[index] = title;
            this.PerformLayout();
        }

        private int GetEnumIndexByItem(TEnum enumItem)
        {
            // Flags enums are rejected on every lookup. Otherwise the index is the position in
            // Enum.GetValues, which follows the same order as the names used for the items. When
            // two members share a value, the first one's index is returned.
            object[] flags = typeof(TEnum).GetCustomAttributes(typeof(FlagsAttribute), true);
            if(flags.Length > 0)
            {
                throw new ArgumentOutOfRangeException("Enums with [Flags] are not currently supported");
            }
            Array values = Enum.GetValues(typeof(TEnum));
            var index = Array.IndexOf(values, enumItem);
            if (index == -1)
            {
                throw new ArgumentOutOfRangeException(String.Format("itemValue ({0}) is not a valid enum value for {1}", enumItem, typeof(TEnum).FullName));
            }
            return index;
        }

        #endregion

        #region OptionControl Methods

        public override void OptionDefaultToValues(OptionDictionary values)
        {
            string[] enumNames = Enum.GetNames(typeof(TEnum));
            for (var j = 0; j < enumNames.Length; ++j)
            {
                // Stores each default under Id + "." + member name, the same key format that
                // OptionToValues and ValuesToOption use.
                values[Id + "." + enumNames[j]] = _defaultValues[j];
            }
        }

        public override void OptionToValues(OptionDictionary values)
        {
            var enumNames = Enum.GetNames(typeof(TEnum));
            for (var j = 0; j < enumNames.Length; ++j)
            {
                values[Id + "." + enumNames[j]] = _listBox.GetItemChecked(j);
            }
        }

        public override void ValuesToOption(OptionDictionary values)
        {
            string[] enumNames = Enum.GetNames(typeof(TEnum));
            for (var j = 0; j < enumNames.Length; ++j)
            {
                object objBool;
                // A missing key falls back to that item's default. A present value is cast to
                // bool, so a stored value of any other type throws.
                _listBox.SetItemChecked(j, values.TryGetValue(Id + "." + enumNames[j], out objBool) ? (bool)objBool : _defaultValues[j]);
            }
        }

        public static bool GetOptionChecked(Enum optId, TEnum enumItem, OptionDictionary values)
        {
            // Reads directly with the key format used by OptionToValues, so values must already
            // have been filled in for this option.
            return (bool)values[optId.ToString() + "." + enumItem.ToString()];
        }

        #endregion

        #region Member Variables

        private readonly ControlCheckedListBox _listBox;
        private readonly Button _resetButton;

        /// <summary>
        /// Default value list for each item
        /// </summary>
        private bool[] _defaultValues;

        #endregion

        /// <summary>
        /// Sets how many rows tall the list is. Layout adds one extra item height on top of this
        /// number.
        /// </summary>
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
                    this.PerformLayout();
                }
            }
        }
        private int _rows;
    }
}
