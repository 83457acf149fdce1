using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.AppModel;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using PaintDotNet.Rendering;


namespace UtensilsPDN
{
    #region HelpMenu

    public class HelpMenu : IDisposable
    {
        private RichTextBox rtb_HelpBox;
        private Button btn_HelpBoxOKButton;
        private PropertyBasedEffect Effect;

        // Form properties
        private const int DefaultHelpMenuHeight = 430;

        /// <summary>
        /// Windows API library imports for help text window localization
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetModuleHandle", CharSet = CharSet.Unicode)]
        static extern IntPtr GetModuleHandle(string lpModuleName);
        [DllImport("user32.dll", EntryPoint = "LoadString", CharSet = CharSet.Unicode)]
        static extern int LoadString(IntPtr hInstance, uint uID, StringBuilder lpBuffer, int nBufferMax);

        /// <summary>
        /// Enable and set up the Help Menu UI elements
        /// </summary>
        /// <param name="props">Paint.NET PropertyCollection</param>
        /// <param name="helpTextObj">Help text content string or zipped content byte array</param>
        public static void EnableMenuIndirectUI(PropertyCollection props, object helpTextObj)
        {
            string helpText = null;

            // Only an exact string or byte array is used; any other type disables help, and a null
            // object throws.
            if (helpTextObj.GetType() == typeof(string))
                helpText = (string)helpTextObj;
            else if (helpTextObj.GetType() == typeof(byte[]))
                helpText = UnzipString((byte[])helpTextObj);

            if (helpText == null || helpText == "")
            {
                // Disable the Help UI
                props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.None;
            }
            else
            {
                // Enable the Help UI
                props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.RichText;

                // Set the document text property of the help object
                props[ControlInfoPropertyNames.WindowHelpContent].Value = helpText;
            }
        }

        /// <summary>
        /// Decompress a zipped help text content
        /// </summary>
        /// <param name="zippedText">Zipped help text content byte array object</param>
        /// <returns>Unzipped string</returns>
        static string UnzipString(byte[] zippedText)
        {
            string unzippedText = null;

            MemoryStream ms = null;
            try
            {
                ms = new MemoryStream(zippedText);
                using (MemoryStream destination = new MemoryStream())
                {
                    using (ZipArchive zip = new ZipArchive(ms))
                    {
                        // The archive now owns the stream and disposes it; the finally block
                        // disposes it only if the ZipArchive constructor threw.
                        ms = null;
                        // Only the first entry is read, and only when it ends in .rtf; otherwise
                        // null is returned and help is disabled.
                        ZipArchiveEntry entry = zip.Entries[0];
                        if (entry.FullName.EndsWith(".rtf", StringComparison.OrdinalIgnoreCase))
                        {
                            using (entry.Open())
                            using (StreamReader sr = new StreamReader(entry.Open(), Encoding.UTF8))// Works well with Japanese
                                unzippedText = sr.ReadToEnd();
                        }
                    }
                }
            }
            finally
            {
                if (ms != null)
                    ms.Dispose();
            }

            return unzippedText;
        }


        /// <summary>
        /// Catch a URL hyperlink click on the Help menu and pass them to the default Web browser
        /// </summary>
        /// <param name="sender">Help RichTextBox instance</param>
        /// <param name="e">RichTextBox LinkClicked event</param>
        private void rtb_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            // Pass the URL string to the default Web browser
            Effect.Services.GetService<IShellService>().LaunchUrl(null, e.LinkText);

            btn_HelpBoxOKButton.Focus();
        }

        /// <summary>
        /// Load a localized string from Windows API library resources
        /// </summary>
        /// <param name="libraryName">Resource library name</param>
        /// <param name="ident">Resource identifier number</param>
        /// <param name="defaultText">Default string if the resource library or identifier fails to return a valid string</param>
        /// <param name="formHeight">Height of the form in pixels (used for locating the OK button)</param>
        private static string LoadLocalizedString(string libraryName, uint ident, string defaultText, int formHeight = DefaultHelpMenuHeight)
        {
            formHeight = (formHeight > 0) ? formHeight : DefaultHelpMenuHeight;
            // GetModuleHandle finds only modules already loaded in the process; when it or
            // LoadString fails, the default text is used.
            IntPtr lib = GetModuleHandle(libraryName);
            if (lib != IntPtr.Zero)
            {
                var sb = new StringBuilder(1024);
                if (LoadString(lib, ident, sb, 1024) > 0)
                    return sb.ToString();
            }
            return defaultText;
        }

