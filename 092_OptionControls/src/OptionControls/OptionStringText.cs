/*
 * Shows a read-only string in a label beside the option's display name. The string never goes into
 * the option dictionary: the dictionary and reset overrides are all empty. The default text comes
 * from the context's text mapping for Id + ".Text". Setting Value raises ValueChanged only on a
 * real change, and OnValueChanged copies the text into the label and relays out.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ControlExtensions;
using OptionControls;

namespace OptionControls
{
    public sealed class OptionStringText :
        OptionControl
    {
        private readonly Label _valueLabel; // can only contain text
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
                // Assigning an equal string does nothing: no event and no relayout.
                if (_value != value)
                {
                    _value = value;
                    OnValueChanged();
                }
            }
        }

        public OptionStringText(Enum optId, OptionContext optContext)
            : this(optId, optContext, optContext.MapKeyToText(optId + ".Text"))
        {
        }

        public OptionStringText(Enum optId, OptionContext optContext, string defaultValue)
            : base(optId, optContext)
        {
            this.SuspendLayout();
            // The control shows text only, so it is kept out of the tab order.
            this.TabStop = false;

            _valueLabel = new Label { Name = "valueLabel" };

            this.Controls.AddRange(new Control[] { _displayNameControl, _labelControl, _valueLabel, _descriptionControl });
            this.ResumeLayout(false);

            _defaultValue = defaultValue;
            _value = _defaultValue;
            // The field is set directly, so OnValueChanged is called by hand to copy the initial
            // text into the label.
            OnValueChanged();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            int y = LayoutBegin();
            int labelLeft;
            Rectangle labelControlBounds;
            labelLeft = LayoutLabel(y, out labelControlBounds);

            // Width is reserved for the reset button when it is shown, plus one margin.
            int width = this.ClientSize.Width - (OptionShowResetButton() ? Ui.baseIconButtonWidth + Ui.hMargin : 0);

            // For a non-System flat style, the value label starts 3 pixels further left and gets 3
            // pixels more width.
            if (_valueLabel.FlatStyle != FlatStyle.System)
            {
                labelLeft -= 3;
                width += 3;
            }

            // The preferred size is asked for with the width left of the label's start as the
            // bound.
            Size valueLabelSize = _valueLabel.GetPreferredSize(new Size(width - labelLeft, 1));
            _valueLabel.Bounds = new Rectangle(new Point(labelLeft, y), valueLabelSize);

            _labelControl.Bounds = labelControlBounds;
            // The bottoms of both labels go to LayoutEnd.
            LayoutEnd(_labelControl.Bottom, _valueLabel.Bottom);
            base.OnLayout(levent);
        }

        protected override void OnValueChanged()
        {
            if (_valueLabel.Text != this.Value)
            {
                _valueLabel.Text = this.Value;
                this.PerformLayout();
            }
            base.OnValueChanged();
        }

        #region OptionDictionary

        /// <summary>
        /// Empty: the shown text is neither saved, loaded nor given a default in the dictionary.
        /// </summary>
        public override void OptionDefaultToValues(OptionDictionary values)
        {
        }

        public override void OptionToValues(OptionDictionary values)
        {
        }

        public override void ValuesToOption(OptionDictionary values)
        {
        }

        /// <summary>
        /// Empty: Reset leaves the current text as it is.
        /// </summary>
        protected override void OnReset()
        {
        }

        #endregion
    }
}
