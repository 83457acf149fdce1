/*
 * Shows a progress dialog with a wrapping message, a 0–100 progress bar and a Cancel button,
 * driven by a caller that sets Message and Percent as work proceeds. Pressing Cancel sets Aborted,
 * disables the button and raises Canceled, so the caller can either poll the flag or subscribe.
 * OnLayout stacks the message above a row holding the bar and button and then shrinks the client
 * height to fit. OnLoad centres the dialog on its owner, or on the main form when there is no
 * owner.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PaintDotNet;
using OptionControls;
using System.Drawing;
using ControlExtensions;

namespace OptionBased.Dialogs
{
    public sealed class OptionBasedProgressDialog : PdnBaseForm
    {
        private const int DefaultClientWidth96Dpi = 345;
        private const int DefaultClientHeight96Dpi = 125;

        public string Message
        {
            set
            {
                _progressMessage.Text = value;
            }
        }

        public float Percent
        {
            set
            {
                // The float is truncated, so 42.9 shows as 42. ProgressBar.Value throws
                // ArgumentOutOfRangeException outside 0 to Maximum, and Maximum is 100.
                _progressBar.Value = (int)value;
            }
        }

        public bool Aborted { get; private set; }

        private void CancelButtonClicked(object sender, EventArgs e)
        {
            // Aborted is set and the button disabled before Canceled is raised, so handlers
            // already see the aborted state and a second click cannot raise the event again.
            this.Aborted = true;
            _cancelButton.Text = Ui.MapKeyToText("Command.Canceling");
            _cancelButton.Enabled = false;
            if (Canceled != null)
            {
                Canceled(this, EventArgs.Empty);
            }
        }

        public event EventHandler Canceled;

        #region Events

        protected override void OnLayout(LayoutEventArgs levent)
        {
            int topPos = Ui.topMargin;
            int leftPos = Ui.leftMargin;
            int rightPos = this.ClientSize.Width - Ui.rightMargin;

            // The width is fixed to the space between the margins, so the preferred height
            // includes any wrapped lines of a long message.
            var labelSize = _progressMessage.GetPreferredSize(new Size(rightPos - leftPos, 1));
            _progressMessage.Bounds = new Rectangle(Ui.leftMargin, topPos, rightPos - leftPos, labelSize.Height);
            topPos = _progressMessage.Bottom + Ui.vMargin;

            var buttonSize = _cancelButton.GetPreferredSize(Size.Empty);
            _cancelButton.Bounds = new Rectangle(this.ClientSize.Width - Ui.rightMargin - buttonSize.Width, topPos, buttonSize.Width, buttonSize.Height);
            // The bar fills the width left of the button, minus hButtonMargin, and takes the
            // button's height so both line up on one row.
            _progressBar.Bounds = new Rectangle(Ui.leftMargin, topPos, this.ClientSize.Width - Ui.rightMargin - _cancelButton.Width - Ui.hButtonMargin - Ui.leftMargin, _cancelButton.Height);

            topPos = _cancelButton.Bottom + Ui.bottomMargin;
            // Only the height is replaced. The width from the constructor is kept and the height
            // ends just below the button row plus bottomMargin.
            this.ClientSize = new Size(this.ClientSize.Width, topPos);

            base.OnLayout(levent);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Without an owner, the dialog is centred by hand on the main form's desktop bounds.
            // For example, a main form at Left 100 and Width 800 with a 400-wide dialog gives x =
            // 100 + 200 = 300.
            if (this.Owner != null)
            {
                this.CenterToParent();
            }
            else
            {
                var owner = Ui.GetMainForm();
                if (owner != null)
                {
                    var r = owner.DesktopBounds;
                    this.Location = new Point(
                        r.Left + (r.Width - this.Width) / 2,
                        r.Top + (r.Height - this.Height) / 2
                        );
                }
            }
        }
        #endregion

        public OptionBasedProgressDialog(string dialogName, OptionContext context)
        {
            this.SuspendLayout();
            this.Font = Ui.Font;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Text = context.MapKeyToText(dialogName + ".Title");
            // Removing the control box leaves no close or system buttons in the title bar.
            this.ControlBox = false;

            this.IsGlassDesired = true;
            this.AutoHandleGlassRelatedOptimizations = true;
            if (Ui.IsPdn4)
            {
                this.BackColor = Color.White;
            }

            _progressMessage = new ControlLabel()
            {
                Name = "progressMessage",
                Text = "",
            };
            _progressBar = new ProgressBar()
            {
                Name = "progressBar",
                Maximum = 100,
                Value = 0,
            };
            _cancelButton = new ControlExecuteButton()
            {
                Name = "cancelButton",
                Text = Ui.MapKeyToText("Command.Cancel")
            };

            _cancelButton.Click += this.CancelButtonClicked;
            this.Controls.AddRange(new Control[] {_progressMessage, _progressBar, _cancelButton});

            // The 96-DPI sizes 345×125 are scaled for the current display. The height is only a
            // start value, because OnLayout replaces it.
            this.ClientSize = new Size(Ui.ScaleWidth(DefaultClientWidth96Dpi), Ui.ScaleHeight(DefaultClientHeight96Dpi));
            this.ResumeLayout(false);
        }

        ControlExecuteButton _cancelButton;
        ProgressBar _progressBar;
        ControlLabel _progressMessage;
    }
}
