/*
 * Lets the user set the SmartSharpen effect's Strength and Antialiasing through Paint.NET's effect
 * dialog protocol. The base dialog calls InitialInitToken to create a token, InitDialogFromToken
 * to load the controls from a token, and InitTokenFromDialog to copy the controls back.
 * FinishTokenUpdate comes from the base class and is what moves the current control values into
 * the token.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PaintDotNet.Effects;

namespace SmartSharpen
{
    /// <summary>
    /// Edits the token's Strength and Antialiasing; every change updates the token for the preview.
    /// </summary>
    public class SmartSharpenConfigDialog : EffectConfigDialog
    {
        private Label labelStrength;
        private NumericUpDown numericStrength;
        private CheckBox checkAntialiasing;
        private Button buttonOK;
        private Button buttonCancel;

        public SmartSharpenConfigDialog()
        {
            this.InitializeComponent();
        }

        protected override void InitialInitToken()
        {
            // This is the token used before any saved or passed-in token is loaded into the
            // dialog.
            this.theEffectToken = new EffectPluginConfigToken();
        }

        protected override void InitTokenFromDialog()
        {
            ((EffectPluginConfigToken)EffectToken).Strength = (float)this.numericStrength.Value;
            ((EffectPluginConfigToken)EffectToken).Antialiasing = this.checkAntialiasing.Checked;
        }

        protected override void InitDialogFromToken(EffectConfigToken effectToken)
        {
            EffectPluginConfigToken effectTokenCast = (EffectPluginConfigToken)effectToken;
            // NumericUpDown rejects values outside its range, so the token's strength is clamped
            // first. For example, a Strength of 12 shows as 10 and -1 shows as 0.
            this.numericStrength.Value = Math.Max(this.numericStrength.Minimum, Math.Min(this.numericStrength.Maximum, (decimal)effectTokenCast.Strength));
            this.checkAntialiasing.Checked = effectTokenCast.Antialiasing;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // labelStrength
            // 
            this.labelStrength = new Label();
            this.labelStrength.Name = "labelStrength";
            this.labelStrength.Text = "Strength";
            this.labelStrength.Location = new Point(12, 14);
            this.labelStrength.AutoSize = true;
            // 
            // numericStrength
            // 
            this.numericStrength = new NumericUpDown();
            this.numericStrength.Name = "numericStrength";
            this.numericStrength.DecimalPlaces = 2;
            this.numericStrength.Increment = 0.1m;
            this.numericStrength.Minimum = 0m;
            this.numericStrength.Maximum = 10m;
            this.numericStrength.Value = 1m;
            this.numericStrength.Location = new Point(100, 12);
            this.numericStrength.Size = new Size(80, 20);
            this.numericStrength.ValueChanged += (s, e) => FinishTokenUpdate();
            // 
            // checkAntialiasing
            // 
            this.checkAntialiasing = new CheckBox();
            this.checkAntialiasing.Name = "checkAntialiasing";
            this.checkAntialiasing.Text = "Antialiasing";
            this.checkAntialiasing.Checked = true;
            this.checkAntialiasing.Location = new Point(12, 44);
            this.checkAntialiasing.AutoSize = true;
            this.checkAntialiasing.CheckedChanged += (s, e) => FinishTokenUpdate();
            // 
            // buttonOK
            // 
            this.buttonOK = new Button();
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Text = "OK";
            this.buttonOK.Location = new Point(24, 78);
            this.buttonOK.Size = new Size(75, 27);
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel = new Button();
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Location = new Point(108, 78);
            this.buttonCancel.Size = new Size(75, 27);
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // SmartSharpenConfigDialog
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(196, 116);
            this.Controls.Add(this.labelStrength);
            this.Controls.Add(this.numericStrength);
            this.Controls.Add(this.checkAntialiasing);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SmartSharpenConfigDialog";
            this.Text = SmartSharpen.StaticName;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // The token is updated once more so it holds the final values even if no change event
            // fired.
            FinishTokenUpdate();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Cancel closes the dialog without taking the control values into the token.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
