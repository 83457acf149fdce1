/*
 * Fills the selection with a picture taken from the Windows clipboard, shifted, scaled and
 * optionally tiled or mirrored. Paint.NET builds the dialog from OnCreatePropertyCollection and
 * OnCreateConfigUI. OnSetRenderInfo then copies the chosen values into the Amount fields before
 * rendering, and Render reads those fields for every pixel. The clipboard picture is read lazily
 * through the img property, on a separate STA thread, the first time a pixel needs it, and is kept
 * in _img once found. A help window decompresses embedded rich text from a manifest resource and
 * shows it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Threading;
using PaintDotNet;
using PaintDotNet.Effects;
using System.IO;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System.Runtime.InteropServices;
using System.Security.Authentication;
using System.Text;
using System.IO.Compression;
using System.Reflection;


namespace FillFromClipboardEffect
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName= "Fill from Clipboard")]
    public class FillFromClipboardEffectPlugin : PropertyBasedEffect
    {

    #region Custom Enum

        /// <summary>
        /// Tile modes; Amount4NoTile is zero, which Render checks to choose plain sampling over
        /// wrapped sampling.
        /// </summary>
        public enum Amount4Options {
            Amount4NoTile = 0,
            Amount4Tile,
            Amount4TileFlipX,
            Amount4TileFlipY,
            Amount4TileFlipXY
        };

    #endregion
        /// <summary>
        /// Registers the effect under the "Fill" submenu and marks it configurable so the dialog
        /// built below is shown.
        /// </summary>
        public FillFromClipboardEffectPlugin() : base(StaticName, StaticIcon, "Fill", EffectFlags.Configurable){}


    #region UI Initialization

        public static string StaticName {
            get {
                return "From Clipboard";
            }
        }

        /// <summary>
        /// Each read loads a new Bitmap from the embedded resource, so callers get separate
        /// instances.
        /// </summary>
        public static Image StaticIcon {
            get {
                return new Bitmap(typeof(FillFromClipboardEffectPlugin), "FillFromClipboard.png");
            }
        }

        /// <summary>
        /// Keys shared by the property collection, the config UI and OnSetRenderInfo; each must
        /// match in all three places.
        /// </summary>
        public enum PropertyNames {
            Amount1,
            Amount2,
            Amount3,
            Amount4,
        }
        /// <summary>
        /// Render-time copies of the dialog values, overwritten in OnSetRenderInfo; Amount4 holds
        /// the Amount4Options value as a byte.
        /// </summary>
        Pair<double, double> Amount1 = Pair.Create(0.0, 0.0);
        double Amount2 = 1.0;
        bool Amount3 = false;
        byte Amount4 = 0;


        protected override PropertyCollection OnCreatePropertyCollection() {

            // Placement ranges from -2 to 2 on each axis and defaults to (-1, -1), which Render
            // maps to the selection's top-left corner; Zoom ranges from 0.01 to 15 with default 1.
            List<Property> props = new List<Property> {
                new DoubleVectorProperty(PropertyNames.Amount1,
                                         Pair.Create(-1.0, -1.0),
                                         Pair.Create(-2.0, -2.0),
                                         Pair.Create(+2.0, +2.0)),

                new DoubleProperty(PropertyNames.Amount2, 1, 0.01, 15),
                new BooleanProperty(PropertyNames.Amount3, false),
		        StaticListChoiceProperty.CreateForEnum<Amount4Options>(PropertyNames.Amount4, Amount4Options.Amount4NoTile, false)
            };
	        return new PropertyCollection(props);
	    }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props) {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Placement");
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderLargeChangeX, 0.25d);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.UpDownIncrementX, 0.01d);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.UpDownIncrementY, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DecimalPlaces, 3);
            
            // The placement pad is drawn over a blank canvas picture so the point reads as a
            // position within the selection.
            ImageResource BlankCanvas = ImageResource.FromImage(new Bitmap(typeof(FillFromClipboardEffectPlugin), "BlankCanvas.png"));
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.StaticImageUnderlay, BlankCanvas);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Zoom");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.UpDownIncrement, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DecimalPlaces, 3);
            // An empty display name leaves only the checkbox's own description text beside it.
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, String.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.Description, "Nearest neighbor sampling");
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Tile method");

            // The list choice control is fetched so each enum value gets readable text instead of
            // its member name.
            PropertyControlInfo Amount4Control = configUI.FindControlForPropertyName(PropertyNames.Amount4);
            Amount4Control.SetValueDisplayName(Amount4Options.Amount4NoTile, "No Tiling - One copy only");
            Amount4Control.SetValueDisplayName(Amount4Options.Amount4Tile, "Tiling - No Mirroring");
            Amount4Control.SetValueDisplayName(Amount4Options.Amount4TileFlipX, "Tiling with Vertical Mirror");
            Amount4Control.SetValueDisplayName(Amount4Options.Amount4TileFlipY, "Tiling with Horizontal Mirror");
            Amount4Control.SetValueDisplayName(Amount4Options.Amount4TileFlipXY, "Tiling and Mirror Both Directions");
	        return configUI;
	    }

        #endregion


        /// <summary>
        /// Values are copied out of the token here so that Render, which runs on worker threads,
        /// reads plain fields.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Amount1 = ((DoubleVectorProperty)newToken.GetProperty(PropertyNames.Amount1)).Value;
            Amount2 = ((DoubleProperty)newToken.GetProperty(PropertyNames.Amount2)).Value;
            Amount3 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount3)).Value;
            // The choice value is boxed as the enum, so it is unboxed to int before narrowing to
            // byte.
            Amount4 = (byte)(int)((StaticListChoiceProperty)newToken.GetProperty(PropertyNames.Amount4)).Value;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }


        private RichTextBox rtb_HelpBox;
        private Button btn_HelpBoxOKButton;

        private void rtb_LinkClicked(object sender, LinkClickedEventArgs e) {
            this.Services.GetService<PaintDotNet.AppModel.IShellService>().LaunchUrl(null, e.LinkText);
            btn_HelpBoxOKButton.Focus();
        }

        /// <summary>
        /// GetModuleHandle only finds a module already loaded in the process; when it is not
        /// loaded, or LoadString copies no characters, defaultText is returned instead.
        /// </summary>
        private static string LoadLocalizedString(string libraryName, uint ident, string defaultText)
        {
            IntPtr hMod = GetModuleHandle(libraryName);
            if (hMod != IntPtr.Zero)
            {
                StringBuilder sb = new StringBuilder(1024);
                if (LoadString(hMod, ident, sb, 1024) > 0)
                {
                    return sb.ToString();
                }
            }
            return defaultText;
        }

        /// <summary>
        /// The input is base64 text whose first 4 bytes give the decompressed length, read with the
        /// machine's byte order, followed by a GZip stream. The length sizes the output buffer; if
        /// the stream ends early, the rest of the buffer stays zero and decodes as NUL characters.
        /// </summary>
        public static string DecompressString(string compressedText) {
            byte[] gZipBuffer = Convert.FromBase64String(compressedText);
            using (var memoryStream = new MemoryStream()) {
                var dataLength = BitConverter.ToInt32(gZipBuffer, 0);
                memoryStream.Write(gZipBuffer, 4, gZipBuffer.Length - 4);
                var buffer = new byte[dataLength];
                memoryStream.Position = 0;
                using (var gZipStream = new GZipStream(memoryStream, CompressionMode.Decompress)) {
                    // One Read call may return fewer bytes than asked, so it is repeated until
                    // the buffer is full or the stream ends.
                    int total = 0, n;
                    while (total < buffer.Length && (n = gZipStream.Read(buffer, total, buffer.Length - total)) > 0)
                        total += n;
                }
                return Encoding.UTF8.GetString(buffer);
            }
        }

        /// <summary>
        /// helpContent is the name of a manifest resource in this assembly that holds base64 text;
        /// it is decompressed to RTF and shown in a modal, resizable window.
        /// </summary>
        private void OnWindowHelpButtonClicked(IWin32Window owner, string helpContent) {
            Assembly HelpFileFetch = Assembly.GetExecutingAssembly();

            String CompressedRtzFile = helpContent;

            String text = "";
            using (Stream selection2 = HelpFileFetch.GetManifestResourceStream(CompressedRtzFile)) {
            using (StreamReader rtzStream = new StreamReader(selection2)) {
            text = rtzStream.ReadToEnd();
            }}
            
            using (Form HelpWindow = new Form())
            {
                HelpWindow.Text = StaticName + " - " + LoadLocalizedString("user32.dll", 808, "Help");
                HelpWindow.AutoSize = false;
                HelpWindow.Size = new Size(580, 430);
                HelpWindow.MinimumSize = new Size(330, 282);
                HelpWindow.FormBorderStyle = FormBorderStyle.Sizable;
                HelpWindow.ShowInTaskbar = false;
                HelpWindow.MinimizeBox = false;
                HelpWindow.StartPosition = FormStartPosition.CenterParent;
                if (StaticIcon != null)
                {
                    // The icon is built from a native handle of a fresh copy of StaticIcon.
                    HelpWindow.Icon = Icon.FromHandle(((Bitmap)StaticIcon).GetHicon());
                }
                btn_HelpBoxOKButton = new Button();
                btn_HelpBoxOKButton.Text = LoadLocalizedString("user32.dll", 800, "OK");
                // Giving the button a DialogResult makes a click close the modal form without a
                // handler.
                btn_HelpBoxOKButton.DialogResult = DialogResult.Cancel;
                btn_HelpBoxOKButton.Size = new Size(84, 24);
                btn_HelpBoxOKButton.Location = new Point(474, 359);
                btn_HelpBoxOKButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                HelpWindow.Controls.Add(btn_HelpBoxOKButton);
                rtb_HelpBox = new RichTextBox();
                rtb_HelpBox.Size = new Size(564, 348);
                rtb_HelpBox.Location = new Point(0, 0);
                rtb_HelpBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                // DetectUrls turns links in the text into clickable links that raise LinkClicked,
                // handled by rtb_LinkClicked.
                rtb_HelpBox.DetectUrls = true;
                rtb_HelpBox.WordWrap = true;
                rtb_HelpBox.ScrollBars = RichTextBoxScrollBars.ForcedVertical;
                rtb_HelpBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
                rtb_HelpBox.LinkClicked += new LinkClickedEventHandler(this.rtb_LinkClicked);
                // The box is writable only while the RTF is loaded, then locked so the reader
                // cannot edit the text.
                rtb_HelpBox.ReadOnly = false;
                rtb_HelpBox.Rtf = DecompressString(text);
                rtb_HelpBox.ReadOnly = true;
                HelpWindow.Controls.Add(rtb_HelpBox);
                HelpWindow.ShowDialog();
            }
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr GetModuleHandle(string lpModuleName);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern int LoadString(IntPtr hInstance, uint uID, StringBuilder lpBuffer, int nBufferMax);


        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props) {

            // WindowHelpContent holds the resource name of the compressed help text, the same kind
            // of name OnWindowHelpButtonClicked takes as helpContent.
            props[ControlInfoPropertyNames.WindowTitle].Value= "ElvoZa's Fill From Clipboard v4.4";
            props[ControlInfoPropertyNames.WindowHelpContent].Value = "FillFromClipboardEffect.FillFromClipboardHelp.rtz";
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.CustomViaCallback;
	          base.OnCustomizeConfigUIWindowProperties (props);
        }


        /// <summary>
        /// Each region of interest in the given slice is rendered in turn into the destination
        /// surface.
        /// </summary>
        protected override void OnRender (Rectangle[] rois, int startIndex, int length) {
            if (length == 0) {
                return;
            }

            for (int i = startIndex; i < startIndex + length; ++i)
            { 
                Render(this.DstArgs.Surface, this.SrcArgs.Surface, rois[i]);
            }
	    }


        Surface _img;
        private readonly object _imgLock = new object();

        /// <summary>
        /// Checks _img once before locking and again inside the lock, so only one thread starts the
        /// clipboard read. The clipboard needs a single-threaded apartment thread, which render
        /// threads are not, so a dedicated STA thread does the read and Join blocks until it has
        /// set _img.
        /// </summary>
        protected Surface img {
          get {
            if (_img != null) { return _img; }
            lock (_imgLock) {
              if (_img != null) { return _img; }
              Thread thread = new Thread(GetImageFromClipboard);
              thread.SetApartmentState(ApartmentState.STA); //Set the thread to STA
              thread.Start();
              thread.Join();
              return _img;
            }
          }
        }

        /// <summary>
        /// A PNG clipboard entry is tried first, then the standard bitmap format. Any exception is
        /// swallowed and leaves bitmap null, so _img becomes null and Render copies the source
        /// pixels unchanged.
        /// </summary>
        private void GetImageFromClipboard() {
          Bitmap bitmap = null;
          try
          {
            IDataObject CBData = Clipboard.GetDataObject();
            if (CBData != null)
            {
              if (Clipboard.ContainsData("PNG"))
              {
                Object PNGData = Clipboard.GetData("PNG");
                if (PNGData is System.IO.MemoryStream)
                  bitmap = (Bitmap)Bitmap.FromStream(PNGData as System.IO.MemoryStream);
              }
              else if (CBData.GetDataPresent(DataFormats.Bitmap)) {
                bitmap = (Bitmap)CBData.GetData(typeof(Bitmap));
              }
            }
          }
          catch (Exception) {}
          if (bitmap != null) {
            // The pixels are copied into a Paint.NET surface, the type the sampling methods below
            // work on.
            _img = Surface.CopyFromBitmap(bitmap);
          } else {
            _img = null;
          }
        }

        /// <summary>
        /// The coordinate is reduced into the tile by subtracting whole tile counts, and
        /// odd-numbered tiles are mirrored in the chosen axes. Example with width 100 and x = -30:
        /// tofsx = floor(-0.3) = -1, so x becomes 70; -1 % 2 is -1, not zero, so FlipX mirrors it
        /// to 100 - 71 = 29. Even tiles, and the plain Tile mode, keep the reduced coordinate.
        /// </summary>
        private static ColorBgra GetBilinearSampleWrappedWithMode(Surface tile, float x, float y, Amount4Options wrapMode)
          {
            int imgWidth = tile.Width;
            int tofsx = (int)Math.Floor(x / imgWidth);
            x = x - (tofsx * imgWidth);

            int imgHeight = tile.Height;
            int tofsy = (int)Math.Floor(y / imgHeight);
            y = y - (tofsy * imgHeight);

            switch(wrapMode){
            case Amount4Options.Amount4TileFlipX:
                if ((tofsx % 2)!=0) x=imgWidth-(x+1);
                break;
            case Amount4Options.Amount4TileFlipY:
                if ((tofsy % 2)!=0) y=imgHeight-(y+1);
                break;
            case Amount4Options.Amount4TileFlipXY:
                if ((tofsy % 2)!=0) y=imgHeight-(y+1);
                if ((tofsx % 2)!=0) x=imgWidth-(x+1);
                break;
            case Amount4Options.Amount4Tile:
              break;
            }
            return tile.GetBilinearSampleClamped(x,y);
          }

        void Render(Surface dst, Surface src, Rectangle rect)
          {
            // The selection's bounding box sets both the origin and the span that the placement
            // fractions scale against.
            Rectangle selectionBounds = this.EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            int selectionWidth = selectionBounds.Right - selectionBounds.Left;
            int selectionHeight = selectionBounds.Bottom - selectionBounds.Top;

            float x;
            float y;
            for (int fillY = rect.Top; fillY < rect.Bottom; ++fillY)
              {
                 for (int fillX = rect.Left; fillX < rect.Right; ++fillX)
                 {
                    // Cancellation is checked for each pixel, so a cancelled render stops within
                    // the current row.
                    if ( IsCancelRequested ) return;

                    if (img == null)
                    {
                        dst[fillX, fillY] = src[fillX, fillY];
                    }
                    else
                    {
                    // A placement value from -1 to 1 maps to 0 to 1 of the selection size.
                    // Example: left 10, width 100, placement 0 gives 0.5, so fillX 60 yields x =
                    // 60 - 10 - 50 = 0 and the picture's origin lands mid-selection.
                    float normaly0 = (float)(Amount1.First + 1) / 2;
                    float normaly1 = (float)(Amount1.Second + 1) / 2;
                    x = fillX - selectionBounds.Left - normaly0 * (selectionWidth);
                    y = fillY - selectionBounds.Top - normaly1 * (selectionHeight);

                    // Zoom scales the sampling coordinate, so values above 1 step through the
                    // picture faster and show it smaller; 2 turns destination offset 50 into
                    // picture offset 100.
                    x *= (float)Amount2;
                    y *= (float)Amount2;

                    // Rounding the coordinates to whole pixels before sampling gives the
                    // nearest-neighbor look the checkbox describes.
                    if (Amount3)
                    {
                      x = (float)Math.Round(x);
                      y = (float)Math.Round(y);
                    }

                    if (Amount4 != (byte)Amount4Options.Amount4NoTile)
                    {
                      dst[fillX, fillY] = GetBilinearSampleWrappedWithMode(img, x, y, (Amount4Options)Amount4);
                    }
                    else {
                      dst[fillX, fillY] = img.GetBilinearSample(x, y);

                    }
                    }
                }
              }
          }
    }
}
