/*
 * Draws a horizontal etched separator. Under the Aero visual style it paints a flattened group-box
 * frame itself; under every other style it hosts a child ControlLabel with a sunken 3D border that
 * fills the control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace ControlExtensions
{
    /// <summary>
    /// Presents a horizontal etched line used to visually group together related controls
    /// in a dialog box or window.
    /// </summary>
    public sealed class ControlEtchedLine : Control
    {
        #region Variables

        bool _selfDrawn = false;	// set automatically
        Label _label = null;		// set automatically, only used if _selfDrawn == false

        #endregion

        /// <summary>
        /// Picks the drawing mode from Ui.CurrentVisualStyleClass and adds or removes the child
        /// label to match; an unknown style value throws InvalidEnumArgumentException. Calling it
        /// again after a style change removes the label when switching to self-drawn, and the label
        /// object is kept for later reuse.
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
            if (_selfDrawn && _label != null && Controls.Contains(_label))
            { //revert to self-drawn
                // Layout is suspended around the change and then run once, and Invalidate(true)
                // repaints the children too.
                SuspendLayout();
                Controls.Remove(_label);
                ResumeLayout(false);
                PerformLayout();
                Invalidate(true);
                return;
            }
            else
            {
                if (!_selfDrawn)
                {
                    if (this._label != null
                    || !Controls.Contains(_label))
                    {
                        if (this._label == null)
                        {
                            _label = new ControlLabel()
                            {
                                BorderStyle = BorderStyle.Fixed3D,
                            };
                        }
                        SuspendLayout();
                        Controls.Add(_label);
                        ResumeLayout(false);
                        PerformLayout();
                        Invalidate(true);
                    }
                }
            }
        }

        public ControlEtchedLine()
        {
            InitForCurrentVisualStyle();

            DoubleBuffered = true;
            ResizeRedraw = true;
            TabStop = false;
            SetStyle(ControlStyles.Selectable, false);
        }

        /// <summary>
        /// Height is fixed at 2 pixels whatever is proposed; the width is taken as offered.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            return new Size(proposedSize.Width, 2);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (_selfDrawn)
            {
                // A group-box frame one scaled pixel high collapses into a line across the full
                // width.
                GroupBoxRenderer.DrawGroupBox(e.Graphics, new Rectangle(0, 0, this.Width, Ui.ScaleHeight(1)), GroupBoxState.Normal);
            }
            base.OnPaint(e);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            if (!_selfDrawn)
            {
                // The label covers the whole control, so its Fixed3D border forms the line. _label
                // is non-null here because the constructor's call to InitForCurrentVisualStyle
                // created it when not self-drawn.
                _label.Bounds = new Rectangle(0, 0, this.Width, this.Height);
            }
            base.OnLayout(levent);
        }
    }
}
