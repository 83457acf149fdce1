using System.Drawing;
using System.Windows.Forms;

namespace ControlExtensions
{
    /// <summary>
    /// Button with a drop-down arrow at its right that opens SplitMenuStrip below the button.
    /// </summary>
    public class ControlSplitButton : Button
    {
        private int ArrowWidth { get { return Ui.ScaleWidth(16); } }

        public ContextMenuStrip SplitMenuStrip { get; set; }

        /// <summary>
        /// The text's size plus the arrow area and the button's padding.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            Size textSize = TextRenderer.MeasureText(string.IsNullOrEmpty(Text) ? " " : Text, Font);
            return new Size(textSize.Width + ArrowWidth + Ui.ScaleWidth(16), textSize.Height + Ui.ScaleHeight(10));
        }

        protected override void OnClick(System.EventArgs e)
        {
            if (SplitMenuStrip != null)
            {
                SplitMenuStrip.Show(this, new Point(0, Height));
            }
            base.OnClick(e);
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            // The arrow sits in the middle of the rightmost ArrowWidth pixels.
            Ui.FillArrowScaled(pevent.Graphics, Enabled ? SystemColors.ControlText : SystemColors.GrayText,
                new Point(Width - ArrowWidth / 2 - 2, Height / 2), ArrowDirection.Down);
        }
    }
}
