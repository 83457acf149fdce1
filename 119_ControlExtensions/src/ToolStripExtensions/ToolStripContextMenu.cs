/*
 * Context menu whose image size is 16 pixels scaled by whatever DPI factors Ui.Init set before
 * construction, or 1 if Init has not run.
 */
using System.Windows.Forms;
using ControlExtensions;
using System.Drawing;

namespace ToolStripExtensions
{
    public class ToolStripContextMenu : ContextMenuStrip
    {
        public ToolStripContextMenu()
        {
            ImageScalingSize = Ui.ScaleSize(new Size(16, 16));
            Renderer = new ToolStripRendererEx();
        }
    }
}
