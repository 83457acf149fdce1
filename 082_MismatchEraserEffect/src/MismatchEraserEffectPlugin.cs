/*
 * Builds a Paint.NET effect that compares each source pixel with the pixel at the same position in
 * an image taken from the clipboard. It then keeps either only the matching pixels or only the
 * differing ones, and makes the rest transparent. The host reads the single radio-button choice
 * through OnCreatePropertyCollection and OnCreateConfigUI and passes it to OnSetRenderInfo. It
 * then calls OnRender for each batch of regions, and OnRender forwards each rectangle to Render.
 * Render reads the clipboard image lazily through img, which fetches it on a separate STA thread
 * and caches it in _img. The help button leads to OnWindowHelpButtonClicked, which decodes a
 * compressed RTF resource with DecompressString and shows it in a modal dialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace MismatchEraserEffect
{
    /// <summary>
    /// Links the plugin to PluginSupportInfo, whose properties the host reads for author, version
    /// and similar details.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Mismatch Eraser")]
    public class MismatchEraserEffectPlugin : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "Mismatch Eraser";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                // A new Bitmap is built from the embedded resource on each read, so every caller
                // gets its own image.
                return new Bitmap(typeof(MismatchEraserEffectPlugin), "MismatchEraser.png");
            }
        }

        public static string SubmenuName
        {
            get
            {
                return "Color";
            }
        }

        /// <summary>
        /// The Configurable flag makes the host show the dialog built by OnCreateConfigUI before
        /// rendering.
        /// </summary>
        public MismatchEraserEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }

        #region Localised, compressed readonly help.

        /// <summary>
        /// Both controls are created anew each time help is shown, and the link handler reads the
        /// button field to move focus back to it.
        /// </summary>
        RichTextBox rtb_HelpBox;
        Button btn_HelpBoxOKButton;

        private void rtb_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            Services.GetService<PaintDotNet.AppModel.IShellService>().LaunchUrl(null, e.LinkText);

            btn_HelpBoxOKButton.Focus();
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr GetModuleHandle(string lpModuleName);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int LoadString(IntPtr hInstance, uint uID, StringBuilder lpBuffer, int nBufferMax);

        private static string LoadLocalizedString(string libraryName, uint ident, string defaultText)
        {
            // Only a module already loaded in the process is found and no library is loaded here,
            // so a missing module falls through to defaultText.
            IntPtr hMod = GetModuleHandle(libraryName);
            if (hMod != IntPtr.Zero)
            {
                StringBuilder sb = new StringBuilder(1024);
                // LoadString returns the number of characters copied, or zero when the id has no
                // string, in which case defaultText is returned; text longer than the
                // 1024-character buffer is cut short.
                int result = LoadString(hMod, ident, sb, 1024);
                if (result > 0)
                {
                    return sb.ToString();
                }
            }

            return defaultText;
        }

        public static string DecompressString(string compressedText)
        {
            // The decoded bytes start with a four-byte length of the uncompressed text, read in
            // the machine's byte order, followed by the gzip data; for example, a prefix holding
            // 10 gives a 10-byte output buffer.
            byte[] gzBuffer = Convert.FromBase64String(compressedText);

            using (MemoryStream ms = new MemoryStream())
            {
                Int32 msgLength = BitConverter.ToInt32(gzBuffer, 0);

                ms.Write(gzBuffer, 4, gzBuffer.Length - 4);

                byte[] buffer = new byte[msgLength];

                // The stream is rewound after writing so the gzip reader starts at the first
                // compressed byte.
                ms.Position = 0;

                using (GZipStream zip = new GZipStream(ms, CompressionMode.Decompress))
                {
                    // Reads repeat until the buffer is full or the stream ends. Any part of the
                    // buffer left unfilled stays as zero bytes in the decoded text.
                    int offset = 0;
                    int read;
                    while (offset < buffer.Length && (read = zip.Read(buffer, offset, buffer.Length - offset)) > 0)
                    {
                        offset += read;
                    }
                }

                return Encoding.UTF8.GetString(buffer);
            }
        }
        #endregion

        #region Custom help handler.
        private void OnWindowHelpButtonClicked(IWin32Window owner, string helpContent)
        {
            Assembly myAssembly = Assembly.GetExecutingAssembly();

            // helpContent is the manifest resource name set in
            // OnCustomizeConfigUIWindowProperties.
            string rtfAssemblyname = helpContent;

            string rtzCompressedText = "";

            using (Stream rtfPath = myAssembly.GetManifestResourceStream(rtfAssemblyname))
            using (StreamReader sr = new StreamReader(rtfPath))
            {
                rtzCompressedText = sr.ReadToEnd();
            }

            using (Form frmParentForm = new Form())
            { 
                // Addresses OS High DPI issues.
                frmParentForm.SuspendLayout();
                // The form lays out at a 96 DPI baseline and scales by the screen's DPI, so the
                // pixel sizes below are in 96 DPI units.
                frmParentForm.AutoScaleDimensions = new SizeF(96F, 96F);
                frmParentForm.AutoScaleMode = AutoScaleMode.Dpi;
                // The title's suffix is loaded from user32 resources, with Help as the fallback
                // text.
                frmParentForm.Text = StaticName + " - " + LoadLocalizedString("user32.dll",808, "Help");
                frmParentForm.AutoSize = false;
                frmParentForm.ClientSize = new Size(564, 392);
                frmParentForm.MinimumSize = new Size(330, 282);
                frmParentForm.FormBorderStyle = FormBorderStyle.Sizable;
                frmParentForm.ShowInTaskbar = false;
                frmParentForm.MinimizeBox = false;
                frmParentForm.StartPosition = FormStartPosition.CenterParent;

                if (StaticIcon != null)
                {
                    frmParentForm.Icon = Icon.FromHandle(((Bitmap)StaticIcon).GetHicon());
                }
                else // Keep the default app's icon if StaticIcon is null
                {
                    frmParentForm.ShowIcon = false;
                }
                btn_HelpBoxOKButton = new Button();

                //Create the ok button.
                btn_HelpBoxOKButton.AutoSize = true;
                btn_HelpBoxOKButton.Text = LoadLocalizedString("user32.dll", 800, "OK");
                // Clicking OK closes the modal dialog, because any DialogResult other than None
                // ends ShowDialog.
                btn_HelpBoxOKButton.DialogResult = DialogResult.Cancel;
                btn_HelpBoxOKButton.Size = new Size(84, 24);
                // In the 564 by 392 client area, the 84 by 24 button at 472, 359 sits 8 pixels
                // from the right edge and 9 from the bottom, and the anchors keep those gaps when
                // the form is resized.
                btn_HelpBoxOKButton.Location = new Point(472, 359);
                btn_HelpBoxOKButton.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);

                //Add components to the parent form
                frmParentForm.Controls.Add(btn_HelpBoxOKButton);

                // Create the instance of the rtb and its properties.
                rtb_HelpBox = new RichTextBox();
                // The text box fills the top 350 pixels and leaves the strip below for the button;
                // anchoring on all sides lets it grow with the form.
                rtb_HelpBox.Size = new Size(564, 350);
                rtb_HelpBox.Location = new Point(0, 0);
                rtb_HelpBox.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
                rtb_HelpBox.DetectUrls = true;
                rtb_HelpBox.WordWrap = true;
                rtb_HelpBox.ScrollBars = RichTextBoxScrollBars.ForcedVertical;
                rtb_HelpBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
                // Keeps the current font family but sets the size to 10.
                rtb_HelpBox.Font = new Font(rtb_HelpBox.SelectionFont.Name, 10);
                rtb_HelpBox.LinkClicked += new LinkClickedEventHandler(rtb_LinkClicked);

                // Editing stays on while the RTF is loaded and is turned off afterwards, so the
                // shown help cannot be changed.
                rtb_HelpBox.ReadOnly = false;
                rtb_HelpBox.Rtf = DecompressString(rtzCompressedText);
                rtb_HelpBox.ReadOnly = true;

                //Add components to the parent form
                frmParentForm.Controls.Add(rtb_HelpBox);

                frmParentForm.ResumeLayout();

                // Blocks until the dialog closes; the using block then disposes the form and its
                // controls.
                frmParentForm.ShowDialog();
            }          
        }
        #endregion

        #region User Interface
        /// <summary>
        /// The enum member names act as the property keys shared by the config UI and
        /// OnSetRenderInfo.
        /// </summary>
        public enum PropertyNames
        {
            Amount1
        }

        /// <summary>
        /// Order matters here: OnSetRenderInfo turns Option1 into 0, which keeps matches, and
        /// Option2 into 1, which erases them.
        /// </summary>
        public enum Amount1Options
        {
            Amount1Option1,
            Amount1Option2
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            Amount1Options defaultValue = Amount1Options.Amount1Option1;

            // Amount1Option1 is the member with value 0, so this check keeps it as the default.
            if (Enum.IsDefined(typeof(Amount1Options), 0))
            {
                defaultValue = (Amount1Options)0;
            }

            props.Add(StaticListChoiceProperty.CreateForEnum<Amount1Options>(PropertyNames.Amount1, defaultValue, false));

            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Action");
            configUI.SetPropertyControlType(PropertyNames.Amount1, PropertyControlType.RadioButton);
            PropertyControlInfo Amount1Control = configUI.FindControlForPropertyName(PropertyNames.Amount1);
            Amount1Control.SetValueDisplayName(Amount1Options.Amount1Option1, "Keep Pixels That Match Clipboard");
            Amount1Control.SetValueDisplayName(Amount1Options.Amount1Option2, "Erase Pixels That Match Clipboard");

            return configUI;
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Change the effect's window title.
            props[ControlInfoPropertyNames.WindowTitle].Value = StaticName;

            // Add help button to effect UI.
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.CustomViaCallback;
            // This resource name comes back as helpContent to OnWindowHelpButtonClicked.
            props[ControlInfoPropertyNames.WindowHelpContent].Value = "MismatchEraserEffect.MismatchEraser.rtz";

            base.OnCustomizeConfigUIWindowProperties(props);
        }
        #endregion

        #region Render
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // Converts the chosen enum to its numeric value; Render treats 0 as keep and any other
            // value as erase.
            Amount1 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount1).Value;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0)
            {
                return;
            }

            for (int i = startIndex; i < startIndex + length; ++i)
            {
                // Each rectangle is rendered on its own, reading from the source surface and
                // writing to the destination.
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        byte Amount1;

        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            // The clipboard is compared only when its image has exactly the source size, for
            // example 800 by 600 against 800 by 600. Otherwise each pixel is compared with itself,
            // so keep mode copies the whole region and erase mode clears it to transparent.
            bool needClamping = img != null && (src.Width == img.Width && src.Height == img.Height);
            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                // Cancellation is checked per row and again per pixel, and the rest of the region
                // is left unwritten.
                if (IsCancelRequested)
                {
                    return;
                }
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    ColorBgra pixel = src[x, y];

                    if (IsCancelRequested)
                    {
                        return;
                    }

                    if (needClamping)
                    {
                        // Rechecks img for each pixel and stops comparing once it reads null.
                        needClamping = (img != null);
                    }

                    ColorBgra imgPixel = needClamping ? img[x, y] : pixel;

                    if (Amount1 == 0)
                    {
                        // A match needs exact BGRA equality including alpha, so a pixel differing
                        // by one in any channel counts as a mismatch.
                        dst[x, y] = (pixel == imgPixel) ? pixel : ColorBgra.Transparent;
                    }
                    else
                    {
                        dst[x, y] = (pixel == imgPixel) ? ColorBgra.Transparent : pixel;
                    }
                }
            }
        }
        #endregion        

        /// <summary>
        /// Shared by all render calls; stays null until a clipboard image has been read.
        /// </summary>
        Surface _img;
        private readonly object _imgLock = new object();

        protected Surface img
        {
            get
            {
                // The code checks, locks and checks again, so concurrent render threads start only
                // one clipboard read at a time. A null result is not cached, so the next read
                // tries the clipboard again.
                if (_img == null)
                {
                    lock (_imgLock)
                    {
                        if (_img == null)
                        {
                            Thread t = new Thread(this.GetImageFromClipboard);
                            // Clipboard access needs a single-threaded apartment, so the read runs
                            // on a new STA thread and Join waits for it to store _img.
                            t.SetApartmentState(ApartmentState.STA);
                            t.Start();
                            t.Join();
                        }
                    }
                }

                return _img;
            }
        }

        private void GetImageFromClipboard()
        {
            Bitmap image = null;

            try
            {
                IDataObject iData = System.Windows.Forms.Clipboard.GetDataObject();
                if (iData != null)
                {
                    // PNG data is tried first when present, and bitmap data is used only when no
                    // PNG format is offered.
                    if (Clipboard.ContainsData("PNG"))
                    {
                        object pngData = Clipboard.GetData("PNG");
                        // PNG data in any form other than a MemoryStream is ignored and leaves
                        // image null.
                        if (pngData is MemoryStream)
                        {
                            MemoryStream memStream = pngData as MemoryStream;
                            image = Image.FromStream(memStream) as Bitmap;
                        }
                    }
                    else if (iData.GetDataPresent(DataFormats.Bitmap)) // Convert to Bitmap if source is CF_BITMAP.
                        image = (Bitmap)iData.GetData(typeof(Bitmap));
                }
            }
            catch (System.Exception)
            {
            }

            // Any exception above, or a clipboard without an image, leaves image null and so
            // clears _img.
            if (image != null)
            {
                // Copies the bitmap's pixels into a Surface so Render can index them the same way
                // as the source.
                _img = Surface.CopyFromBitmap(image as Bitmap);
            }
            else
            {
                _img = null;
            }
        }
    }
}
