/*
 * A group box whose caption can be swapped for a check box, so the user can switch the whole group
 * on or off. Setting Activatable shows the hidden check box at the caption position and moves the
 * caption text onto it. The base caption then holds only a single space. ActivatedChanged passes
 * on the check box's CheckedChanged, but only while Activatable is true.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ControlExtensions
{
    public class ControlGroupBox
        : GroupBox
    {
        private readonly CheckBox _checkBox;
        private bool _activatable;
        
        public bool Activatable
        {
            get
            {
                return _activatable;
            }
            
            set
            {
                if (value != _activatable)
                {
                    // The caption is read before the flag flips and written back afterwards. The
                    // Text property therefore moves it from the base caption to the check box, or
                    // back again.
                    string caption = Text;
                    _activatable = value;
                    _checkBox.Visible = value;
                    Text = caption;
                }
            }
        }
        
        public bool Activated
        {
            get
            {
                return _checkBox.Checked;
            }
            
            set
            {
                _checkBox.Checked = value;
            }
        }

        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Changing Activated while the box is not activatable still changes the check state,
            // but raises no event.
            if (Activatable && _ActivatedChanged != null)
            {
                _ActivatedChanged(this, e);
            }
        }

        private EventHandler _ActivatedChanged;
        public event System.EventHandler ActivatedChanged
        {
            add {_ActivatedChanged += value;}
            remove {_ActivatedChanged -= value;}
        }

        /// <summary>
        /// This is declared with new, so code that reads Text through a GroupBox or Control
        /// reference gets the base caption. That base caption is a single space while the box is
        /// activatable.
        /// </summary>
        public new string Text
        {
            get
            {
                if (Activatable)
                {
                    return _checkBox.Text;                
                }
                else
                {
                    return base.Text;
                }
            }
            
            set
            {
                if (Activatable)
                {
                    _checkBox.Text = value;
                    base.Text = " ";
                }
                else
                {
                    base.Text = value;
                }
            }
        }

        protected override void OnLayout (LayoutEventArgs levent)
        {
            // Places the check box on the top edge, ten scaled units in from the left, and sizes
            // it to its preferred size.
            _checkBox.Location = new Point(ClientRectangle.X + Ui.ScaleWidth(10), ClientRectangle.Y);
            _checkBox.Size = _checkBox.GetPreferredSize(new Size(0, 0));
            base.OnLayout(levent);
        }
        
        public ControlGroupBox()
        {
            _checkBox = new CheckBox();
            // The check box starts hidden and unchecked until Activatable is set.
            _checkBox.Visible = false;
            _checkBox.Checked = false;
            _checkBox.Name = Name;
            _checkBox.CheckedChanged += new EventHandler(CheckBox_CheckedChanged);

            Controls.Add(_checkBox);
        }
    }
}
