using System.Drawing;
using System.Windows.Forms;

namespace ControlExtensions
{
    /// <summary>
    /// An image with a text beside it, drawn like a tool strip label, with a tooltip.
    /// </summary>
    public class ControlToolLabel : ToolStrip
    {
        public ControlToolLabel(Image image, string text, string toolTipText)
        {
            Margin = new Padding(0);
            GripStyle = ToolStripGripStyle.Hidden;
            LayoutStyle = ToolStripLayoutStyle.Flow;
            ImageScalingSize = Ui.ScaleSize(new Size(16, 16));
            Dock = DockStyle.None;
            TabStop = false;
            BackColor = Color.Transparent;
            Renderer = new ToolStripExtensions.ToolStripRendererEx();

            Items.Add(new ToolStripLabel(text, image) { ToolTipText = toolTipText });
        }
    }
}
