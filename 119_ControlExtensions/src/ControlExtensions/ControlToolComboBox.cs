using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ControlExtensions
{
    /// <summary>
    /// A borderless tool strip holding one unit combo box. Its events are re-raised with this strip
    /// as the sender.
    /// </summary>
    public class ControlToolComboBox : ToolStrip
    {
        #region Constants
        const int WM_MOUSEACTIVATE = 0x0021;
        const int MA_ACTIVATE = 1;
        const int MA_ACTIVATEANDEAT = 2;
        const int MA_NOACTIVATE = 3;
        const int MA_NOACTIVATEANDEAT = 4;
        #endregion
        /// <summary>
        /// If the initial mouse event indicates that we should eat the event, 
        /// we'll want to promote that event to other sub-control of parent. To that 
        /// end, we don't want to eat the mouse event and should handle the message normally.
        /// </summary>
        /// <param name="m"></param>
        internal static bool DoNotDiscardMouseMessagetOnActivate(ref Message m)
        {
            // When the base handling answered with activate-and-eat, the result is rewritten to
            // plain activate. The first click then both activates the window and is delivered to
            // the control under the mouse.
            if (m.Msg == WM_MOUSEACTIVATE && m.Result == (IntPtr)MA_ACTIVATEANDEAT) 
            {
                m.Result = (IntPtr)MA_ACTIVATE;
                return true;
            }

            return false;
        }

        protected override void WndProc(ref Message m)
        {
            // let the ToolStrip base class handle the message in the normal fashion.
            base.WndProc(ref m);

            // This must run after the base call, because it rewrites the result the base produced.
            DoNotDiscardMouseMessagetOnActivate(ref m);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the ToolStripItem is enabled.
        /// </summary>
        /// <returns>true if the ToolStripItem is enabled; otherwise, false. The default is true.
        /// </returns>
        public bool Enabled
        {
            get
            {
                return ((ToolStripItem)Items[0]).Enabled;
            }

            set
            {
                ((ToolStripItem)Items[0]).Enabled = value;
            }
        }

        // The combo box has no check state of its own, so the strip keeps these values.
        private bool checkOnClick;
        private CheckState checkState;

        /// <summary>
        /// Gets or sets the check-on-click value; it is only kept, since a click on the combo box toggles nothing.
        /// </summary>
        /// <returns>The value last set. The default is false.</returns>
        public bool CheckOnClick
        {
            get
            {
                return checkOnClick;
            }

            set
            {
                checkOnClick = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the strip is in the checked state.
        /// </summary>
        /// <returns>true if the strip is in the checked state; otherwise, false. The default is false.
        /// </returns>
        public bool Checked
        {
            get
            {
                return checkState != CheckState.Unchecked;
            }

            set
            {
                checkState = value ? CheckState.Checked : CheckState.Unchecked;
            }
        }

        /// <summary>
        /// Gets or sets the check state of the strip.
        /// </summary>
        /// <returns>One of the System.Windows.Forms.CheckState values. The default is CheckState.Unchecked.
        /// </returns>
        public CheckState CheckState
        {
            get
            {
                return checkState;
            }

            set
            {
                checkState = value;
            }
        }

        /// <summary>
        /// Re-raised with this strip as the sender, so subscribers see the strip rather than the
        /// inner item.
        /// </summary>
        private void Tsb_CheckedChanged(object sender, EventArgs e)
        {
            if (CheckedChanged != null)
            {
                CheckedChanged(this, e);
            }
        }
        /// <summary>
        /// Declared new to hide the inherited event, so subscribers attach to the forwarded one.
        /// </summary>
        public new event EventHandler CheckedChanged;
        private void Tsb_Click(object sender, EventArgs e)
        {
            if (Click != null)
            {
                Click(this, e);
            }
        }
        public new event EventHandler Click;

        public ControlToolComboBox(Bitmap image) : this(image, null)
        {
        }

        public ControlToolComboBox(Bitmap image, string toolTipText)
        {
            Margin = new Padding(0);
            GripStyle = ToolStripGripStyle.Hidden;
            LayoutStyle = ToolStripLayoutStyle.Flow;
            ImageScalingSize = Ui.ScaleSize(new Size(16, 16));
            Dock = DockStyle.None;
            TabStop = true;
            BackColor = Color.Transparent;
            Renderer = new CustomToolStripProfessionalRenderer();

            ToolStripComboBox tscb = new ToolStripComboBox();
            tscb.ToolTipText = toolTipText;
            // DropDownList allows only the listed units, with no free text.
            tscb.DropDownStyle = ComboBoxStyle.DropDownList;
            // The list order fixes the indices: 0 px, 1 in, 2 cm, 3 mm, 4 %. Index 0, px, is
            // selected initially.
            tscb.Items.Add("px");
            tscb.Items.Add("in");
            tscb.Items.Add("cm");
            tscb.Items.Add("mm");
            tscb.Items.Add("%");
            tscb.SelectedIndex = 0;
            // A click on the combo is raised as this strip's Click.
            tscb.Click += Tsb_Click;

            Items.Add(tscb);
        }
        private class CustomToolStripProfessionalRenderer : ToolStripProfessionalRenderer
        {
            private Padding dropDownMenuItemPaintPadding = new Padding(2, 0, 1, 0);

            protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
            {
                // Only menu strips get a border, a single dark line along the bottom. Other strips
                // draw none.
                if (e.ToolStrip is MenuStrip)
                {
                    e.Graphics.DrawLine(SystemPens.ControlDarkDark, e.AffectedBounds.Left, e.AffectedBounds.Bottom - 1, e.AffectedBounds.Right, e.AffectedBounds.Bottom - 1);
                }
            }

            protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
            {
                ToolStripButton tsb = (ToolStripButton)e.Item;
                // A checked and disabled button gets neither a background nor the selection
                // border.
                if (tsb.Checked && !tsb.Enabled)
                {
                    return;
                }

                if (tsb.CheckState == CheckState.Indeterminate)
                {
                    base.OnRenderButtonBackground(e);
                    // An indeterminate state is shown as a 75% white hatch over the normal
                    // background.
                    HatchBrush hb = new HatchBrush(HatchStyle.Percent75, Color.White, Color.Transparent);
                    e.Graphics.FillRectangle(hb, tsb.ContentRectangle);
                }
                else
                {
                    base.OnRenderButtonBackground(e);
                }

                if (tsb.Selected)
                {
                    // Draw a white border around the selected button
                    Rectangle rect = tsb.ContentRectangle;
                    // Inflating by 1 and then drawing at Width-1 and Height-1 places the border
                    // one pixel outside the content area.
                    rect.Inflate(1, 1);
                    e.Graphics.DrawRectangle(System.Drawing.Pens.White, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                }
            }
        }
    }
}
