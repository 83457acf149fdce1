using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ControlExtensions;
using PaintDotNet.Effects;

namespace Effects
{
    /// <summary>
    /// The file the dialog last identified.
    /// </summary>
    public class WhatIsItToken : EffectConfigToken
    {
        public string FileName = "";

        public override object Clone()
        {
            return new WhatIsItToken { FileName = FileName };
        }
    }

    /// <summary>
    /// Picks a file and shows which format its signature bytes belong to, whatever its extension.
    /// </summary>
    public class WhatIsItDialog : EffectConfigDialog
    {
        private readonly ControlContext Context;
        private readonly TextBox _fileBox;
        private readonly Button _browseButton;
        private readonly Label _formatLabel;
        private readonly Button _okButton;
        private readonly Button _cancelButton;

        public WhatIsItDialog(ControlContext context, string title)
        {
            Context = context;
            SuspendLayout();
            Ui.Init(this, Context);
            Text = title;
            Icon = Icon.FromHandle(Properties.Resources.EffectIcon32.GetHicon());
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            Font = Ui.Font;
            ClientSize = new Size(Ui.ScaleWidth(420), Ui.ScaleHeight(140));

            int x = Ui.leftMargin, y = Ui.topMargin, w = ClientSize.Width - Ui.leftMargin - Ui.rightMargin;
            Label fileLabel = new Label() { Text = Context.MapKeyToText("WhatIsItDialog.File"), AutoSize = true, Location = new Point(x, y) };
            _browseButton = new Button() { Text = Context.MapKeyToText("WhatIsItDialog.Browse"), Width = Ui.ScaleWidth(90) };
            _browseButton.Location = new Point(x + w - _browseButton.Width, y + fileLabel.PreferredHeight + Ui.ScaleHeight(4));
            _browseButton.Click += BrowseButton_Click;
            _fileBox = new TextBox() { Location = new Point(x, _browseButton.Top), Width = w - _browseButton.Width - Ui.hMargin };
            _fileBox.TextChanged += (s, e) => Identify();
            _formatLabel = new Label() { AutoSize = false, Location = new Point(x, _browseButton.Bottom + Ui.vMargin), Size = new Size(w, Ui.ScaleHeight(36)) };

            _cancelButton = new Button() { Text = Context.MapKeyToText("Button.Cancel.Text"), DialogResult = DialogResult.Cancel };
            _cancelButton.Location = new Point(x + w - _cancelButton.Width, ClientSize.Height - Ui.bottomMargin - _cancelButton.Height);
            _okButton = new Button() { Text = Context.MapKeyToText("Button.Ok.Text"), DialogResult = DialogResult.OK };
            _okButton.Location = new Point(_cancelButton.Left - Ui.hMargin - _okButton.Width, _cancelButton.Top);
            _okButton.Click += (s, e) => FinishTokenUpdate();

            Controls.AddRange(new Control[] { fileLabel, _fileBox, _browseButton, _formatLabel, _okButton, _cancelButton });
            AcceptButton = _okButton;
            CancelButton = _cancelButton;
            ResumeLayout(false);
        }

        private void BrowseButton_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog() { Title = Text, FileName = _fileBox.Text })
            {
                if (ofd.ShowDialog(this) == DialogResult.OK)
                    _fileBox.Text = ofd.FileName;
            }
        }

        private static string Pick(string[] names, int index)
        {
            return (names == null || names.Length == 0) ? "" : names[Math.Min(index, names.Length - 1)];
        }

        /// <summary>
        /// Shows the format's long name and extension, or why there is none.
        /// </summary>
        private void Identify()
        {
            string fileName = _fileBox.Text;
            if (fileName.Length == 0 || !File.Exists(fileName))
            {
                _formatLabel.Text = fileName.Length == 0 ? "" : Context.MapKeyToText("WhatIsItDialog.NoFile");
                return;
            }
            try
            {
                int subId;
                FileFormat format = FileSignatures.FileFormatFromSignature(fileName, out subId);
                _formatLabel.Text = Context.MapKeyToText("WhatIsItDialog.Format") + " " + (format == null
                    ? Context.MapKeyToText("WhatIsItDialog.Unknown")
                    : Pick(format.LongName, subId) + " (" + Pick(format.Extension, subId) + ")");
            }
            catch (Exception ex)
            {
                _formatLabel.Text = ex.Message;
            }
        }

        protected override void InitialInitToken()
        {
            theEffectToken = new WhatIsItToken();
        }

        protected override void InitDialogFromToken(EffectConfigToken effectTokenCopy)
        {
            _fileBox.Text = ((WhatIsItToken)effectTokenCopy).FileName;
        }

        protected override void InitTokenFromDialog()
        {
            ((WhatIsItToken)theEffectToken).FileName = _fileBox.Text;
        }
    }
}
