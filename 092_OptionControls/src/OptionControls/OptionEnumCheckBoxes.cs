/*
 * Shows one check box per name of TEnum and arranges them in a configurable number of columns
 * inside a panel, with an optional reset button on the right. Index i links a check box, its
 * default in _defaultValues and position i of Enum.GetNames and Enum.GetValues, which the
 * framework orders the same way. Any box toggle raises OnValueChanged through
 * CheckBoxCheckedChanged. Each box's state is stored as a separate bool under Id, a dot and the
 * enum name. Enums marked [Flags] are rejected when an item is looked up by value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ControlExtensions;

namespace OptionControls
{
    public sealed class OptionEnumCheckBoxes<TEnum>
        : OptionControl
        where TEnum : struct
    {
        private readonly UserControl _buttonsPanel;
        private readonly Button _resetButton;

        /// <summary>
        /// The box order matches Enum.GetNames, so an enum value's position in Enum.GetValues
        /// selects its box.
        /// </summary>
        private readonly CheckBox[] _checkBoxes;

        private bool[] _defaultValues;

        private int _columns;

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

                    // Each change triggers a relayout, which recomputes the column width and the
                    // row breaks.
                    PerformLayout();
                }
            }
        }

        public bool IsItemChecked(TEnum enumItem)
        {
            // An invalid value, or an enum marked [Flags], throws from GetEnumIndexByItem.
            int itemIndex = GetEnumIndexByItem(enumItem);

            return _checkBoxes[itemIndex].Checked;
        }

        public void CheckItem(TEnum enumItem, bool check)
        {
            int itemIndex = GetEnumIndexByItem(enumItem);

            if (_checkBoxes[itemIndex].Checked != check)
            {
                // Assigning Checked raises CheckedChanged, which in turn raises this control's
                // OnValueChanged.
                _checkBoxes[itemIndex].Checked = check;
            }

        }

        public void SetItemTitle(TEnum enumItem, string title)
        {
            int itemIndex = GetEnumIndexByItem(enumItem);

            _checkBoxes[itemIndex].Text = title;
            // Relayout so that row heights and positions follow the new text.
            PerformLayout();
        }

        public OptionEnumCheckBoxes(Enum optId, OptionContext optContext)
            : this(optId, optContext, new bool[Enum.GetValues(typeof(TEnum)).Length])
        {
        }

        public OptionEnumCheckBoxes(Enum optId, OptionContext optContext, bool[] defaultCheckedValues, bool readOnly)
            : this(optId, optContext, defaultCheckedValues)
        {
            ReadOnly = readOnly;
        }

        public OptionEnumCheckBoxes(Enum optId, OptionContext optContext, bool[] defaultCheckedValues)
            : base(optId, optContext)
        {
            _columns = 1;

            #region Set Default values verification and store locally

            var names = Enum.GetNames(typeof(TEnum));

            // The count must equal the number of enum names. The values are copied so that later
            // changes to the caller's array don't alter the defaults.
            if (names.Length != defaultCheckedValues.Length)
                throw new ArgumentException("Bad number of default values");

            _defaultValues = new bool[names.Length];
            for (int i = 0; i < names.Length; i++) _defaultValues[i] = defaultCheckedValues[i];
            #endregion

            SuspendLayout();

            #region Create the buttons

            _checkBoxes = new CheckBox[names.Length];

            for (int i = 0; i < names.Length; i++)
            {
                // Each box's text comes from MapKeyToText with the key "<enum type name>.<name>",
                // and the bare name is used as fallback.
                _checkBoxes[i] = new CheckBox
                {
                    Name = names[i],
                    Text = optContext.MapKeyToText(typeof(TEnum).Name + "." + names[i], names[i]),
                    FlatStyle = FlatStyle.System, 
                    Padding = new Padding(0),
                    Checked = _defaultValues[i]
                };
                _checkBoxes[i].CheckedChanged += CheckBoxCheckedChanged;

                Ui.Debug("Created checkbox " + i);

            }

            #endregion

            // Create control panel for views
            _buttonsPanel = new UserControl();
            _buttonsPanel.Controls.AddRange(_checkBoxes);


            _resetButton = CreateResetButton();

            Controls.AddRange(new Control[]
                              {
                                  _displayNameControl,
                                  _labelControl,
                                  _buttonsPanel,
                                  _resetButton,
                                  _descriptionControl
                              });

            // The reset button shows only when the property-based look is off.
            ShowResetButton = !Ui.propertyBasedLook; 

            // _columns is already 1, so this setter triggers no layout; the explicit PerformLayout
            // after ResumeLayout does.
            Columns = 1;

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

            // Example: 300 px and 3 columns give 100 px per column and boxes 100 − Ui.hMargin
            // wide. Positions are relative to _buttonsPanel, which is why posX stays 0.
            int columnWidth = (right - left)/Columns;
            int posX = 0;
            int posY = 0;
            int j = 0;

            for (j = 0; j < _checkBoxes.Length; j++)
            {
                _checkBoxes[j].Location = new Point(posX + (j % Columns) * columnWidth, posY);
                _checkBoxes[j].Width = columnWidth - Ui.hMargin;
                
                Ui.LayoutUtility.PerformAutoLayout(
                    _checkBoxes[j],
                    Ui.AutoSizeStrategy.ExpandHeightToContentAndKeepWidth,
                    Ui.EdgeSnapOptions.None);
                
                // At the last column of a row, the next row starts below the lowest box of that
                // row. Example with 2 columns: at j = 1, posY becomes the larger Bottom of boxes 0
                // and 1. With the property-based look, Ui.vMargin is added between rows.
                if ((j % Columns) == Columns - 1)
                {
                    posY = _checkBoxes[j].Bottom;
                    for (int i = j - (Columns - 1); i < j; i++)
                        posY = Math.Max(posY, _checkBoxes[i].Bottom);
                    
                    if (Ui.propertyBasedLook && j < _checkBoxes.Length)
                        posY += Ui.vMargin; 
                }               
            }
            // After the loop j equals the box count, so the panel height comes from the last box's
            // Bottom. With 5 boxes in 2 columns, box 4 alone sets it.
            posY = _checkBoxes[j-1].Bottom;

            _buttonsPanel.Bounds = new Rectangle(left, top, right - left, posY);
            // The label is centred vertically against the first box's height.
            labelRect.Y += (_checkBoxes[0].Height - labelRect.Height) / 2;
            _labelControl.Bounds = labelRect;

            // The reset button is shortened so it ends no lower than the last check box, measured
            // in form coordinates as the panel top plus that box's Bottom.
            if (_resetButton.Bottom > _buttonsPanel.Top + _checkBoxes[j - 1].Bottom)
            {
                _resetButton.Height = _buttonsPanel.Top + _checkBoxes[j - 1].Bottom - _resetButton.Top;
            }

            top = _buttonsPanel.Bottom;

            LayoutEnd(new int[] { top});

            base.OnLayout(levent);
        }

        protected override void OnValueChanged()
        {
            base.OnValueChanged();
        }

        protected override void OnReset()
        {
            // Each box whose state changes raises CheckedChanged, so a reset can raise several
            // value-change notifications.
            for (int i = 0; i < _checkBoxes.Length; i++) _checkBoxes[i].Checked = _defaultValues[i];
        }

        private void CheckBoxCheckedChanged(object sender, EventArgs e)
        {
            OnValueChanged();
        }
        private int GetEnumIndexByItem(TEnum itemValue)
        {
            // First, make sure we're actually dealing with an Enum
            object[] attributes = typeof(TEnum).GetCustomAttributes(typeof(FlagsAttribute), true);
            if (attributes.Length > 0) {
                throw new ArgumentOutOfRangeException("Enums with [Flags] are not currently supported");
            }

            // Now do an obscene amount of work to deal with the fact 
            // that we can't declare "where TEnum : System.Enum".
            var enumValues = Enum.GetValues(typeof(TEnum));
            // Array.IndexOf compares the boxed item with each enum value by Equals and returns -1
            // when nothing matches.
            int itemIndex = Array.IndexOf(enumValues, itemValue);

            // Throw an exception if we couldn't find this value
            if (itemIndex == -1) {
                throw new ArgumentOutOfRangeException(String.Format(
                    "itemValue ({0}) is not a valid enum value for {1}", itemValue, typeof(TEnum).FullName));
            }

            return itemIndex;
        }

        public override void OptionDefaultToValues(OptionDictionary values)
        {
            var names = Enum.GetNames(typeof(TEnum));
            for (int i = 0; i < names.Length; i++) values[Id + "." + names[i]] = _defaultValues[i];
        }

        public override void OptionToValues(OptionDictionary values)
        {
            var names = Enum.GetNames(typeof(TEnum));
            for (int i = 0; i < names.Length; i++) values[Id + "." + names[i]] = _checkBoxes[i].Checked;
        }

        public override void ValuesToOption(OptionDictionary values)
        {
            object outvObj;
            var names = Enum.GetNames(typeof(TEnum));
            for (int i = 0; i < names.Length; i++)
                _checkBoxes[i].Checked = values.TryGetValue(Id + "." + names[i], out outvObj) ? (bool)outvObj : _defaultValues[i];
        }

        public static bool GetOptionChecked(Enum optId, TEnum enumItem, OptionDictionary values)
        {
            // enumItem formats as its enum name, so this key's item part matches the names[i] used
            // when storing.
            return ((bool)values[(optId.ToString() + "." + enumItem)]);
        }
    }
}
