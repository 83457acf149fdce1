/*
 * Applies a Paint.NET effect that either multiplies each pixel's red, green and blue by its alpha
 * or divides alpha back out, with the direction chosen by a radio button. When the preview
 * checkbox is cleared, pixels are copied unchanged. The host gets its property list and dialog
 * from the overrides, then passes the chosen values to OnSetRenderInfo, which caches them in two
 * fields. OnRender then hands each rectangle to Render, which walks it pixel by pixel from source
 * to destination. A help dialog reads a compressed RTF resource, decompresses it with
 * DecompressString and shows it in a read-only rich text box whose links open through the host's
 * shell service.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.IO.Compression;
#region UICode
#pragma warning disable 1570, 1591
namespace PremultiplyAlphaEffect
{
    /// <summary>
    /// Supplies plugin metadata from the assembly's own attributes; each attribute getter takes
    /// element zero, so the matching attribute must be declared on the assembly or the getter
    /// throws.
    /// </summary>
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string Copyright
        {
            get
            {
                return ((AssemblyDescriptionAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false)[0]).Description;
            }
        }

        public string DisplayName
        {
            get
            {
                return ((AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
            }
        }

        public Version Version
        {
            get
            {
                return GetType().Assembly.GetName().Version;
            }
        }

        public Uri WebsiteUri
        {
            get
            {
                return new Uri("http://www.Dravevel.example");
            }
        }
    }
}
#pragma warning restore 1570, 1591
#endregion
namespace PremultiplyAlphaEffect
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "PreMultiply Alpha")]
    public class PremultiplyAlphaEffectPlugin : PropertyBasedEffect
    {

        /// <summary>
        /// Both controls are rebuilt each time the help dialog opens; the link handler focuses the
        /// button field, so that field is assigned before the text box can raise a link click.
        /// </summary>
        private RichTextBox rtb_HelpBox;
        private Button btn_HelpBoxOKButton;
        public static string StaticName
        {
            get 
            { 
            return "PreMultiply Alpha"; 
            }
        }

        public static Image StaticIcon
        {
            get
            {
                // Loads the embedded icon.png resource scoped to this type's namespace, creating a
                // new Bitmap on every call, including the null check in the help dialog.
                return new Bitmap(typeof(PremultiplyAlphaEffectPlugin), "icon.png");
            }
        }

        public static string SubmenuName
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Configurable makes the host open a settings dialog, built from
        /// OnCreatePropertyCollection and OnCreateConfigUI, before rendering.
        /// </summary>
        public PremultiplyAlphaEffectPlugin() : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {

        }
        private void rtb_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            var shellService = Services.GetService<PaintDotNet.AppModel.IShellService>();
            // The link text detected by the rich text box is handed to the host shell service to
            // open.
            shellService.LaunchUrl(null, e.LinkText);
            // Moves focus back to the OK button after the link is launched.
            btn_HelpBoxOKButton.Focus();
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr GetModuleHandle(string lpModuleName);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern int LoadString(IntPtr hInstance, uint uID, StringBuilder lpBuffer, int nBufferMax);

        /// <summary>
        /// Returns the string resource with the given ID from an already loaded module, or
        /// defaultText when the module handle is zero or LoadString copies no characters.
        /// </summary>
        private static string LoadLocalizedString(string libraryName, uint ident, string defaultText)
        {
            IntPtr hInstance = GetModuleHandle(libraryName);
            if (hInstance != IntPtr.Zero)
            {
                // The buffer holds up to 1024 characters, and the same limit is passed to
                // LoadString, so longer resources are cut short rather than overrun.
                StringBuilder stringBuilder = new StringBuilder(1024);
                if (LoadString(hInstance, ident, stringBuilder, 1024) > 0)
                {
                    string localizedString = stringBuilder.ToString();
                    return localizedString;
                }
            }
            return defaultText;
        }

        /// <summary>
        /// Expects base64 text whose bytes are a 4-byte decompressed length followed by a GZip
        /// stream, and returns the decompressed bytes decoded as UTF-8.
        /// </summary>
        public static string DecompressString(string compressedText)
        {
            byte[] gzBuffer = Convert.FromBase64String(compressedText);

            using (MemoryStream ms = new MemoryStream())
            {
                // BitConverter reads the length prefix in machine byte order, and the output
                // buffer is sized exactly to it.
                int msgLength = BitConverter.ToInt32(gzBuffer, 0);
                // Only the bytes after the prefix are copied into the stream, and the position is
                // rewound so GZipStream reads from the start of the compressed data.
                ms.Write(gzBuffer, 4, gzBuffer.Length - 4);

                byte[] buffer = new byte[msgLength];
                ms.Position = 0;
                using (GZipStream zip = new GZipStream(ms, CompressionMode.Decompress))
                {
                    int offset = 0;
                    int read;
                    // Read may return fewer bytes than asked, so the loop keeps reading until the
                    // buffer is full or the stream reports no more data.
                    while (offset < buffer.Length && (read = zip.Read(buffer, offset, buffer.Length - offset)) > 0)
                    {
                        offset += read;
                    }
                }

                // If the stream ends before the prefix length is reached, the untouched zero bytes
                // at the end are still decoded.
                return Encoding.UTF8.GetString(buffer);
            }
        }

        /// <summary>
        /// Treats helpContent as a manifest resource name, reads that resource as text,
        /// decompresses it to RTF and shows it in a modal, resizable dialog sized for 96 DPI.
        /// </summary>
        private void OnWindowHelpButtonClicked(IWin32Window owner, string helpContent)
        {  // Get an assembly object
            System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            var resourcePath = helpContent;
            var rtbfilecontent = "";
            using (Stream stream = myAssembly.GetManifestResourceStream(resourcePath))
            using (StreamReader reader = new StreamReader(stream))
            {
                rtbfilecontent = reader.ReadToEnd();
            }
            using (Form helpBoxForm = new Form())
            {
                helpBoxForm.SuspendLayout();
                helpBoxForm.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
                helpBoxForm.AutoScaleMode = AutoScaleMode.Dpi;
                // The window title is the effect name plus the localized help caption, with "Help"
                // used if the string is unavailable.
                helpBoxForm.Text = StaticName + " - " + LoadLocalizedString("user32.dll", 808, "Help");
                helpBoxForm.AutoSize = false;
                helpBoxForm.ClientSize = new System.Drawing.Size(564, 392);
                helpBoxForm.MinimumSize = new System.Drawing.Size(330, 282);
                helpBoxForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
                helpBoxForm.ShowInTaskbar = false;
                helpBoxForm.MinimizeBox = false;
                helpBoxForm.StartPosition = FormStartPosition.CenterParent;

                // Set the icon if it is defined
                if (StaticIcon != null)
                {
                    // The bitmap is converted to an icon handle through GetHicon so the form can
                    // use the effect's icon.
                    helpBoxForm.Icon = System.Drawing.Icon.FromHandle(((Bitmap)StaticIcon).GetHicon());
                }
                else
                {
                    helpBoxForm.ShowIcon = false;
                }

                // Create and add the OK button
                btn_HelpBoxOKButton = new Button();
                btn_HelpBoxOKButton.AutoSize = true;
                btn_HelpBoxOKButton.Text = LoadLocalizedString("user32.dll", 800, "OK");
                // The Cancel result closes the modal dialog when the button is clicked.
                btn_HelpBoxOKButton.DialogResult = DialogResult.Cancel;
                btn_HelpBoxOKButton.Size = new System.Drawing.Size(84, 24);
                // At 472,359 with size 84x24, the button ends at 556,383 inside the 564x392 client
                // area, leaving an 8 to 9 pixel margin; the bottom-right anchor keeps that margin
                // when the form is resized.
                btn_HelpBoxOKButton.Location = new System.Drawing.Point(472, 359);
                btn_HelpBoxOKButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                helpBoxForm.Controls.Add(btn_HelpBoxOKButton);               


                // Create and add the Help panel text box
                rtb_HelpBox = new RichTextBox();
                // The text box covers the top 350 pixels of the client area, leaving a band at the
                // bottom for the button, and grows in all directions with the form.
                rtb_HelpBox.Size = new System.Drawing.Size(564, 350);
                rtb_HelpBox.Location = new System.Drawing.Point(0, 0);
                rtb_HelpBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                rtb_HelpBox.DetectUrls = true;
                rtb_HelpBox.WordWrap = true;
                rtb_HelpBox.ScrollBars = RichTextBoxScrollBars.ForcedVertical;
                rtb_HelpBox.BorderStyle = BorderStyle.None;              
                // Keeps the control's current font family but sets the size to 10 points.
                rtb_HelpBox.Font = new System.Drawing.Font(rtb_HelpBox.SelectionFont.Name, 10);
                rtb_HelpBox.LinkClicked +=
                        new LinkClickedEventHandler(rtb_LinkClicked);
                rtb_HelpBox.ReadOnly = false;
                // The decompressed text is assigned as RTF, so the resource must hold valid RTF
                // after decompression.
                rtb_HelpBox.Rtf = DecompressString(rtbfilecontent);
                rtb_HelpBox.ReadOnly = true;

                helpBoxForm.Controls.Add(rtb_HelpBox);
                helpBoxForm.ResumeLayout();

                helpBoxForm.ShowDialog();              
            }          
        }
        public enum PropertyNames
        {
            Amount1,
            Amount2
        }

        /// <summary>
        /// Builds two properties: a choice between the two Amount1Options values, defaulting to
        /// value zero, and a preview checkbox that starts checked.
        /// </summary>
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            // Use a default
            Amount1Options amount1 = Amount1Options.Amount1Option1;

            if (Enum.IsDefined(typeof(Amount1Options), 0))
            {
                amount1 = (Amount1Options)0;
            }
            else
            {
                amount1 = (Amount1Options)0;
            }

            props.Add(StaticListChoiceProperty.CreateForEnum(PropertyNames.Amount1, amount1, false));
            props.Add(new BooleanProperty(PropertyNames.Amount2, true));

            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            // An empty display name leaves the radio-button group without a caption.
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "");
            configUI.SetPropertyControlType(PropertyNames.Amount1, PropertyControlType.RadioButton);
            PropertyControlInfo amount1PropertyControl = configUI.FindControlForPropertyName(PropertyNames.Amount1);
            // Amount1Option1 is labeled as premultiply and Amount1Option2 as unpremultiply; their
            // underlying values 0 and 1 select the cases in Render.
            amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option1, "PreMultiply Alpha");
            amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option2, "UnPreMultiply Alpha");

            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, string.Empty);
            // With the display name blank, the Description text "Preview" is the checkbox's label.
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.Description, "Preview");

            return configUI;
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Change the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = "Choose wisely...";
            // Show Help button with custom help content
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.CustomViaCallback;
            // This value is a manifest resource name, the form OnWindowHelpButtonClicked expects,
            // because that method passes its helpContent straight to GetManifestResourceStream.
            props[ControlInfoPropertyNames.WindowHelpContent].Value = "PremultiplyAlphaEffect.PremultiplyAlpha.rtz";

            base.OnCustomizeConfigUIWindowProperties(props);
        }

        public enum Amount1Options
        {
            Amount1Option1,
            Amount1Option2
        }
        byte Amount1;
        /// <summary>
        /// Cached render settings: Amount1 holds the enum value as 0 or 1, and Amount2 holds the
        /// preview flag.
        /// </summary>
        bool Amount2 = true;

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // The boxed enum is unboxed to int and then narrowed to byte so Render can switch on 0
            // or 1.
            Amount1 =(byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount1).Value;
            Amount2 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount2).Value;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        /// <summary>
        /// Renders rectangles startIndex through startIndex + length − 1 of rois, one at a time,
        /// using the settings cached by OnSetRenderInfo.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0)
            {
                return;
            }

            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(base.DstArgs.Surface, base.SrcArgs.Surface, rois[i]);
            }
        }

        /// <summary>
        /// Reads each pixel from src and writes it to dst at the same coordinates, changing only R,
        /// G and B; alpha is always copied unchanged.
        /// </summary>
        void Render(Surface dst, Surface src, Rectangle rect)
        {
            ColorBgra currentPixel;
            // Shared scale factor: premultiply multiplies by it and by alpha, unpremultiply
            // divides by both.
            const float nop = 0.00392925f;

            for (int y = rect.Top; y < rect.Bottom; y++)
            {
                for (int x = rect.Left; x < rect.Right; x++)
                {

                    currentPixel = src[x, y];

                    if (Amount2 == true)
                    {

                        switch (Amount1)
                        {
                            case 0:
                                // Example: R=200 with A=128 gives 200 × 0.00392925 × 128 ≈ 100.59,
                                // which rounds away from zero to 101.
                                currentPixel.R = (byte)Math.Round(currentPixel.R * nop * currentPixel.A, 0, MidpointRounding.AwayFromZero);
                                currentPixel.G = (byte)Math.Round(currentPixel.G * nop * currentPixel.A, 0, MidpointRounding.AwayFromZero);
                                currentPixel.B = (byte)Math.Round(currentPixel.B * nop * currentPixel.A, 0, MidpointRounding.AwayFromZero);
                                break;
                            case 1:
                                // Example: R=101 with A=128 gives 101 / 0.00392925 / 128 ≈ 200.82,
                                // which rounds to 201, so a premultiply and unpremultiply round
                                // trip can shift a channel by one.
                                currentPixel.R = (byte)Math.Round(currentPixel.R / nop / currentPixel.A, 0, MidpointRounding.AwayFromZero);
                                currentPixel.G = (byte)Math.Round(currentPixel.G / nop / currentPixel.A, 0, MidpointRounding.AwayFromZero);
                                currentPixel.B = (byte)Math.Round(currentPixel.B / nop / currentPixel.A, 0, MidpointRounding.AwayFromZero);
                                break;
                        }
                    }
                    // With preview off, or with Amount1 outside 0 and 1, the source pixel is
                    // written unchanged.
                    dst[x, y] = currentPixel;
                }
            }
        }

    }
}
