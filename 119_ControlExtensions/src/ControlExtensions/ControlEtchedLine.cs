using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.VisualStyles;
using System.ComponentModel;

namespace ControlExtensions
{
    /// <summary>
    /// A standard etched line. 
    /// We avoid GroupBox controls because GroupBox auto-magically has the mnemonic (keyboard-shortcut) capability of 
    /// taking focus because of adjacency to one of its child controls. For example, if we did nest a child control 
    /// in a GroupBox, we would have to type '&amp;&amp;' within the group name, if we didn't want the auto-magic. GroupBox doesn't provide a way to disable
    /// the auto-magic, but the Control class and its descendants do. People call the attempt to procure the focus 
    /// "selectability" and they control selectability with the ControlStyles.Selectable bit.
    /// </summary>
    public sealed class ControlEtchedLine : Control
    {
        private bool _selfDrawn;
        private Label _label;

        /// <summary>
        /// With Aero the line is painted through GroupBoxRenderer. Classic, Luna and other styles
        /// use a child label with a sunken 3D border instead. Any other style class throws.
        /// </summary>
        public void InitForCurrentVisualStyle()
        {
            switch (Ui.CurrentVisualStyleClass)
            {
                case Ui.VisualStyleClass.Aero:
                    _selfDrawn = true;
                    break;

                case Ui.VisualStyleClass.Classic:
                case Ui.VisualStyleClass.Luna:
                case Ui.VisualStyleClass.Other:
                    _selfDrawn = false;
                    break;

                default:
                    throw new InvalidEnumArgumentException();
            }

            // When switching to self-drawn, the label is removed but kept, so a later switch back
            // reuses it.
            if (_selfDrawn && (_label != null) && Controls.Contains(_label))
            {
                SuspendLayout();
                Controls.Remove(_label);
                ResumeLayout(false);
                PerformLayout();
                Invalidate(true);
            }
            else if (!_selfDrawn)
            {
                if((_label != null) || !Controls.Contains(_label))
                {
                    if (_label == null)
                    {
                        _label = new ControlLabel() { BorderStyle = BorderStyle.Fixed3D };
                    }

                    SuspendLayout();
                    Controls.Add(_label);
                    ResumeLayout(false);
                    PerformLayout();
                    Invalidate(true);
                }
            }
        }

        public ControlEtchedLine()
        {
            InitForCurrentVisualStyle();

            DoubleBuffered = true;
            ResizeRedraw = true; //forces control to redraw on resize. 
            TabStop = false;
            // Turning off Selectable together with TabStop keeps the line from taking focus by
            // mnemonic or by tabbing.
            SetStyle(ControlStyles.Selectable, false);
        }

        // The line always takes the proposed width and a height of 2 pixels.
        public override Size GetPreferredSize(Size proposedSize)
        {
            return new Size(proposedSize.Width, 2);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (_selfDrawn)
            {
                // Draws a group-box frame only one scaled pixel high across the full width, which
                // appears as a single etched line.
                GroupBoxRenderer.DrawGroupBox(e.Graphics, new Rectangle(0, 0, Width, Ui.ScaleHeight(1)), GroupBoxState.Normal);
            }

            base.OnPaint(e);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            if (!_selfDrawn)
            {
                // The label fills the control so that its 3D border forms the line.
                _label.Bounds = new Rectangle(0, 0, Width, Height);
            }

            base.OnLayout(levent);
        }
    } // class ControlEtchedLine
} // namespace ControlExtensions
