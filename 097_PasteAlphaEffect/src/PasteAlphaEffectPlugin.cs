/*
 * A Paint.NET effect that keeps each source pixel's color and replaces its alpha with a value
 * sampled from the clipboard image: that image's gray level, or its own alpha, optionally
 * inverted. OnCreatePropertyCollection and OnCreateConfigUI define five settings, and
 * OnSetRenderInfo copies them into fields that Render reads for every pixel. The clipboard image
 * is read on a separate STA thread and cached in _img once found. It is then sampled bilinearly
 * with wrapping, shifted by placement and scaled by zoom. A help dialog shows RTF text stored in a
 * manifest resource as Base64-encoded, gzip-compressed data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace PasteAlphaEffect
{
    /// <summary>
    /// Supplies the plugin's metadata from the assembly's own attributes. Each attribute getter
    /// indexes element 0 of the lookup result, so it throws if that attribute is absent from the
    /// assembly.
    /// </summary>
    public class PluginSupportInfo
        : IPluginSupportInfo
    {
        public string Author { get { return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright; } }
        public string Copyright { get { return ((AssemblyDescriptionAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false)[0]).Description; } }
        public string DisplayName { get { return ((AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product; } }
        public Version Version { get { return GetType().Assembly.GetName().Version; } }
        public Uri WebsiteUri { get { return new Uri("http://plugins.example/pdn"); } }
    }

    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName="Paste Alpha")]
	public class PasteAlphaEffectPlugin : PropertyBasedEffect
	{
        public static string StaticName { get { return "Paste Alpha"; } }
        /// <summary>
        /// Builds a new Bitmap on every access from the embedded resource "PasteAlpha.png",
        /// resolved relative to this type's namespace.
        /// </summary>
        public static Image StaticIcon { get { return new Bitmap(typeof(PasteAlphaEffectPlugin), "PasteAlpha.png"); } }
        public static string SubmenuName { get { return "Object"; } }

        /// <summary>
        /// EffectFlags.Configurable makes the host show the settings dialog built by
        /// OnCreateConfigUI before rendering.
        /// </summary>
        public PasteAlphaEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
		{
		}
              
        /// <summary>
        /// The numbered notes give each property's position and the short code used for it in the
        /// field comments below.
        /// </summary>
        public enum PropertyNames
        {
            Amount1, //0 (S1) 0=Clipboard shades of gray; 1=Clipboard alpha
            Amount2, //1 (P1) Placement
            Amount3, //2 (Z1) Zoom
            Amount4, //3 (T1) smooth
            Amount5, //4 (T2) invert alpha
        }

        /// <summary>
        /// OnSetRenderInfo casts the chosen option to its integer position, so Amount1Option1
        /// becomes 0 (gray) and Amount1Option2 becomes 1 (alpha).
        /// </summary>
        public enum Amount1Options
        {
            Amount1Option1,
            Amount1Option2,
        }

        // S1          style 1
        // P1          position 1
        // Z1          zoom 1
        // T1          toggle 1

        private byte Amount1; // [0,1] Clipboard Alpha: Gray,Alpha
        /// <summary>
        /// The default (-1,-1) makes the placement offset zero in both axes, so sampling starts at
        /// the image's corner.
        /// </summary>
        private Pair<double, double> Amount2 = Pair.Create(-1d, -1d); // [-1,1] Position of Origin
        private double Amount3 = 1; // [0,10] zoom
        private bool Amount4; // smooth
        private bool Amount5; // invert alpha

        /// <summary>
        /// A single desaturate operation is reused by Render for every pixel.
        /// </summary>
        private UnaryPixelOps.Desaturate desaturateOp = new UnaryPixelOps.Desaturate();

        /// <summary>
        /// Defaults here match the field initializers, so the fields and the dialog start out
        /// agreeing.
        /// </summary>
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();
            props.Add(StaticListChoiceProperty.CreateForEnum(PropertyNames.Amount1, Amount1Options.Amount1Option1, false));
            // Placement defaults to its minimum (-1,-1) and can reach (1,1) on each axis.
            props.Add(new DoubleVectorProperty(PropertyNames.Amount2, Pair.Create(-1d, -1d), Pair.Create(-1d, -1d), Pair.Create(1d, 1d)));
            // Zoom defaults to 1 and is limited to the range 0.01 to 10.
            props.Add(new DoubleProperty(PropertyNames.Amount3, 1, 0.01, 10d));
            props.Add(new BooleanProperty(PropertyNames.Amount4, false));
            props.Add(new BooleanProperty(PropertyNames.Amount5, false));

            PropertyCollection propertyCollection = new PropertyCollection(props);
            return propertyCollection;
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            // The default UI is built first and then only its labels, step sizes and underlay are
            // adjusted.
            ControlInfo configUI = CreateDefaultConfigUI(props);

            // Amount1: Alpha Source
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Alpha Source");
            PropertyControlInfo amount1 = configUI.FindControlForPropertyName(PropertyNames.Amount1);
            amount1.SetValueDisplayName(Amount1Options.Amount1Option1, "Clipboard shades of gray");
            amount1.SetValueDisplayName(Amount1Options.Amount1Option2, "Clipboard alpha");

            // Amount2: Pan Control
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Placement");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderSmallChangeX, 0.0500);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderLargeChangeX, 0.2500);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.UpDownIncrementX, 0.0100);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderSmallChangeY, 0.0500);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderLargeChangeY, 0.2500);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.UpDownIncrementY, 0.0100);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DecimalPlaces, 3);
            // The placement control's background is the source image cropped to the bounding
            // rectangle of the current selection.
            Rectangle selection = EnvironmentParameters.GetSelection(EnvironmentParameters.SourceSurface.Bounds).GetBoundsInt();
            ImageResource imageResource = ImageResource.FromImage(EnvironmentParameters.SourceSurface.CreateAliasedBitmap(selection));
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.StaticImageUnderlay, imageResource);

            // Amount3: Zoom
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Zoom");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.UpDownIncrement, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DecimalPlaces, 3);

            // With an empty display name, the Description text serves as the checkbox's only
            // visible label.
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.Description, "Nearest neighbor sampling");

            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.Description, "Invert calculation");

            return configUI;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // The enum value goes through int before byte, giving 0 or 1 for the two options.
            Amount1 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount1).Value;
            Amount2 = newToken.GetProperty<DoubleVectorProperty>(PropertyNames.Amount2).Value;
            Amount3 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount3).Value;
            Amount4 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount4).Value;
            Amount5 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount5).Value;

            // The fields are set before the base call, so they are ready when rendering starts.
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        private RichTextBox rtb_HelpBox;
        private Button btn_HelpBoxOKButton;

        void rtb_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            // Opens the clicked link through Paint.NET's shell service and then returns focus to
            // the OK button.
            Services.GetService<PaintDotNet.AppModel.IShellService>().LaunchUrl(null, e.LinkText);
            btn_HelpBoxOKButton.Focus();
        }

        // simulates resource string loading for localization
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr GetModuleHandle(string lpModuleName);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int LoadString(IntPtr hInstance, uint uID, StringBuilder lpBuffer, int nBufferMax);

        /// <summary>
        /// Returns defaultText when the named module is not already loaded in the process, or when
        /// it has no string with that id. LoadString returns the number of characters copied, and 0
        /// counts as failure.
        /// </summary>
        private static string LoadLocalizedString(string libraryName, uint ident, string defaultText)
        {
            IntPtr hLibrary = GetModuleHandle(libraryName);
            if (hLibrary != IntPtr.Zero)
            {
                StringBuilder stringBuffer = new StringBuilder(1024);
                if (LoadString(hLibrary, ident, stringBuffer, 1024) > 0)
                {
                    return stringBuffer.ToString();
                }
            }
            return defaultText;
        }

        /// <summary>
        /// The input is Base64 that decodes to a 4-byte length prefix followed by gzip data, and
        /// the output is that length's worth of UTF-8 text. Invalid Base64 throws a
        /// FormatException.
        /// </summary>
        public static string DecompressString(string compressedText)
        {
            byte[] gZipBuffer = Convert.FromBase64String(compressedText);

            using (MemoryStream memStream = new MemoryStream())
            {
                // The length prefix is read in machine byte order and sizes the output buffer
                // exactly.
                int dataLength = BitConverter.ToInt32(gZipBuffer, 0);
                // Only the gzip payload after the 4-byte prefix is copied into the stream, and the
                // position is reset to 0 so decompression starts at its beginning.
                memStream.Write(gZipBuffer, 4, gZipBuffer.Length - 4);

                byte[] outputBuffer = new byte[dataLength];

                memStream.Position = 0;
                using (GZipStream gZipStream = new GZipStream(memStream, CompressionMode.Decompress))
                {
                    int totalRead = 0;
                    int bytesRead;
                    // Reads until the buffer is full or the stream ends. If the data is shorter
                    // than the prefix says, the rest of the buffer stays zero bytes and is decoded
                    // with them.
                    while (totalRead < outputBuffer.Length && (bytesRead = gZipStream.Read(outputBuffer, totalRead, outputBuffer.Length - totalRead)) > 0)
                    {
                        totalRead += bytesRead;
                    }
                }
                return Encoding.UTF8.GetString(outputBuffer);
            }
        }

        private void OnWindowHelpButtonClicked(IWin32Window owner, string helpContent)
        {
            // helpContent is a manifest resource name. Its text is read whole and then passed to
            // DecompressString to get the RTF.
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            String helpContent2 = helpContent;  // e.g. PasteAlphaEffect.PasteAlphaHelp.rtz
            string resourceContent = "";
            using (Stream s = myAssembly.GetManifestResourceStream(helpContent2))
            using (StreamReader sr = new StreamReader(s))
                resourceContent = sr.ReadToEnd();

            // Setup main popup form.
            using (Form helpForm = new Form())
            {
                // The title and the button label below use the user32 resource strings when
                // present, so they follow the system language, and fall back to English otherwise.
                helpForm.Text = StaticName + " - " + LoadLocalizedString("user32.dll", 808, "Help");   // IDH_HELP, #808 Help
                helpForm.AutoSize = false;
                helpForm.Size = new Size(580, 430);
                helpForm.MinimumSize = new Size(330, 282);
                helpForm.FormBorderStyle = FormBorderStyle.Sizable;
                helpForm.ShowInTaskbar = false;
                helpForm.MinimizeBox = false;
                helpForm.StartPosition = FormStartPosition.CenterParent;
                // Converts the plugin icon into a window icon through an HICON handle.
                if (StaticIcon != null) helpForm.Icon = Icon.FromHandle(((Bitmap)StaticIcon).GetHicon());

                // Setup buttons
                btn_HelpBoxOKButton = new Button();
                btn_HelpBoxOKButton.Text = LoadLocalizedString("user32.dll", 800, "OK"); // IDOK, #800 OK
                // A button with a DialogResult closes the modal form when clicked, so no Click
                // handler is needed.
                btn_HelpBoxOKButton.DialogResult = DialogResult.Cancel;
                btn_HelpBoxOKButton.Size = new Size(84, 24);
                btn_HelpBoxOKButton.Location = new Point(474, 359);
                btn_HelpBoxOKButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                helpForm.Controls.Add(btn_HelpBoxOKButton);

                // Setup Help Text
                rtb_HelpBox = new RichTextBox();
                rtb_HelpBox.Size = new Size(564, 348);
                rtb_HelpBox.Location = new Point(0, 0);
                rtb_HelpBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;

                rtb_HelpBox.DetectUrls = true;
                rtb_HelpBox.WordWrap = true;
                rtb_HelpBox.ScrollBars = RichTextBoxScrollBars.ForcedVertical;
                rtb_HelpBox.BorderStyle = BorderStyle.None;

                // DetectUrls turns URLs in the text into links, and clicking one raises this
                // handler.
                rtb_HelpBox.LinkClicked += new LinkClickedEventHandler(rtb_LinkClicked);

                // The box stays writable while Rtf is assigned and is made read-only once the
                // content is loaded.
                rtb_HelpBox.ReadOnly = false;
                rtb_HelpBox.Rtf = DecompressString(resourceContent);
                rtb_HelpBox.ReadOnly = true;

                helpForm.Controls.Add(rtb_HelpBox);

                // Run Dialog
                helpForm.ShowDialog();
            }
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Setup Help Button
            props[ControlInfoPropertyNames.WindowTitle].Value = "Paste Alpha v4.3";
            // This manifest resource name has the form that OnWindowHelpButtonClicked reads as
            // helpContent.
            props[ControlInfoPropertyNames.WindowHelpContent].Value = "PasteAlphaEffect.PasteAlphaHelp.rtz";
            // CustomViaCallback tells the host that help is shown by plugin code rather than as
            // plain text.
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.CustomViaCallback;
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // Each region of interest in the slice startIndex to startIndex+length-1 is rendered
            // in turn.
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; i++)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        #region algorithm
        // Algo
        private Surface _img = null;
        private readonly object _imgLock = new object();
        /// <summary>
        /// Lazily loads the clipboard image with double-checked locking, so concurrent render
        /// threads start at most one clipboard read at a time. If the clipboard holds no image,
        /// _img stays null and a later access tries again.
        /// </summary>
        protected Surface img
        {
            get
            {
                // Return image from cache if available
                if (_img != null)
                    return _img;

                lock (_imgLock)
                {
                    // Checked again inside the lock because another thread may have filled the
                    // cache while this one waited.
                    if (_img != null)
                        return _img;

                    // Force use of single-threaded apartment model.
                    Thread thread = new Thread(new ThreadStart(GetImageFromClipboard));
                    // Clipboard access in Windows Forms needs a single-threaded apartment, and
                    // render threads cannot be assumed to be STA. Join blocks until _img has been
                    // set.
                    thread.SetApartmentState(ApartmentState.STA);
                    // Start the thread.
                    thread.Start();
                    // Join to wait for thread execution to complete.
                    thread.Join();

                    return _img;
                }
            }
        }

        /// <summary>
        /// Runs on the STA thread started by img and stores its result in _img. Any exception
        /// leaves image null, which also makes _img null.
        /// </summary>
        void GetImageFromClipboard() {
            Bitmap image = null;

            // Grab the Image from the Clipboard
            try {
                // Use GetData right away to fix PNGs (IDataObject.GetData does not fix)
                var dataObj = Clipboard.GetDataObject();
                if (dataObj != null)
                {
                    // The PNG format is preferred over the plain bitmap format when both are
                    // present.
                    if (Clipboard.ContainsData("PNG"))
                    {
                        // The exposed method IDataObject.GetData doesn't fix PNGs.
                        // Clipboard.GetData returned a MemoryStream in all the cases I tested (but not documented!)
                        object dataObject = Clipboard.GetData("PNG");
                        if (dataObject is MemoryStream)
                        {
                            // The PNG is decoded from the stream returned by Clipboard.GetData.
                            image = (Bitmap)Bitmap.FromStream(dataObject as MemoryStream);
                        }
                    }
                    else if (dataObj.GetDataPresent(DataFormats.Bitmap))
                    {
                        // Used only when no "PNG" format is on the clipboard.
                        image = (Bitmap)dataObj.GetData(typeof(System.Drawing.Bitmap));
                    }
                }
            }
            catch (Exception)
            {
            }

            // Try to use the image that was found on the clipboard
            if (image != null)
            {
                // This method does NOT resize the surface when the bmp is a different size b/c it creates a new surface from the image.
                _img = Surface.CopyFromBitmap(image);
            }
            else
            {
                // Assigning null makes img report that no image is available.
                _img = null;
            }
        }
        /// <summary>
        /// Writes each pixel of rect into dst as the matching src pixel with its alpha replaced.
        /// The cancel flag is checked on every row and pixel, so cancelling can leave a rectangle
        /// partly written.
        /// </summary>
        unsafe void Render(Surface dst, Surface src, Rectangle rect)
        {
            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                if (IsCancelRequested)
                    return;

                // Pointers are fetched once per row and then advanced one pixel at a time, so rows
                // are never assumed to be contiguous.
                ColorBgra* srcPtr = src.GetPointAddressUnchecked(rect.Left, y);
                ColorBgra* dstPtr = dst.GetPointAddressUnchecked(rect.Left, y);

                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    ColorBgra srcPixel, imgPixel;

                    srcPixel = *srcPtr;

                    // The destination pixel is the alpha source only when no clipboard image
                    // exists. Otherwise it is overwritten by the sample below.
                    imgPixel = *dstPtr;
                    if (IsCancelRequested)
                        return;

                    // Get the source pixel
                    if (img != null)
                    {
                        // The placement term maps each vector component from [-1,1] to [0,1] and
                        // scales it by an image dimension, and zoom multiplies the whole
                        // coordinate. With placement (-1,-1) the offset term is 0, so at zoom 1
                        // the first argument is x. With placement (0,0) on a 200×100 image, the
                        // first argument is (100 + x) × zoom.
                        float fy = (float)(((Amount2.First + 1) / 2.0) * img.Width + x) * (float)Amount3; // add offset
                        // The second coordinate uses Second, the image height and y in the same
                        // way as the first, e.g. placement Second 0 on a 100-pixel-high image at
                        // zoom 2 gives (50 + y) × 2.
                        float fx = (float)(((Amount2.Second + 1) / 2.0) * img.Height + y) * (float)Amount3; // add offset
                        // Smooth rounds both coordinates to whole pixels, so bilinear sampling
                        // hits a single pixel, giving nearest-neighbor output. Math.Round rounds
                        // halves to even, so 12.5 becomes 12 and 13.5 becomes 14.
                        if (Amount4)
                        {
                            fy = (float)Math.Round(fy);
                            fx = (float)Math.Round(fx);
                        }
                        // Wrapped sampling tiles the image, so coordinates beyond its size or
                        // produced by large zoom repeat it instead of failing.
                        imgPixel = img.GetBilinearSampleWrapped(fy, fx); // 4 pixel averaging
                    }

                    // Convert to shades of gray
                    imgPixel = desaturateOp.Apply(imgPixel);

                    // After desaturation R holds the gray level, so option 0 uses brightness and
                    // option 1 uses the clipboard image's own alpha.
                    if (Amount1 == (byte)0)
                        srcPixel.A = imgPixel.R;
                    else
                        srcPixel.A = imgPixel.A;

                    // Inversion maps alpha a to 255 − a, e.g. 200 becomes 55 and 0 becomes 255.
                    if (Amount5)
                        srcPixel.A = (byte)(255 - srcPixel.A);

                    // Return the pixel and move on
                    *dstPtr = srcPixel;

                    // Both pointers advance together so the source and destination stay aligned on
                    // the same x.
                    ++srcPtr;
                    ++dstPtr;
                }
            }
        }
        #endregion
    }
}
