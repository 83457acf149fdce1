using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace ControlExtensions
{
    /// <summary>
    /// Displays text or an image
    /// Based on Label, double buffered and drawn with the system flat style
    /// </summary>
    public sealed class ControlLabel : Label
    {
        public ControlLabel()
        {
            // Double buffering avoids flicker when the label is stretched to draw the etched line.
            DoubleBuffered = true;
            FlatStyle = System.Windows.Forms.FlatStyle.System;
           
        }
    }
}
