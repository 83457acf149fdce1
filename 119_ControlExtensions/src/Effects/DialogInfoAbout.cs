/*
 * A fixed-size About dialog for a plug-in, filled from the context's assembly attributes and text
 * dictionary. The constructor builds a text label, a link label and an OK button. OnLoad then
 * stacks them vertically and sizes the dialog around them.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ControlExtensions;

namespace Effects
{
    /// <summary>
    /// Shows the plug-in's name, version, copyright, home page and description, read from the
    /// context's assembly attributes and dictionary.
    /// </summary>
    public class DialogInfoAbout : Form
    {
        /// <summary>
        /// These are kept as fields because OnLoad positions them after construction.
        /// </summary>
        private readonly Label _textLabel;
        private readonly LinkLabel _linkLabel;
        private readonly Button _okButton;

        public DialogInfoAbout(ControlContext context, string title)
        {
            SuspendLayout();
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Font = Ui.Font;

            Assembly a = context.Assembly;
            object[] product = a.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
            object[] copyright = a.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
            // Each array is empty when its attribute is absent, and the code below falls back for
            // that case.
            object[] home = a.GetCustomAttributes(typeof(AssemblyCompanyHomeAttribute), false);

            // The maximum width of 320 (scaled), with height 0, wraps the text at that width and
            // lets it grow downward. Without a product attribute, the first line starts with
            // context.Id.
            _textLabel = new Label()
            {
                AutoSize = true,
                MaximumSize = new Size(Ui.ScaleWidth(320), 0),
                Location = new Point(Ui.leftMargin, Ui.topMargin),
                Text = (product.Length > 0 ? ((AssemblyProductAttribute)product[0]).Product : context.Id) + " " + a.GetName().Version + "\n"
                    + (copyright.Length > 0 ? ((AssemblyCopyrightAttribute)copyright[0]).Copyright : "") + "\n\n"
                    + context.MapKeyToText(context.Id + ".Description", "")
            };
            _linkLabel = new LinkLabel() { AutoSize = true, Text = home.Length > 0 ? ((AssemblyCompanyHomeAttribute)home[0]).Url : "" };
            // Any exception from opening the link is swallowed, for example when the text is empty
            // because no home attribute exists.
            _linkLabel.LinkClicked += (s, e) => { try { System.Diagnostics.Process.Start(_linkLabel.Text); } catch { } };
            _okButton = new Button() { Text = context.MapKeyToText("Button.Ok.Text"), DialogResult = DialogResult.OK };
            Controls.AddRange(new Control[] { _textLabel, _linkLabel, _okButton });
            // OK is both the accept and the cancel button, so Enter and Escape both close with
            // DialogResult.OK.
            AcceptButton = _okButton;
            CancelButton = _okButton;
            ResumeLayout(false);
        }

        protected override void OnLoad(EventArgs e)
        {
            _linkLabel.Location = new Point(Ui.leftMargin, _textLabel.Bottom + Ui.vMargin);
            // The button's right edge lines up with the wider label. For example, if the text ends
            // at x 340 and the link at 200, the button ends at 340.
            _okButton.Location = new Point(Math.Max(_textLabel.Right, _linkLabel.Right) - _okButton.Width, _linkLabel.Bottom + Ui.vMargin);
            ClientSize = new Size(Math.Max(_textLabel.Right, _linkLabel.Right) + Ui.rightMargin, _okButton.Bottom + Ui.bottomMargin);
            base.OnLoad(e);
        }
    }
}
