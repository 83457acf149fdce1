/*
 * A WinForms option control that pairs a checkbox with a reset button and keeps a single boolean
 * value. The value and the checkbox stay in step both ways: ticking the box sets Value, and
 * setting Value raises OnValueChanged, which moves the box. Reset restores the default given at
 * construction. OptionDictionary entries keyed by the control's Id carry the default or current
 * value out and a stored value back in.
 */
using ControlExtensions;
using static ControlExtensions.Ui;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using PaintDotNet.PropertySystem;
using System.Collections.Generic;
using System.Resources;

namespace OptionControls
{
    public sealed class OptionBooleanCheckBox : OptionControl
    {
        private readonly CheckBox _checkBox;
        private readonly Button _resetButton;
        /// <summary>
        /// The setter raises OnValueChanged only on a real change, so the
        /// checkbox-to-Value-to-checkbox round trip ends after one pass.
        /// </summary>
        public bool Value
        {
            get { return _value; }
            set
            {
                if (_value != value)
                {
                    _value = value;
                    OnValueChanged();
                }
            }
        }
        private bool _value;
        private bool _defaultValue;

    #region Constructors

        public OptionBooleanCheckBox(Enum optId, OptionContext optContext) :
            this(optId, optContext, false) { }

        /// <summary>Constructs Option control.</summary>
        public OptionBooleanCheckBox(Enum optId, OptionContext optContext, bool defaultValue, bool readOnly) :
            this(optId, optContext, defaultValue)
        {
            this.ReadOnly = readOnly;
        }

        /// <summary>Constructs Option control.</summary>
        public OptionBooleanCheckBox(Enum optId, OptionContext optContext, bool defaultValue) 
            : base(optId, optContext)
        {
            #region Construct
            SuspendLayout();
            
            //--- Create controls contained by this control

            // Create checkbox used to collect user toggle choice
            _checkBox = new CheckBox
                {
                    Name = "checkBox",
                    FlatStyle = FlatStyle.System,
                    Padding = new Padding(0),
                    Text = optContext.MapKeyToText(base.Id + ".Text") // Localized
                };
            _checkBox.CheckedChanged += CheckBoxCheckedChanged;

            // Create button for resetting checkbox value to default
            _resetButton = CreateResetButton();

            // Add controls to panel

            Controls.AddRange(new Control[]
                {
                    _displayNameControl,
                    _labelControl,
                    _checkBox,
                    _resetButton,
                    _descriptionControl
                });
            #endregion

            // The field is written directly and OnValueChanged is called by hand, because the
            // setter would stay silent when the default equals the field's initial false.
            _defaultValue = defaultValue;
            _value = _defaultValue;
            OnValueChanged();
            // The reset button is shown only when the property-based look is off.
            ShowResetButton = !Ui.propertyBasedLook;
            ResumeLayout(false);
        }

        #endregion

        #region OptionControl implementation

        protected override void OnLayout(LayoutEventArgs levent)
        {
            int rowY = LayoutBegin();
            int rowX = LayoutLabel(rowY, out Rectangle labelBounds);
            int width = LayoutResetButton(_resetButton, rowY);
            _checkBox.Location = new Point(rowX, rowY);
            _checkBox.Width = width - rowX;
            LayoutUtility.PerformAutoLayout(_checkBox, AutoSizeStrategy.ExpandHeightToContentAndKeepWidth, EdgeSnapOptions.None);
            // Centres the label on the checkbox row: a 24-pixel checkbox and a 16-pixel label move
            // the label down by 4.
            labelBounds.Y += (_checkBox.Height - labelBounds.Height) / 2;
            _labelControl.Bounds = labelBounds;
            // The reset button is matched to the checkbox height after auto-layout has set that
            // height.
            _resetButton.Height = _checkBox.Height;
            LayoutEnd(_checkBox.Bottom, _resetButton.Bottom);
            base.OnLayout(levent);
        }

        protected override void OnValueChanged()
        {
            _checkBox.Checked = Value;
            base.OnValueChanged();
        }

        protected override void OnReset()
        {
            Value = _defaultValue;
        }

        private void CheckBoxCheckedChanged(object sender, EventArgs e)
        {
            Value = _checkBox.Checked;
        }

        public override void OptionDefaultToValues(OptionDictionary values)
        {
            values[base.Id] = _defaultValue;
        }

        public override void OptionToValues(OptionDictionary values)
        {
            values[base.Id] = Value;
        }
        
        public override void ValuesToOption(OptionDictionary values)
        {
            // A missing key falls back to the default; a stored value that is not a boxed bool
            // makes the cast throw.
            if (values.TryGetValue(base.Id, out object defaultValue))
                Value = (bool)defaultValue;
            else
                Value = _defaultValue;
        }
        
        public static bool GetOptionValue(Enum optId, OptionDictionary values)
        {
            // The key is the enum member's ToString text; the entry must exist and hold a bool, or
            // this throws.
            return (bool)values[optId.ToString()];
        }

        #endregion

    }
}
