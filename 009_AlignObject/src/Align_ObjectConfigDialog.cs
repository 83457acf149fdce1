/*
 * Builds an effect settings dialog in code. It has sixteen position buttons, laid out from
 * parallel caption and place arrays, plus an opacity checkbox and OK/Cancel. A click on a position
 * calls SelectPosition, which stores the button's index in btnClick and highlights only that
 * button, then FinishTokenUpdate fills the token through InitTokenFromDialog. InitDialogFromToken
 * runs the reverse path, so a saved token restores both the highlight and the checkbox.
 */
using PaintDotNet.Effects;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Align_Object
{
    /// <summary>
    /// Sixteen position buttons set btnClick (the numbers of the effect's switch); the checkbox sets
    /// chkBoxTest, which only counts with "In place" (15). Every change updates the token for the preview.
    /// </summary>
    public class Align_ObjectConfigDialog : EffectConfigDialog
    {
        private Button[] positionButtons;
        private CheckBox chkBoxTest;
        private Button buttonOK;
        private Button buttonCancel;
        /// <summary>
        /// Index of the chosen position button; the token is filled from this field, not from the
        /// buttons' colours.
        /// </summary>
        private int btnClick;

        public Align_ObjectConfigDialog()
        {
            this.InitializeComponent();
        }

        protected override void InitialInitToken()
        {
            this.theEffectToken = new Align_ObjectConfigToken();
        }

        protected override void InitTokenFromDialog()
        {
            ((Align_ObjectConfigToken)EffectToken).btnClick = this.btnClick;
            ((Align_ObjectConfigToken)EffectToken).chkBoxTest = this.chkBoxTest.Checked;
        }

        protected override void InitDialogFromToken(EffectConfigToken effectToken)
        {
            Align_ObjectConfigToken effectTokenCast = (Align_ObjectConfigToken)effectToken;
            // Goes through SelectPosition so the highlight matches the stored index; an index
            // outside 0–15 highlights no button but is still kept in btnClick.
            this.SelectPosition(effectTokenCast.btnClick);
            this.chkBoxTest.Checked = effectTokenCast.chkBoxTest;
        }

        private void SelectPosition(int position)
        {
            this.btnClick = position;
            for (int i = 0; i < this.positionButtons.Length; i++)
                this.positionButtons[i].BackColor = i == position ? SystemColors.Highlight : SystemColors.Control;
        }

        private void InitializeComponent()
        {
            // Caption and place of each button, indexed by its btnClick number.
            string[] captions = { "Center", "Top Left", "Bottom Left", "Top Right", "Bottom Right", "Left", "Right", "Top", "Bottom",
                                  "Left", "Middle", "Right", "Top", "Middle", "Bottom", "In place" };
            Point[] places = { new Point(100, 70), new Point(10, 30), new Point(10, 110), new Point(190, 30), new Point(190, 110),
                               new Point(10, 70), new Point(190, 70), new Point(100, 30), new Point(100, 110),
                               new Point(10, 175), new Point(100, 175), new Point(190, 175),
                               new Point(295, 30), new Point(295, 70), new Point(295, 110), new Point(10, 215) };
            this.positionButtons = new Button[captions.Length];
            this.SuspendLayout();
            for (int i = 0; i < captions.Length; i++)
            {
                int position = i;
                this.positionButtons[i] = new Button();
                this.positionButtons[i].Name = "btn" + i;
                this.positionButtons[i].Text = captions[i];
                this.positionButtons[i].Location = places[i];
                this.positionButtons[i].Size = new Size(88, 35);
                this.positionButtons[i].UseVisualStyleBackColor = false;
                this.positionButtons[i].Click += (s, e) => { this.SelectPosition(position); FinishTokenUpdate(); };
                this.Controls.Add(this.positionButtons[i]);
            }
            this.Controls.Add(new Label { Text = "Align inside the selection", Location = new Point(10, 10), AutoSize = true });
            this.Controls.Add(new Label { Text = "Horizontally only", Location = new Point(10, 155), AutoSize = true });
            this.Controls.Add(new Label { Text = "Vertically only", Location = new Point(295, 10), AutoSize = true });
            // 
            // chkBoxTest
            // 
            this.chkBoxTest = new CheckBox();
            this.chkBoxTest.Name = "chkBoxTest";
            this.chkBoxTest.Text = "Make object opaque (In place only)";
            this.chkBoxTest.Location = new Point(105, 223);
            this.chkBoxTest.AutoSize = true;
            this.chkBoxTest.CheckedChanged += (s, e) => FinishTokenUpdate();
            // 
            // buttonOK
            // 
            this.buttonOK = new Button();
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Text = "OK";
            this.buttonOK.Location = new Point(222, 260);
            this.buttonOK.Size = new Size(75, 27);
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel = new Button();
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Location = new Point(308, 260);
            this.buttonCancel.Size = new Size(75, 27);
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // Align_ObjectConfigDialog
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(393, 297);
            this.Controls.Add(this.chkBoxTest);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Align_ObjectConfigDialog";
            this.Text = EffectPlugin.StaticName;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            FinishTokenUpdate();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
