/*
 * Wraps a single ToolStripButton in a borderless, grip-less ToolStrip so it can be placed like an
 * ordinary control. The constructor creates that button as Items[0], and the Enabled,
 * CheckOnClick, Checked and CheckState properties read and write it there, so they depend on it
 * staying the first item. The button's Click and CheckedChanged events are raised again from this
 * strip, with the strip as sender. WndProc changes the mouse-activation reply so that the first
 * click on an inactive window still reaches the button, and a nested renderer draws the checked,
 * indeterminate and hovered states.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ControlExtensions {
    public class ControlToolButton: ToolStrip {
        // To prevent one additional click due to DemandFocus (which is needed due to the use of MainForm.CanDrag
        const int WM_MOUSEACTIVATE = 0x0021;
        const int MA_ACTIVATE = 1;
        const int MA_ACTIVATEANDEAT = 2;
        const int MA_NOACTIVATE = 3;
        const int MA_NOACTIVATEANDEAT = 4;

        /// <summary>
        /// Expects m.Result to have been set already by default handling. If activation would
        /// discard the mouse message, the reply becomes plain activation so the click is still
        /// delivered. Returns true only when it changed the result.
        /// </summary>
        internal static bool DoNotDiscardMouseMessagetOnActivate(ref Message m) {
            if( (m.Msg == WM_MOUSEACTIVATE) && ((int)m.Result == MA_ACTIVATEANDEAT) ) {
                m.Result = (IntPtr)MA_ACTIVATE;
                return true;
            }
            return false;
        }

        protected override void WndProc(ref Message m) {
            // The base call must run first, because it produces the reply that the next line
            // inspects.
            base.WndProc(ref m);
            DoNotDiscardMouseMessagetOnActivate(ref m);
        }

        public bool Enabled {
          // Forwards to the inner button rather than the strip itself; the cast throws if Items[0]
          // is not a ToolStripButton.
          get { return ((ToolStripButton)Items[0]).Enabled; }
          set { ((ToolStripButton)Items[0]).Enabled = value; }
        }

        public bool CheckOnClick {
          get { return ((ToolStripButton)Items[0]).CheckOnClick; }
          set { ((ToolStripButton)Items[0]).CheckOnClick = value; }
        }

        public bool Checked {
          get { return ((ToolStripButton)Items[0]).Checked; }
          set { ((ToolStripButton)Items[0]).Checked = value; }
        }

        public CheckState CheckState {
          get { return ((ToolStripButton)Items[0]).CheckState; }
          set { ((ToolStripButton)Items[0]).CheckState = value; }
        }

        private void Tsb_CheckedChanged(object sender, EventArgs e) {
            if(CheckedChanged!=null)
               CheckedChanged(this,e);
        }

        public event EventHandler CheckedChanged;

        private void Tsb_Click(object sender, EventArgs e) {
            if(Click != null ) {
                Click(this,e);
            }
        }

        public event EventHandler Click;

        public ControlToolButton(Bitmap image) : this(image, (string)null) {
        }

        public ControlToolButton(Bitmap image, string toolTipText) {
            Margin = new Padding(0);
            GripStyle = ToolStripGripStyle.Hidden;
            LayoutStyle = ToolStripLayoutStyle.Flow;
            // Icon size starts at 16x16 and is passed through Ui.ScaleSize.
            ImageScalingSize = Ui.ScaleSize( new Size(16, 16) );
            Dock = DockStyle.None;
            TabStop = true;
            BackColor = Color.Transparent;
            Renderer = new CustomToolStripProfessionalRenderer();
            ToolStripButton tsb = new ToolStripButton(null, image);
            tsb.ToolTipText = toolTipText;
            tsb.CheckedChanged += Tsb_CheckedChanged;
            tsb.Click += Tsb_Click;
            Items.Add(tsb);
        }

        private class CustomToolStripProfessionalRenderer: ToolStripProfessionalRenderer {
            protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e) {
                if(e.ToolStrip is MenuStrip) {
                    e.Graphics.DrawLine(SystemPens.ControlDarkDark, e.AffectedBounds.Left, e.AffectedBounds.Bottom-1, e.AffectedBounds.Right, e.AffectedBounds.Bottom-1);
                }
            }

            /// <summary>
            /// Draws nothing for a button that is checked but disabled. An indeterminate button
            /// gets the normal background overlaid with a 75% white hatch. A hovered button also
            /// gets a white outline one pixel outside its content rectangle.
            /// </summary>
            protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e) {
                ToolStripButton tsb = (ToolStripButton)e.Item;
                if(tsb.Checked && !tsb.Enabled) {
                    return;
                }
                if(tsb.CheckState == CheckState.Indeterminate) {
                    base.OnRenderButtonBackground(e);
                    System.Drawing.Drawing2D.HatchBrush hb = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.Percent75, Color.White, Color.Transparent);
                    e.Graphics.FillRectangle(hb, tsb.ContentRectangle);

                } else {
                    base.OnRenderButtonBackground(e);
                }
                if(tsb.Selected) {
                   Rectangle r = tsb.ContentRectangle;
                   r.Inflate(1,1);
                   e.Graphics.DrawRectangle(Pens.White, r.X, r.Y, r.Width-1, r.Height-1);
                }
            }

            // Same as in rectPadding.cs, but whitout FordeBottom to keep ToolStrips look clean
            private Padding dropDownMenuItemPaintPadding = new Padding(2, 0, 1, 0);
        } // class
    } // class
} // namespace
