using System;
using System.Drawing;
using System.Windows.Forms;

namespace ToolStripExtensions
{
    /// <summary>
    /// Menu item of a group of choices: checking it unchecks the other radio items of the same
    /// drop-down.
    /// </summary>
    public class ToolStripMenuItemRadioButton : ToolStripMenuItem
    {
        public ToolStripMenuItemRadioButton(string text, Image image, EventHandler onClick)
            : base(text, image, onClick)
        {
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            if (Checked && Owner != null)
            {
                foreach (ToolStripItem item in Owner.Items)
                {
                    ToolStripMenuItemRadioButton other = item as ToolStripMenuItemRadioButton;
                    if (other != null && other != this)
                        other.Checked = false;
                }
            }
        }
    }
}
