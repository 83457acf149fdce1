using System;
using System.Drawing;
using System.Windows.Forms;

namespace ControlExtensions
{
    /// <summary>
    /// Header of an option: its text followed by an etched line that runs to the right edge, less
    /// RightMargin. Not selectable, like ControlEtchedLine.
    /// </summary>
    public sealed class ControlHeaderLabel : Control
    {
        private const TextFormatFlags _textFormatFlags =
            TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding | TextFormatFlags.EndEllipsis;

        private int _rightMargin;

        public int RightMargin
        {
            get { return _rightMargin; }
            set
            {
                if (value != _rightMargin)
                {
                    _rightMargin = value;
                    Invalidate();
                }
            }
        }

        public ControlHeaderLabel()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
            TabStop = false;
            SetStyle(ControlStyles.Selectable, false);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            Invalidate();
            base.OnTextChanged(e);
        }

        /// <summary>
        /// Takes the proposed width and the height of one line of text.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            Size textSize = TextRenderer.MeasureText(string.IsNullOrEmpty(Text) ? " " : Text, Font, Size.Empty, _textFormatFlags);
            return new Size(Math.Max(proposedSize.Width, textSize.Width), textSize.Height);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Size textSize = TextRenderer.MeasureText(Text, Font, Size.Empty, _textFormatFlags);
            TextRenderer.DrawText(e.Graphics, Text, Font, new Point(0, 0), Enabled ? SystemColors.WindowText : SystemColors.GrayText, _textFormatFlags);

            // The etched line starts a margin after the text and sits at the text's middle.
            int left = textSize.Width + (string.IsNullOrEmpty(Text) ? 0 : Ui.hMargin);
            int right = ClientSize.Width - _rightMargin;
            if (right > left)
            {
                int y = textSize.Height / 2;
                e.Graphics.DrawLine(SystemPens.ControlDark, left, y, right - 1, y);
                e.Graphics.DrawLine(SystemPens.ControlLightLight, left, y + 1, right - 1, y + 1);
            }
            base.OnPaint(e);
        }
    }
}
