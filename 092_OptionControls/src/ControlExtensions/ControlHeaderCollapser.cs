/*
 * Builds a collapsible header from a ControlCollapser and a ControlEtchedLine. Collapsed and
 * CollapsedChanged pass through to the collapser, and the event is re-raised with this control as
 * the sender. Changes to Text and RightMargin call PerformLayout. OnLayout gives the collapser its
 * preferred size at the top left, then stretches the line from just after the collapser to the
 * right edge less RightMargin, at half the collapser's height.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ControlExtensions
{
    /// <summary>
    /// Header of a collapsible box: a ControlCollapser (glyph and text, toggled by click or Space)
    /// followed by an etched line up to the right edge, less RightMargin.
    /// </summary>
    public sealed class ControlHeaderCollapser : UserControl
    {
        private readonly ControlCollapser _collapser;
        private readonly ControlEtchedLine _line;
        private int _rightMargin;

        public ControlHeaderCollapser()
        {
            // Layout is suspended so that adding the children does not lay out before both of them
            // exist.
            SuspendLayout();
            _collapser = new ControlCollapser() { Name = "collapser" };
            _collapser.CollapsedChanged += Collapser_CollapsedChanged;
            _line = new ControlEtchedLine() { Name = "line" };
            Controls.AddRange(new Control[] { _collapser, _line });
            ResumeLayout(false);
        }

        public bool Collapsed
        {
            get { return _collapser.Collapsed; }
            set { _collapser.Collapsed = value; }
        }

        public event EventHandler CollapsedChanged;

        private void Collapser_CollapsedChanged(object sender, EventArgs e)
        {
            CollapsedChanged?.Invoke(this, e);
        }

        public override string Text
        {
            get { return _collapser.Text; }
            set
            {
                _collapser.Text = value;
                // The collapser's width depends on its text, so the line must be moved.
                PerformLayout();
            }
        }

        public int RightMargin
        {
            get { return _rightMargin; }
            set
            {
                if (value != _rightMargin)
                {
                    _rightMargin = value;
                    PerformLayout();
                }
            }
        }

        /// <summary>
        /// The proposed width and the collapser's height.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            // This is the same proposed size that OnLayout uses, so the preferred height and the
            // laid-out height agree.
            Size size = _collapser.GetPreferredSize(new Size(1, 1));
            return new Size(Math.Max(proposedSize.Width, size.Width), size.Height);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            Size size = _collapser.GetPreferredSize(new Size(1, 1));
            _collapser.Bounds = new Rectangle(0, 0, size.Width, size.Height);
            int left = _collapser.Right + Ui.hMargin;
            int right = ClientSize.Width - _rightMargin;
            // When the margin leaves no room, the line is hidden and its width is clamped to 0
            // rather than going negative.
            _line.Visible = right > left;
            _line.Bounds = new Rectangle(left, size.Height / 2, Math.Max(0, right - left), _line.GetPreferredSize(Size.Empty).Height);
            base.OnLayout(e);
        }
    }
}
