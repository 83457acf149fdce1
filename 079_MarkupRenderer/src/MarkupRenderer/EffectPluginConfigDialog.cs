/*
 * Configuration dialog for the markup text effect. The base class creates the token through
 * InitialInitToken, loads the controls through InitDialogFromToken, and copies them back through
 * InitTokenFromDialog, which FinishTokenUpdate triggers. On OK, the token must be updated before
 * RenderText reads it.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;
using RalveLia;

namespace MarkupRenderer
{
    /// <summary>
    /// Edits the token's text, font name and size. OK draws the text in the primary colour over a copy of
    /// the selection's source pixels into passClass.nugget and sets EffectPlugin.dosave, so the effect draws it.
    /// </summary>
    public class EffectPluginConfigDialog : EffectConfigDialog
    {
        private TextBox userText;
        private ComboBox fontName;
        private NumericUpDown fontSize;
        private Button buttonOK;
        private Button buttonCancel;

        public EffectPluginConfigDialog()
        {
            InitializeComponent();
        }

        protected override void InitialInitToken()
        {
            theEffectToken = new EffectPluginConfigToken();
        }

        protected override void InitTokenFromDialog()
        {
            EffectPluginConfigToken token = (EffectPluginConfigToken)EffectToken;
            token.UserText = userText.Text;
            token.FontName = fontName.Text;
            token.FontSize = (int)fontSize.Value;
        }

        protected override void InitDialogFromToken(EffectConfigToken effectToken)
        {
            EffectPluginConfigToken token = (EffectPluginConfigToken)effectToken;
            userText.Text = token.UserText;
            // An empty stored name falls back to the dialog's own font family. A null FontName
            // would throw here.
            fontName.Text = token.FontName.Length > 0 ? token.FontName : Font.FontFamily.Name;
            // Clamps the stored size into the spinner's 1..400 range, because a Value outside
            // Minimum..Maximum throws ArgumentOutOfRangeException. For example, a stored 0 becomes
            // 1.
            fontSize.Value = Math.Max(fontSize.Minimum, Math.Min(fontSize.Maximum, token.FontSize));
        }

        /// <summary>The selection's source pixels with the token's text drawn over them, wrapped at the selection's width.</summary>
        private Bitmap RenderText(EffectPluginConfigToken token)
        {
            // This is the selection's bounding rectangle in image coordinates, so the bitmap has
            // the selection's size, not the image's.
            Rectangle selection = EnvironmentParameters.GetSelection(EffectSourceSurface.Bounds).GetBoundsInt();
            Bitmap picture = new Bitmap(selection.Width, selection.Height);
            using (Graphics g = Graphics.FromImage(picture))
            using (Bitmap source = EffectSourceSurface.CreateAliasedBitmap())
            using (Font font = new Font(token.FontName, token.FontSize))
            using (Brush brush = new SolidBrush(EnvironmentParameters.PrimaryColor.ToColor()))
            {
                // Shifting the whole source by the selection's top-left corner places the selected
                // pixels at (0, 0); the rest falls outside the bitmap.
                g.DrawImage(source, -selection.Left, -selection.Top, source.Width, source.Height);
                g.TextRenderingHint = TextRenderingHint.AntiAlias;
                // Text is laid out in the bitmap's full rectangle, so it wraps at the selection
                // width, and lines past its height are clipped.
                g.DrawString(token.UserText, font, brush, new RectangleF(0, 0, selection.Width, selection.Height));
            }
            // The returned bitmap is not disposed here; the caller takes it over.
            return picture;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Copies the controls into the token first. Running RenderText before this would
            // render the previous settings.
            FinishTokenUpdate();
            passClass.nugget = RenderText((EffectPluginConfigToken)EffectToken);
            EffectPlugin.dosave = true;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void InitializeComponent()
        {
            this.userText = new TextBox();
            this.fontName = new ComboBox();
            this.fontSize = new NumericUpDown();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.fontSize)).BeginInit();
            this.SuspendLayout();
            this.Controls.Add(new Label { Text = "Text", Location = new Point(10, 10), AutoSize = true });
            this.userText.Multiline = true;
            this.userText.AcceptsReturn = true;
            this.userText.ScrollBars = ScrollBars.Vertical;
            this.userText.Location = new Point(10, 30);
            this.userText.Size = new Size(300, 120);
            this.Controls.Add(new Label { Text = "Font", Location = new Point(10, 162), AutoSize = true });
            using (InstalledFontCollection fonts = new InstalledFontCollection())
                foreach (FontFamily family in fonts.Families) this.fontName.Items.Add(family.Name);
            this.fontName.Location = new Point(50, 158);
            this.fontName.Size = new Size(160, 21);
            this.Controls.Add(new Label { Text = "Size", Location = new Point(220, 162), AutoSize = true });
            this.fontSize.Minimum = 1;
            this.fontSize.Maximum = 400;
            this.fontSize.Value = 9;
            this.fontSize.Location = new Point(255, 158);
            this.fontSize.Size = new Size(55, 20);
            this.buttonOK.Text = "OK";
            this.buttonOK.Location = new Point(154, 195);
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Location = new Point(235, 195);
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            this.Controls.Add(this.userText);
            this.Controls.Add(this.fontName);
            this.Controls.Add(this.fontSize);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(320, 230);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Text = EffectPlugin.StaticName;
            ((System.ComponentModel.ISupportInitialize)(this.fontSize)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
