using System.Drawing;
using System.Windows.Forms;
using ControlExtensions;

namespace ToolStripExtensions
{
    /// <summary>
    /// Split button whose arrow part and drop-down are scaled to the display DPI.
    /// </summary>
    public class ToolStripSplitButtonEx : ToolStripSplitButton
    {
        public ToolStripSplitButtonEx(string text, Image image)
            : base(text, image)
        {
            DropDownButtonWidth = Ui.ScaleWidth(11);
            DropDown = new ToolStripDropDownMenu() { ImageScalingSize = Ui.ScaleSize(new Size(16, 16)), Renderer = new ToolStripRendererEx() };
        }
    }

    /// <summary>
    /// Drop-down button whose drop-down is scaled to the display DPI.
    /// </summary>
    public class ToolStripDropDownButtonEx : ToolStripDropDownButton
    {
        public ToolStripDropDownButtonEx(string text, Image image)
            : base(text, image)
        {
            DropDown = new ToolStripDropDownMenu() { ImageScalingSize = Ui.ScaleSize(new Size(16, 16)), Renderer = new ToolStripRendererEx() };
        }
    }
}
