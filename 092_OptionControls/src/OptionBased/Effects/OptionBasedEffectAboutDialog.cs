using ControlExtensions;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace OptionBased.Effects {
    public class OptionBasedEffectAboutDialog: Form {
        const int DefaultWidth96Dpi = 300;

        readonly Panel _panel;
        readonly ControlLabel _versionLabel;
        readonly Label _versionText;
        readonly ControlLabel _copyrightLabel;
        readonly Label _copyrightText;
        readonly ControlLabel _linkLabel;
        readonly LinkLabel _linkText;
        readonly Label _descriptionText;
        readonly ControlExecuteButton _okButton;

        /// <summary>
        /// Falls back to the CodeBase file name without extension when the title is missing or
        /// empty.
        /// </summary>
        public string AssemblyTitle(Assembly a) {
            // Get all Title attributes on this assembly
            object[] attributes = a.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
            // If at least one Title attribute exists...
            if(attributes.Length > 0) {
                // Select the first one
                AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)(attributes[0]);
                // If it is not an empty string, return it
                if(titleAttribute.Title != "")
                    return titleAttribute.Title;
            }
            // If there was no Title attribute, or if the Title attribute was the empty string, return the .exe name
            return System.IO.Path.GetFileNameWithoutExtension(a.CodeBase);
        }

        public string AssemblyVersion(Assembly a) {
            return a.GetName().Version.ToString();
        }

        public string AssemblyDescription(Assembly a) {
            // Get all Description attributes on this assembly
            object[] attributes = a.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
            // If there aren't any Description attributes, return an empty string
            if(attributes.Length == 0)
                return "";
            // If there is a Description attribute, return its value
            return ((AssemblyDescriptionAttribute)attributes[0]).Description;
        }

        public string AssemblyProduct(Assembly a) {
            // Get all Product attributes on this assembly
            object[] attributes = a.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
            // If there aren't any Product attributes, return an empty string
            if(attributes.Length == 0)
                return "";
            // If there is a Product attribute, return its value
            return ((AssemblyProductAttribute)attributes[0]).Product;
        }

        public string AssemblyCopyright(Assembly a) {
            // Get all Copyright attributes on this assembly
            object[] attributes = a.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
            // If there aren't any Copyright attributes, return an empty string
            if(attributes.Length == 0)
                return "";
            // If there is a Copyright attribute, return its value
            return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
        }

        public string AssemblyCompany(Assembly a) {
            // Get all Company attributes on this assembly
            object[] attributes = a.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
            // If there aren't any Company attributes, return an empty string
            if(attributes.Length == 0)
                return "";
            // If there is a Company attribute, return its value
            return ((AssemblyCompanyAttribute)attributes[0]).Company;
        }

        public string AssemblyCompanyHome(Assembly a) {
            // Get all CompanyHome attributes on this assembly
            object[] attributes = a.GetCustomAttributes(typeof(AssemblyCompanyHomeAttribute), false);
            // If there aren't any CompanyHome attributes, return an empty string
            if(attributes.Length == 0)
                return "";
            // If there is a CompanyHome attribute, return its value
            return ((AssemblyCompanyHomeAttribute)attributes[0]).Url;
        }

        private void OkButtonClicked(object sender, EventArgs e) {
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// A left click starts the link text through the shell, and any exception is swallowed, so
        /// a failed start does nothing. A right click offers a copy command instead.
        /// </summary>
        private void LinkedLabelClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            switch(e.Button) {
                case MouseButtons.Left:
                    try {
                        System.Diagnostics.Process.Start(_linkText.Text);
                    }
                    catch {
                    }
                    break;
                case MouseButtons.Right:
                    ContextMenuStrip cms = new ContextMenuStrip();
                    cms.Items.Add(Ui.MapKeyToText("Command.Copy"), null, LinkCopy_Clicked);
                    // MousePosition is in screen coordinates and Show expects client coordinates
                    // of this form.
                    cms.Show(this, PointToClient(Control.MousePosition));
                    break;
            }
        }

        private void LinkCopy_Clicked(object sender, EventArgs e) {
            Clipboard.SetText(_linkText.Text);
        }

        /// <summary>
        /// Puts the label in a fixed column of Ui.baseButtonWidth and the text in the remaining
        /// width to its right. Returns the lower of the two bottoms, so the next row clears both.
        /// </summary>
        private int LayoutLine(int vPos, Control label, Control text) {
            int labelWidth = Ui.baseButtonWidth;
            int textWidth = ClientSize.Width - Ui.leftMargin - labelWidth - Ui.hMargin - Ui.rightMargin;
            label.Location = new Point(Ui.leftMargin, vPos);
            label.Size = label.GetPreferredSize(new Size(labelWidth, 1));
            text.Location = new Point(Ui.leftMargin + labelWidth + Ui.hMargin, vPos);
            text.Size = text.GetPreferredSize(new Size(textWidth, 1));
            return Math.Max(label.Bottom, text.Bottom);
        }

        /// <summary>
        /// Layout waits until load because every width comes from ClientSize, which is set only in
        /// the constructor. The order is: three label rows, an extra gap, the full-width
        /// description, the panel sized to that content, then the OK button right-aligned below it.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
            int vPos = Ui.topMargin;
            vPos = LayoutLine(vPos, _versionLabel, _versionText) + Ui.vMargin;
            vPos = LayoutLine(vPos, _copyrightLabel, _copyrightText) + Ui.vMargin;
            vPos = LayoutLine(vPos, _linkLabel, _linkText) + Ui.vMargin;
            vPos += Ui.vMargin;
            _descriptionText.Location = new Point(Ui.leftMargin, vPos);
            _descriptionText.Size = _descriptionText.GetPreferredSize(new Size(ClientSize.Width - Ui.leftMargin - Ui.rightMargin, 1));
            vPos = _descriptionText.Bottom + Ui.bottomMargin;
            _panel.Location = new Point(0, 0);
            _panel.Width = ClientSize.Width;
            _panel.Height = vPos;
            Size size = _okButton.GetPreferredSize(Size.Empty);
            _okButton.Bounds = new Rectangle(ClientSize.Width - Ui.rightMargin - size.Width, vPos+Ui.topMargin, size.Width, size.Height);
            // The height is fixed last because it depends on the button's bottom. Centering
            // follows, so it uses the final size.
            ClientSize = new Size(ClientSize.Width, _okButton.Bottom + Ui.bottomMargin);
            CenterToParent();
        }

        public OptionBasedEffectAboutDialog(Assembly cAssembly, string cName, Image cImage, OptionControls.OptionContext cContext) {
            // No layout pass runs at ResumeLayout(false). All positioning happens in OnLoad.
            SuspendLayout();
            Font = Ui.Font;

            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            DoubleBuffered = true;

            Width = Ui.ScaleWidth(DefaultWidth96Dpi);
            Text = string.Format( Ui.MapKeyToText("About.Title{0}"), cName);
            Icon = Ui.ImageToIcon( cImage );

            _panel = new Panel() {
                Name = "panel",
                AutoScroll = true, BackColor = SystemColors.Window
            };

            _versionLabel = new ControlLabel() { Text = Ui.MapKeyToText("About.VersionLabel") };
            string version = AssemblyVersion(cAssembly);
            if( version.EndsWith(".0") ) {
                version = version.Remove(version.Length - 2);
            }
            if( version.EndsWith(".0") ) {
                version = version.Remove(version.Length - 2);
            }
            _versionText = new Label() { Text = cName + " " + version };

            _copyrightLabel = new ControlLabel() { Text = Ui.MapKeyToText("About.CopyrightLabel") };
            _copyrightText = new Label() { Text = AssemblyCopyright(cAssembly) };

            _linkLabel = new ControlLabel() { Text = Ui.MapKeyToText("About.LinkLabel") };
            _linkText = new LinkLabel() { Text = AssemblyCompanyHome(cAssembly) };
            _linkText.LinkClicked += new LinkLabelLinkClickedEventHandler(LinkedLabelClicked);

            // The text comes from the context key formed as its Id plus ".Description".
            _descriptionText = new Label() { Text = cContext.MapKeyToText(cContext.Id + ".Description") };

            _panel.Controls.AddRange(new Control[] { _versionLabel, _versionText, _copyrightLabel, _copyrightText, _linkLabel, _linkText, _descriptionText });


            _okButton = new ControlExecuteButton() { Name = "okButton", Text = Ui.MapKeyToText("Command.Ok") };
            _okButton.Click += OkButtonClicked;

            // Only the panel and the OK button are direct children. The info controls live inside
            // the scrollable panel.
            Controls.AddRange(new Control[] { _panel, _okButton });
            AcceptButton = _okButton;

            ResumeLayout(false);
        }

        public static void ShowDialog(IWin32Window owner, OptionBasedEffect effect) {
            var aboutDialog = new OptionBasedEffectAboutDialog(effect.Assembly, effect.Name, effect.Image, effect.Context);
            aboutDialog.ShowDialog(owner);
        }
    }
}
