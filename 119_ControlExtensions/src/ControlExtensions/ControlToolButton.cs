/*
 * Wraps a single ToolStripButton in its own ToolStrip so that it can be placed like a control. The
 * strip's Enabled, CheckOnClick, Checked, CheckState, Image and ToolTipText forward to the button,
 * and the button's Click and CheckedChanged are re-raised with the strip as sender. A custom
 * renderer changes how checked, indeterminate and hovered buttons are painted. The window
 * procedure keeps the click that activates the window from being dropped.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace ControlExtensions
{
    public class ControlToolButton : ToolStrip
    {
        #region inner class CustomToolStripProfessionalRenderer
        // Fixes the hover color for checkbuttons.
        class CustomToolStripProfessionalRenderer : ToolStripProfessionalRenderer
        {
            protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
            {
                if (e.ToolStrip is MenuStrip)
                {
                    e.Graphics.DrawLine(SystemPens.ControlDarkDark, e.AffectedBounds.Left, e.AffectedBounds.Bottom - 1, e.AffectedBounds.Right, e.AffectedBounds.Bottom - 1);
                }
            }

            protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
            {
                // The cast assumes that each item painted by this renderer is a ToolStripButton,
                // which holds for the single item the constructor adds.
                ToolStripButton tsb = (ToolStripButton)e.Item;

                // A button that is checked and disabled gets no background at all.
                if (tsb.Checked == true && tsb.Enabled == false)
                {
                    return;
                }

                if (tsb.CheckState == CheckState.Indeterminate)
                {
                    base.OnRenderButtonBackground(e);

                    // Indeterminate state is shown by a 75 percent white hatch laid over the
                    // normal background.
                    System.Drawing.Drawing2D.HatchBrush hb = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.Percent75, Color.White, Color.Transparent);
                    e.Graphics.FillRectangle(hb, tsb.ContentRectangle);
                }
                else
                {
                    base.OnRenderButtonBackground(e);
                }
                if (tsb.Selected == true)
                {
                    // Hover outline: the content rectangle is grown by one pixel on each side, and
                    // width and height are reduced by one because DrawRectangle covers Width+1 by
                    // Height+1 pixels.
                    Rectangle r = tsb.ContentRectangle;
                    r.Inflate(1, 1);
                    e.Graphics.DrawRectangle(Pens.White, r.X, r.Y, r.Width - 1, r.Height - 1);
                }
            }

            private System.Windows.Forms.Padding dropDownMenuItemPaintPadding = new System.Windows.Forms.Padding(2, 0, 1, 0);
        }

        #endregion inner class CustomToolStripProfessionalRenderer

        #region WndProc
        #region OnWndProc
        /// Needed for workaround for XPe Problem
        /// Workaround Notes
        /// Catch the WM_MOUSEACTIVATE message in our window procedure for all parent(s) (immediate and ancestor up the chain) windows.
        ///     Set lpMsg->lResult member to MA_ACTIVATEANDEAT if WM_MOUSEACTIVATE->lResult is MA_ACTIVATEANDEAT.
        ///     Return other lpMsg->lResult values to the default time processing action MA_ACTIVATE.
        /// Do this for all menu items.
        /// 
        internal static bool DoNotDiscardMouseMessagetOnActivate(ref Message m)
        {
            // MA_ACTIVATEANDEAT would activate the window and discard the mouse message; turning
            // it into MA_ACTIVATE lets the same click reach the button.
            if ((m.Msg == WM_MOUSEACTIVATE) && (m.Result == (IntPtr)MA_ACTIVATEANDEAT))
            {
                m.Result = (IntPtr)MA_ACTIVATE;
                return true;
            }
            return false;
        }

        private const int WM_MOUSEACTIVATE = 0x0021;
        private const int MA_ACTIVATE = 1;
        private const int MA_ACTIVATEANDEAT = 2;
        private const int MA_NOACTIVATE = 3;
        private const int MA_NOACTIVATEANDEAT = 4;

        #endregion OnWndProc

        protected override void WndProc(ref Message m)
        {
            // The result is rewritten only after base processing, because only then does m.Result
            // hold the default answer to rewrite.
            base.WndProc(ref m);
            DoNotDiscardMouseMessagetOnActivate(ref m);
        }

        #endregion WndProc

        #region API
        /// <summary>
        /// These properties act on Items[0] and require the button added by the constructor to stay
        /// the first item; setting Enabled here changes only the button.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return ((ToolStripButton)Items[0]).Enabled;
            }
            set
            {
                ((ToolStripButton)Items[0]).Enabled = value;
            }
        }

        public bool CheckOnClick
        {
            get
            {
                return ((ToolStripButton)Items[0]).CheckOnClick;
            }
            set
            {
                ((ToolStripButton)Items[0]).CheckOnClick = value;
            }
        }

        public bool Checked
        {
            get
            {
                return ((ToolStripButton)Items[0]).Checked;
            }
            set
            {
                ((ToolStripButton)Items[0]).Checked = value;
            }
        }

        public CheckState CheckState
        {
            get
            {
                return ((ToolStripButton)Items[0]).CheckState;
            }
            set
            {
                ((ToolStripButton)Items[0]).CheckState = value;
            }
        }

        private void Tsb_CheckedChanged(object sender, EventArgs e)
        {
            if (CheckedChanged != null)
            {
                CheckedChanged(this, e);
            }
        }

        public event EventHandler CheckedChanged;

        private void Tsb_Click(object sender, EventArgs e)
        {
            if (Click != null)
            {
                Click(this, e);
            }
        }

        /// <summary>
        /// Declared with new, so subscribers that hold a ToolStrip or Control reference attach to
        /// the base Click event, not to this forwarded button click.
        /// </summary>
        public new event EventHandler Click;

        public Image Image
        {
            get { return Items[0].Image; }
            // PerformLayout makes the auto-sized strip recompute its size for the new image.
            set { Items[0].Image = value; PerformLayout(); }
        }

        public string ToolTipText
        {
            get { return Items[0].ToolTipText; }
            set { Items[0].ToolTipText = value; }
        }

        #endregion API

        #region Constructor
        public ControlToolButton(Bitmap image)
            : this(image, null)
        {
        }

        public ControlToolButton(Image image, string toolTipText)
        {
            Margin = new Padding(0);
            GripStyle = ToolStripGripStyle.Hidden;

            LayoutStyle = ToolStripLayoutStyle.Flow;
            // The image size is scaled through Ui.ScaleSize from 16 by 16.
            ImageScalingSize = Ui.ScaleSize(new Size(16, 16));

            Dock = DockStyle.None;
            TabStop = true;
            // A transparent background and a hidden grip make the strip look like a bare button.
            this.BackColor = Color.Transparent;
            AutoSize = true;

            Renderer = new CustomToolStripProfessionalRenderer();

            ToolStripButton tsb = new ToolStripButton(null, image);
            tsb.ToolTipText = toolTipText;

            tsb.CheckedChanged += new EventHandler(Tsb_CheckedChanged);
            tsb.Click += new EventHandler(Tsb_Click);

            Items.Add((ToolStripItem)tsb);
        }

        #endregion Constructor
    }
}
