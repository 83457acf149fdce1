using System.Drawing;
using System.Windows.Forms;
using ControlExtensions;

namespace OptionControls
{
    /// <summary>
    /// The group box of OptionPanelGroupBox: its option controls stacked inside the frame, and its
    /// height fitted to them. Activatable, Activated and ActivatedChanged come from ControlGroupBox.
    /// </summary>
    internal sealed class InternalGroupBox : ControlGroupBox
    {
        public InternalGroupBox()
        {
            DoubleBuffered = true;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);

            Rectangle display = DisplayRectangle;
            int left = display.Left + Ui.hMargin;
            int width = display.Width - 2 * Ui.hMargin;
            int top = display.Top + Ui.vMargin;
            bool first = true;
            foreach (Control c in Controls)
            {
                OptionControl oc = c as OptionControl;
                if (oc == null)
                {
                    continue;
                }
                int controlTop = top + (first || oc.SuppressTopMargin ? 0 : Ui.vOptionMargin);
                oc.Bounds = new Rectangle(left, controlTop, width, oc.Height);
                oc.PerformLayout();
                if (oc.Height > 0)
                {
                    top = oc.Bottom;
                }
                first = false;
            }
            // The frame ends a margin below the last child.
            Height = top + Ui.vMargin + (Height - display.Bottom);
        }
    }
}
