/*
 * Replaces the images on a drop-down menu's StickyLabel child controls with the result of
 * Ui.ScaleImage when the menu opens, once per image.
 */
#region UICode

namespace ToolStripExtensions
{
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;
    using ControlExtensions;

    public class ToolStripDropDownEx : ToolStripDropDown
    {
        /// <summary>
        /// Meant as an Opening handler; the cast throws InvalidCastException if the sender is not a
        /// ToolStripDropDownMenu.
        /// </summary>
        public static void ScaleUpDownArrows_Opening(object sender, CancelEventArgs e)
        {
            var ddm = (ToolStripDropDownMenu)sender;
            foreach (Control control in ddm.Controls)
            {
                if (control.GetType().Name == "StickyLabel")
                {
                    var label = control as Label;
                    // Tag keeps the image already processed, so reopening the menu skips labels
                    // whose image is unchanged instead of processing it again.
                    if (label != null && label.Image != null && label.Tag != label.Image)
                    {
                        label.Image = Ui.ScaleImage(label.Image);
                        label.Tag = label.Image;
                    }
                }
            }
        }
    }
}

#endregion
