using System.Drawing;
using System.Windows.Forms;

namespace ControlExtensions
{
    /// <summary>
    /// Footer text of an option: wraps within the proposed width and grows in height to fit.
    /// </summary>
    public sealed class ControlDescription : Label
    {
        public ControlDescription()
        {
            DoubleBuffered = true;
            UseMnemonic = false;
            ForeColor = SystemColors.GrayText;
        }

        /// <summary>
        /// The text wraps at the proposed width; the height is what the wrapped lines need.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            int width = proposedSize.Width > 1 ? proposedSize.Width : int.MaxValue;
            Size textSize = TextRenderer.MeasureText(Text, Font, new Size(width, int.MaxValue), TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);
            return new Size(proposedSize.Width > 1 ? proposedSize.Width : textSize.Width, textSize.Height);
        }
    }
}
