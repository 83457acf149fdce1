/*
 * Keeps the effect's config token in step with the dialog's controls: the trackbar sets Amount,
 * three radio buttons set Quality, and a picture box plus two up-down controls set the zoom centre
 * as a fraction from 0 to 1 of width and height. Each control event writes straight into
 * theEffectToken and then calls FinishTokenUpdate. InitDialogFromToken pushes a token's values
 * into the controls, and OK reads the controls into the token once more before closing. The
 * picture box draws crosshairs at the centre and a grid of blue strokes aimed at it, whose length
 * grows with Amount.
 */
namespace ZoomBlurDeluxe
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using PaintDotNet;
    using PaintDotNet.Effects;

    // This is the graphical user interface/'view'.
    // ZoomBlurDeluxeConfigDialog an Effect Config Dialog, which is the graphical part of the Effect.
    public class ZoomBlurDeluxeConfigDialog : PaintDotNet.Effects.EffectConfigDialog
    {
        // Constructor for configDialog
        public ZoomBlurDeluxeConfigDialog()
        {
            InitializeComponent();
        }

        // InitialInitToken creates the default effectToken
        // before the dialog box is initialized.
        // Subsequent tokens are created copying this one.
        protected override void InitialInitToken()
        {
            // The new token starts with Amount 20, centre (0.5, 0.5) and Low quality, so the
            // dialog opens with crosshairs in the middle of the preview.
            theEffectToken = new ZoomBlurDeluxeConfigToken();
        }

        // InitTokenFromDialog uses values from the dialog box to set the Token variables.
        protected override void InitTokenFromDialog()
        {
            TokenFromDialog();
        }

        // Sets the effectToken variables using values from the dialog box
        private void TokenFromDialog()
        {
            ZoomBlurDeluxeConfigToken token = this.theEffectToken as ZoomBlurDeluxeConfigToken;
            token.Amount = this.m_trackBarAmount.Value;
            // If no radio button is checked, Quality keeps whatever value the token already had.
            if (m_radioButtonLow.Checked)
                token.Quality = BlurQuality.Low;
            else if (m_radioButtonMedium.Checked)
                token.Quality = BlurQuality.Medium;
            else if (m_radioButtonHigh.Checked)
                token.Quality = BlurQuality.High;
        }

        // Given an effectToken, sets the dialog box's UI to the values of the token.
        protected override void InitDialogFromToken(EffectConfigToken effectToken)
        {
            ZoomBlurDeluxeConfigToken token = effectToken as ZoomBlurDeluxeConfigToken;
            // The trackbar only accepts 1 to 256, so an Amount outside that range makes this
            // setter throw; a change also fires the ValueChanged handler, which writes the value
            // into theEffectToken.
            m_trackBarAmount.Value = token.Amount;
            // All three are cleared first so that a Quality matching no case leaves every button
            // unchecked instead of keeping a stale selection.
            m_radioButtonHigh.Checked = false;
            m_radioButtonMedium.Checked = false;
            m_radioButtonLow.Checked = false;
            switch (token.Quality)
            {
                case BlurQuality.Low:
                    m_radioButtonLow.Checked = true;
                    break;
                case BlurQuality.Medium:
                    m_radioButtonMedium.Checked = true;
                    break;
                case BlurQuality.High:
                    m_radioButtonHigh.Checked = true;
                    break;
            }

            UpdateUpDownFromToken(token);
        }

        // InitializeComponent
        private void InitializeComponent()
        {
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.m_radioButtonLow = new System.Windows.Forms.RadioButton();
            this.m_radioButtonMedium = new System.Windows.Forms.RadioButton();
            this.m_radioButtonHigh = new System.Windows.Forms.RadioButton();
            this.m_groupBoxQuality = new System.Windows.Forms.GroupBox();
            this.m_pictureBoxCenter = new System.Windows.Forms.PictureBox();
            this.m_trackBarAmount = new System.Windows.Forms.TrackBar();
            this.m_labelAmount = new System.Windows.Forms.Label();
            this.m_groupBoxCenter = new System.Windows.Forms.GroupBox();
            this.m_upDownCx = new System.Windows.Forms.NumericUpDown();
            this.m_upDownCy = new System.Windows.Forms.NumericUpDown();
            this.m_labelCx = new System.Windows.Forms.Label();
            this.m_labelCy = new System.Windows.Forms.Label();
            this.m_groupBoxQuality.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_pictureBoxCenter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_trackBarAmount)).BeginInit();
            this.m_groupBoxCenter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_upDownCx)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_upDownCy)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(244, 190);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(163, 190);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // m_radioButtonLow
            // 
            this.m_radioButtonLow.AutoSize = true;
            this.m_radioButtonLow.Location = new System.Drawing.Point(8, 19);
            this.m_radioButtonLow.Name = "m_radioButtonLow";
            this.m_radioButtonLow.Size = new System.Drawing.Size(45, 17);
            this.m_radioButtonLow.TabIndex = 3;
            this.m_radioButtonLow.TabStop = true;
            this.m_radioButtonLow.Text = "Low";
            this.m_radioButtonLow.UseVisualStyleBackColor = true;
            this.m_radioButtonLow.CheckedChanged += new System.EventHandler(this.m_radioButtonLow_CheckedChanged);
            // 
            // m_radioButtonMedium
            // 
            this.m_radioButtonMedium.AutoSize = true;
            this.m_radioButtonMedium.Location = new System.Drawing.Point(8, 42);
            this.m_radioButtonMedium.Name = "m_radioButtonMedium";
            this.m_radioButtonMedium.Size = new System.Drawing.Size(62, 17);
            this.m_radioButtonMedium.TabIndex = 4;
            this.m_radioButtonMedium.TabStop = true;
            this.m_radioButtonMedium.Text = "Medium";
            this.m_radioButtonMedium.UseVisualStyleBackColor = true;
            this.m_radioButtonMedium.CheckedChanged += new System.EventHandler(this.m_radioButtonMedium_CheckedChanged);
            // 
            // m_radioButtonHigh
            // 
            this.m_radioButtonHigh.AutoSize = true;
            this.m_radioButtonHigh.Location = new System.Drawing.Point(8, 65);
            this.m_radioButtonHigh.Name = "m_radioButtonHigh";
            this.m_radioButtonHigh.Size = new System.Drawing.Size(47, 17);
            this.m_radioButtonHigh.TabIndex = 5;
            this.m_radioButtonHigh.TabStop = true;
            this.m_radioButtonHigh.Text = "High";
            this.m_radioButtonHigh.UseVisualStyleBackColor = true;
            this.m_radioButtonHigh.CheckedChanged += new System.EventHandler(this.m_radioButtonHigh_CheckedChanged);
            // 
            // m_groupBoxQuality
            // 
            this.m_groupBoxQuality.Controls.Add(this.m_radioButtonLow);
            this.m_groupBoxQuality.Controls.Add(this.m_radioButtonHigh);
            this.m_groupBoxQuality.Controls.Add(this.m_radioButtonMedium);
            this.m_groupBoxQuality.Location = new System.Drawing.Point(226, 76);
            this.m_groupBoxQuality.Name = "m_groupBoxQuality";
            this.m_groupBoxQuality.Size = new System.Drawing.Size(93, 101);
            this.m_groupBoxQuality.TabIndex = 6;
            this.m_groupBoxQuality.TabStop = false;
            this.m_groupBoxQuality.Text = "Quality";
            // 
            // m_pictureBoxCenter
            // 
            this.m_pictureBoxCenter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_pictureBoxCenter.Location = new System.Drawing.Point(8, 76);
            this.m_pictureBoxCenter.Name = "m_pictureBoxCenter";
            this.m_pictureBoxCenter.Size = new System.Drawing.Size(100, 101);
            this.m_pictureBoxCenter.TabIndex = 7;
            this.m_pictureBoxCenter.TabStop = false;
            this.m_pictureBoxCenter.MouseMove += new System.Windows.Forms.MouseEventHandler(this.m_pictureBoxCenter_MouseMove);
            this.m_pictureBoxCenter.Paint += new System.Windows.Forms.PaintEventHandler(this.m_pictureBoxCenter_Paint);
            this.m_pictureBoxCenter.MouseClick += new System.Windows.Forms.MouseEventHandler(this.m_pictureBoxCenter_MouseClick);
            // 
            // m_trackBarAmount
            // 
            this.m_trackBarAmount.Location = new System.Drawing.Point(56, 12);
            this.m_trackBarAmount.Maximum = 256;
            this.m_trackBarAmount.Minimum = 1;
            this.m_trackBarAmount.Name = "m_trackBarAmount";
            this.m_trackBarAmount.Size = new System.Drawing.Size(214, 45);
            this.m_trackBarAmount.TabIndex = 8;
            this.m_trackBarAmount.TickFrequency = 20;
            this.m_trackBarAmount.Value = 1;
            this.m_trackBarAmount.ValueChanged += new System.EventHandler(this.m_trackBarAmount_ValueChanged);
            // 
            // m_labelAmount
            // 
            this.m_labelAmount.AutoSize = true;
            this.m_labelAmount.Location = new System.Drawing.Point(5, 21);
            this.m_labelAmount.Name = "m_labelAmount";
            this.m_labelAmount.Size = new System.Drawing.Size(43, 13);
            this.m_labelAmount.TabIndex = 9;
            this.m_labelAmount.Text = "Amount";
            // 
            // m_groupBoxCenter
            // 
            this.m_groupBoxCenter.Controls.Add(this.m_labelCy);
            this.m_groupBoxCenter.Controls.Add(this.m_labelCx);
            this.m_groupBoxCenter.Controls.Add(this.m_upDownCy);
            this.m_groupBoxCenter.Controls.Add(this.m_upDownCx);
            this.m_groupBoxCenter.Location = new System.Drawing.Point(114, 76);
            this.m_groupBoxCenter.Name = "m_groupBoxCenter";
            this.m_groupBoxCenter.Size = new System.Drawing.Size(106, 101);
            this.m_groupBoxCenter.TabIndex = 10;
            this.m_groupBoxCenter.TabStop = false;
            this.m_groupBoxCenter.Text = "Center";
            // 
            // m_upDownCx
            // 
            this.m_upDownCx.Location = new System.Drawing.Point(26, 21);
            this.m_upDownCx.Name = "m_upDownCx";
            this.m_upDownCx.Size = new System.Drawing.Size(74, 20);
            this.m_upDownCx.TabIndex = 0;
            this.m_upDownCx.ValueChanged += new System.EventHandler(this.m_upDownCx_ValueChanged);
            // 
            // m_upDownCy
            // 
            this.m_upDownCy.Location = new System.Drawing.Point(26, 62);
            this.m_upDownCy.Name = "m_upDownCy";
            this.m_upDownCy.Size = new System.Drawing.Size(74, 20);
            this.m_upDownCy.TabIndex = 1;
            this.m_upDownCy.ValueChanged += new System.EventHandler(this.m_upDownCy_ValueChanged);
            // 
            // m_labelCx
            // 
            this.m_labelCx.AutoSize = true;
            this.m_labelCx.Location = new System.Drawing.Point(6, 23);
            this.m_labelCx.Name = "m_labelCx";
            this.m_labelCx.Size = new System.Drawing.Size(14, 13);
            this.m_labelCx.TabIndex = 2;
            this.m_labelCx.Text = "X";
            // 
            // m_labelCy
            // 
            this.m_labelCy.AutoSize = true;
            this.m_labelCy.Location = new System.Drawing.Point(6, 64);
            this.m_labelCy.Name = "m_labelCy";
            this.m_labelCy.Size = new System.Drawing.Size(14, 13);
            this.m_labelCy.TabIndex = 3;
            this.m_labelCy.Text = "Y";
            // 
            // ZoomBlurDeluxeConfigDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(331, 225);
            this.Controls.Add(this.m_groupBoxCenter);
            this.Controls.Add(this.m_labelAmount);
            this.Controls.Add(this.m_trackBarAmount);
            this.Controls.Add(this.m_pictureBoxCenter);
            this.Controls.Add(this.m_groupBoxQuality);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Name = "ZoomBlurDeluxeConfigDialog";
            this.Text = "Zoom Blur Deluxe";
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.m_groupBoxQuality, 0);
            this.Controls.SetChildIndex(this.m_pictureBoxCenter, 0);
            this.Controls.SetChildIndex(this.m_trackBarAmount, 0);
            this.Controls.SetChildIndex(this.m_labelAmount, 0);
            this.Controls.SetChildIndex(this.m_groupBoxCenter, 0);
            this.m_groupBoxQuality.ResumeLayout(false);
            this.m_groupBoxQuality.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_pictureBoxCenter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_trackBarAmount)).EndInit();
            this.m_groupBoxCenter.ResumeLayout(false);
            this.m_groupBoxCenter.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_upDownCx)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_upDownCy)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region UI Controls
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.RadioButton m_radioButtonLow;
        private System.Windows.Forms.RadioButton m_radioButtonMedium;
        private System.Windows.Forms.RadioButton m_radioButtonHigh;
        private System.Windows.Forms.GroupBox m_groupBoxQuality;
        private System.Windows.Forms.PictureBox m_pictureBoxCenter;
        private System.Windows.Forms.TrackBar m_trackBarAmount;
        private System.Windows.Forms.Label m_labelAmount;
        private System.Windows.Forms.GroupBox m_groupBoxCenter;
        private System.Windows.Forms.Label m_labelCy;
        private System.Windows.Forms.Label m_labelCx;
        private System.Windows.Forms.NumericUpDown m_upDownCy;
        private System.Windows.Forms.NumericUpDown m_upDownCx;
        private System.Windows.Forms.Button buttonCancel;
        #endregion

        #region Dialog Events
        // Executes when OK is clicked
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Reading the controls again means the token matches what is on screen, even if some
            // change did not pass through an event handler.
            TokenFromDialog();
            FinishTokenUpdate();
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        // Executed when cancel is clicked. Really short and sweet.
        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            // The token is left as the handlers last set it, and DialogResult is not set here.
            Close();
        }

        // When we select a quality control setting, we store that variable
        // in the ZoomBlurDeluxeConfigToken.  Remember that controls don't actually
        // store the variables themselves.
        private void m_radioButtonHigh_CheckedChanged(object sender, EventArgs e)
        {
            ((ZoomBlurDeluxeConfigToken)theEffectToken).Quality = BlurQuality.High;
            FinishTokenUpdate();
        }

        private void m_radioButtonMedium_CheckedChanged(object sender, EventArgs e)
        {
            ((ZoomBlurDeluxeConfigToken)theEffectToken).Quality = BlurQuality.Medium;
            FinishTokenUpdate();
        }

        private void m_radioButtonLow_CheckedChanged(object sender, EventArgs e)
        {
            ((ZoomBlurDeluxeConfigToken)theEffectToken).Quality = BlurQuality.Low;
            FinishTokenUpdate();
        }

        private void m_trackBarAmount_ValueChanged(object sender, EventArgs e)
        {
            ((ZoomBlurDeluxeConfigToken)theEffectToken).Amount = m_trackBarAmount.Value;
            // Stroke length in the preview depends on Amount, so the picture box is redrawn.
            m_pictureBoxCenter.Refresh();
            FinishTokenUpdate();
        }

        private void m_pictureBoxCenter_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            ZoomBlurDeluxeConfigToken token = theEffectToken as ZoomBlurDeluxeConfigToken;
            // Mouse pixels become fractions of the box, e.g. a click at x = 50 in the 100-wide box
            // gives 0.5; unlike dragging, this does not update the up-down controls.
            token.CenterX = (double)e.X / (double)m_pictureBoxCenter.Width;
            token.CenterY = (double)e.Y / (double)m_pictureBoxCenter.Height;
            m_pictureBoxCenter.Refresh();
            FinishTokenUpdate();
        }

        private void m_pictureBoxCenter_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                ZoomBlurDeluxeConfigToken token = theEffectToken as ZoomBlurDeluxeConfigToken;
                token.CenterX = (double)e.X / (double)m_pictureBoxCenter.Width;
                token.CenterY = (double)e.Y / (double)m_pictureBoxCenter.Height;
                // Dragging past the edge gives coordinates outside the box, e.g. e.X = -15 gives
                // -0.15, which is clamped to 0; this also keeps the up-down values inside 0 to
                // 100.
                token.CenterX = Math.Min(1.0, Math.Max(0.0, token.CenterX));
                token.CenterY = Math.Min(1.0, Math.Max(0.0, token.CenterY));

                // Setting the up-downs fires their ValueChanged handlers, which divide by 100 and
                // store the same fraction back.
                UpdateUpDownFromToken(token);

                m_pictureBoxCenter.Refresh();
                FinishTokenUpdate();
            }
        }

        private void UpdateUpDownFromToken(ZoomBlurDeluxeConfigToken rbcf)
        {
            // CenterX 0.5 becomes 50; the up-downs keep their default range of 0 to 100, so a
            // fraction outside 0 to 1 would be rejected by the Value setter.
            m_upDownCx.Value = (decimal)(rbcf.CenterX * 100.0);
            m_upDownCy.Value = (decimal)(rbcf.CenterY * 100.0);
        }

        private void m_pictureBoxCenter_Paint(object sender, PaintEventArgs e)
        {
            ZoomBlurDeluxeConfigToken token = theEffectToken as ZoomBlurDeluxeConfigToken;

            // The fraction becomes a pixel position in the preview, e.g. width 100 and CenterX 0.5
            // give x = 50.
            int x = (int)(m_pictureBoxCenter.Width * token.CenterX);
            int y = (int)(m_pictureBoxCenter.Height * token.CenterY);

            Point pX0 = new Point(x, 0);
            Point pX1 = new Point(x, m_pictureBoxCenter.Height);

            Point pY0 = new Point(0, y);
            Point pY1 = new Point(m_pictureBoxCenter.Width, y);

            e.Graphics.DrawLine(new Pen(Color.Black, 2.0f), pX0, pX1);
            e.Graphics.DrawLine(new Pen(Color.Black, 2.0f), pY0, pY1);

            for (int i = 0; i < m_pictureBoxCenter.Width; i += 10)
            {
                for (int j = 0; j < m_pictureBoxCenter.Height; j += 10)
                {

                    // Each grid point, spaced 10 pixels apart, gets a stroke toward the centre
                    // equal to its offset times (Amount + 20) / 512; a point 50 px left of centre
                    // with Amount 20 gives 2000 >> 9 = 3, while the arithmetic shift makes -2000
                    // >> 9 = -4, rounding down.
                    int cx = ((x - i) * (token.Amount + 20)) >> 9;
                    int cy = ((y - j) * (token.Amount + 20)) >> 9;

                    e.Graphics.DrawLine(new Pen(Color.Blue), new Point(i, j), new Point(i + cx, j + cy));
                }
            }
        }

        private void m_upDownCx_ValueChanged(object sender, EventArgs e)
        {
            ((ZoomBlurDeluxeConfigToken)theEffectToken).CenterX = (double)m_upDownCx.Value / 100.0;
            m_pictureBoxCenter.Refresh();
            FinishTokenUpdate();
        }

        private void m_upDownCy_ValueChanged(object sender, EventArgs e)
        {
            ((ZoomBlurDeluxeConfigToken)theEffectToken).CenterY = (double)m_upDownCy.Value / 100.0;
            m_pictureBoxCenter.Refresh();
            FinishTokenUpdate();
        }
        #endregion
    }
}