        /// <summary>
        /// Show Help menu form and content based on input file type
        /// </summary>
        /// <param name="effect">Paint.NET PropertyBasedEffect instance for calling Paint.NET services</param>
        /// <param name="formName">Help menu form title</param>
        /// <param name="formIcon">Help menu form icon bitmap</param>
        /// <param name="helpContent">Either a URL string or a RTF content string</param>
        /// <param name="formHeight">Help menu form height in pixels</param>
        public void ShowMenu(PropertyBasedEffect effect,
            string formName, System.Drawing.Image formIcon, string helpContent, int formHeight = DefaultHelpMenuHeight)
        {
            formHeight = (formHeight > 0) ? formHeight : DefaultHelpMenuHeight;

            Effect = effect;

            // If helpContent is a URL, open it in a Web browser
            if (helpContent.ToLower().StartsWith("http://") || helpContent.ToLower().StartsWith("https://"))
            {
                // Pass the URL string to the default Web browser
                Effect.Services.GetService<IShellService>().LaunchUrl(null, helpContent);
                return;
            }

            // Otherwise show the RTF content in the Help menu
            using (Form frm_HelpForm = new Form())
            {
                // Help menu form
                frm_HelpForm.Text = formName + " - " + LoadLocalizedString("user32.dll", 808, "Help", DefaultHelpMenuHeight);
                frm_HelpForm.AutoSize = false;
                frm_HelpForm.Size = new Size(580, formHeight);
                frm_HelpForm.MinimumSize = new Size(330, 282);
                frm_HelpForm.FormBorderStyle = FormBorderStyle.Sizable;
                frm_HelpForm.ShowInTaskbar = false;
                frm_HelpForm.MinimizeBox = false;
                frm_HelpForm.StartPosition = FormStartPosition.CenterParent;

                // Display effect icon in form if loaded
                if (formIcon != null)
                {
                    Bitmap plugBmp = (Bitmap)formIcon;
                    IntPtr plugIcon = plugBmp.GetHicon();
                    frm_HelpForm.Icon = Icon.FromHandle(plugIcon);
                }
                else
                    frm_HelpForm.ShowIcon = false;

                // Help menu OK button
                btn_HelpBoxOKButton = new Button();
                btn_HelpBoxOKButton.Text = LoadLocalizedString("user32.dll", 800, "OK", DefaultHelpMenuHeight);
                // A button with a DialogResult closes the modal form when clicked.
                btn_HelpBoxOKButton.DialogResult = DialogResult.Cancel; // Cancel
                btn_HelpBoxOKButton.Size = new Size(84, 24); // 84,24
                // Placed from the form height: with 280 the button sits at y = 209 and the text
                // box below is 198 pixels tall.
                btn_HelpBoxOKButton.Location = new Point(474, formHeight - 71);
                btn_HelpBoxOKButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
                frm_HelpForm.Controls.Add(btn_HelpBoxOKButton);

                // Help menu document body
                rtb_HelpBox = new RichTextBox();
                rtb_HelpBox.Size = new Size(564, formHeight - 82);
                rtb_HelpBox.Location = new Point(0, 0);
                rtb_HelpBox.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right));
                rtb_HelpBox.DetectUrls = true;
                rtb_HelpBox.WordWrap = true;
                rtb_HelpBox.ScrollBars = RichTextBoxScrollBars.ForcedVertical;
                rtb_HelpBox.BorderStyle = BorderStyle.None;
                rtb_HelpBox.Font = new Font(rtb_HelpBox.SelectionFont.Name, 10);
                rtb_HelpBox.LinkClicked += rtb_LinkClicked;
                // Rtf is assigned while the box is writable and then locked, so the user cannot
                // edit the help text.
                rtb_HelpBox.ReadOnly = false;
                rtb_HelpBox.Rtf = helpContent;
                rtb_HelpBox.ReadOnly = true;
                frm_HelpForm.Controls.Add(rtb_HelpBox);

                frm_HelpForm.ShowDialog();
            }
        }

        #region IDisposable implementation

        /// <summary>
        /// Disposes the controls created by the most recent ShowMenu call.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (rtb_HelpBox != null)
                    rtb_HelpBox.Dispose();
                if (btn_HelpBoxOKButton != null)
                    btn_HelpBoxOKButton.Dispose();
            }
        }

        public void Dispose()
        {
            //Release all resource used by the class
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
    #endregion
}
