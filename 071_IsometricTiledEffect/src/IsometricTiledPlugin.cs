/*
 * Implements a Paint.NET effect that cuts the source image into 128×64 diamond-shaped isometric
 * tiles on a staggered grid and copies them into rectangular cells on the canvas. The cells are
 * filled either in scan order or at each tile's grid column and row. Two checkbox settings control
 * this: one adds a black fill around each diamond, and the other picks the placement mode.
 * OnSetRenderInfo copies those settings into fields, and OnRender then calls Render once per
 * rectangle. Render rebuilds the whole tile list from the full source on each call but writes only
 * inside its own rectangle. A help dialog shows compressed RTF from an embedded resource, and
 * PluginSupportInfo reports metadata taken from assembly attributes.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using System.Reflection;

///////////////////////////////////////////////////////////[ PluginSupportInfo ]//

namespace IsometricTiledEffect
{
    /// <summary>
    /// Reads the assembly's attributes again on every property access. Each lookup takes element
    /// [0], so a missing attribute throws IndexOutOfRangeException.
    /// </summary>
    public class PluginSupportInfo
        : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        /// <summary>
        /// Returns the text of the assembly's description attribute.
        /// </summary>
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

        /// <summary>
        /// Builds a new Uri from a constant string on every read.
        /// </summary>
        public Uri WebsiteUri
        {
            get
            {
                return new Uri("https://plugins.example/");
            }
        }
    }
}

/////////////////////////////////////////////////////////[ Plugin DLL CodeLab ]//

namespace IsometricTiledEffect
{
    /// <summary>
    /// The attribute links this effect to the PluginSupportInfo type above for its metadata.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName="Isometric Tiler")]
    public class IsometricTiledEffectPlugin : PropertyBasedEffect
    {
        /// <summary>
        /// Both controls are created anew each time the help dialog opens and are disposed along
        /// with its form. The link handler focuses the button, so it depends on the button already
        /// existing.
        /// </summary>
        private RichTextBox rtb_HelpBox;
        private Button btn_HelpBoxOKButton;

        public static string StaticName
        {
            get
            {
                return "Isometric Tiler";
            }
        }

        /// <summary>
        /// Because this is null, the help dialog hides its icon instead of converting a bitmap.
        /// </summary>
        public static System.Drawing.Image StaticIcon
        {
            get
            {
                return null;
            }
        }

        public static string SubmenuName
        {
            get
            {
                return SubmenuNames.Stylize; 
            }
        }

        // Initial values for properties in the config dialog.
        private bool Amount1 = true;
        private bool Amount2 = true;

        /// <summary>
        /// Amount1 and Amount2 are the property keys shared by OnCreatePropertyCollection,
        /// OnCreateConfigUI and OnSetRenderInfo. Amount1 turns on the black fill and Amount2 turns
        /// on placement by grid position.
        /// </summary>
        public enum PropertyNames
        {
            Amount1,
            Amount2
        }

        public IsometricTiledEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }

        /// <summary>
        /// Opens the clicked link text through the host's shell service with no owner window, then
        /// moves focus to the OK button.
        /// </summary>
        private void rtb_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            Services.GetService<PaintDotNet.AppModel.IShellService>().LaunchUrl((IWin32Window)null, e.LinkText);
            btn_HelpBoxOKButton.Focus();
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr GetModuleHandle(string lpModuleName);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int LoadString(
            IntPtr hInstance,
            uint uID,
            StringBuilder lpBuffer,
            int nBufferMax);

        /// <summary>
        /// GetModuleHandle only finds a module that is already loaded and returns zero otherwise.
        /// LoadString returns the number of characters copied into the 1024-character buffer, or
        /// zero when the id is absent. In either failure case the supplied default text is
        /// returned.
        /// </summary>
        private static string LoadLocalizedString(string libraryName, uint ident, string defaultText)
        {
            IntPtr hModule = GetModuleHandle(libraryName);
            if (hModule != IntPtr.Zero)
            {
                StringBuilder sb = new StringBuilder(1024);
                if (LoadString(hModule, ident, sb, 1024) > 0)
                {
                    return sb.ToString();
                }
            }

            return defaultText;
        }

        /// <summary>
        /// Decompress a base64-encoded, GZip-compressed UTF-8 string
        /// </summary>
        /// <remarks>
        /// Expected format
        /// - The text is compressed via GZip
        /// - A 4-byte little-endian integer with the length of the decompressed data is prepended
        /// - The result is converted to base64
        /// </remarks>
        public static string DecompressString(string compressedText)
        {
            // Input that is not valid base64 throws FormatException here.
            byte[] outputArray = Convert.FromBase64String(compressedText);
            using (MemoryStream outStream = new MemoryStream())
            {
                // BitConverter uses the machine's byte order, which matches the little-endian
                // header on little-endian machines. Fewer than four bytes throws
                // ArgumentException. This value sizes the output buffer, so a negative value
                // throws.
                int decompressedLength = System.BitConverter.ToInt32(outputArray, 0);
                // Copies the payload after the 4-byte header into a stream and rewinds it, so
                // GZipStream reads from the first compressed byte.
                outStream.Write(outputArray, 4, outputArray.Length - 4);
                byte[] decompBuffer = new byte[decompressedLength];
                outStream.Position = 0;
                using (GZipStream gzipStream = new GZipStream(outStream, CompressionMode.Decompress))
                {
                    int total = 0, n;
                    // Read may return fewer bytes than requested, so the loop continues until the
                    // buffer is full or a read returns 0. If the data ends early, the remaining
                    // bytes stay zero and decode as NUL characters.
                    while (total < decompBuffer.Length && (n = gzipStream.Read(decompBuffer, total, decompBuffer.Length - total)) > 0)
                        total += n;
                }
                String decompressedString = System.Text.Encoding.UTF8.GetString(decompBuffer);
                return decompressedString;
            }
        }

        /// <summary>
        /// Treats helpContent as a manifest resource name, reads that resource as base64 text,
        /// decompresses it to RTF and shows it in a modal, resizable dialog. If no resource has
        /// that name, GetManifestResourceStream returns null and the StreamReader constructor
        /// throws ArgumentNullException.
        /// </summary>
        private void OnWindowHelpButtonClicked(IWin32Window owner, string helpContent)
        {
            Assembly thisExecutingAssembly = Assembly.GetExecutingAssembly();
            string resourcePath = helpContent;
            string resourceText = "";

            using (Stream resourceStream = thisExecutingAssembly.GetManifestResourceStream(resourcePath))
            {
                using (StreamReader reader = new StreamReader(resourceStream))
                {
                    resourceText = reader.ReadToEnd();
                }
            }

            using (Form form = new Form())
            {
                form.SuspendLayout();
                // Sizes and positions below are given at 96 DPI, and Dpi autoscaling rescales them
                // on other displays.
                form.AutoScaleDimensions = new SizeF(96.0f, 96.0f);
                form.AutoScaleMode = AutoScaleMode.Dpi;
                form.Text = StaticName + " - " + LoadLocalizedString("user32.dll", 808, "Help");
                form.AutoSize = false;
                form.ClientSize = new Size(564, 392);
                form.MinimumSize = new Size(330, 282);
                form.FormBorderStyle = FormBorderStyle.Sizable;
                form.ShowInTaskbar = false;
                form.MinimizeBox = false;
                form.StartPosition = FormStartPosition.CenterParent;

                if (StaticIcon != null)
                {
                    form.Icon = Icon.FromHandle(((Bitmap)StaticIcon).GetHicon());
                }
                else
                {
                    form.ShowIcon = false;
                }

                // Clicking the button closes the modal dialog with a Cancel result. Its location
                // leaves margins inside the 564×392 client area: 564 − 84 − 8 = 472 and 392 − 24 −
                // 9 = 359. The bottom-right anchor keeps it in that corner when the window is
                // resized.
                this.btn_HelpBoxOKButton = new Button();
                this.btn_HelpBoxOKButton.AutoSize = true;
                this.btn_HelpBoxOKButton.Text = LoadLocalizedString("user32.dll", 800, "OK");
                this.btn_HelpBoxOKButton.DialogResult = DialogResult.Cancel;
                this.btn_HelpBoxOKButton.Size = new Size(84, 24);
                this.btn_HelpBoxOKButton.Location = new Point(472, 359);
                this.btn_HelpBoxOKButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                form.Controls.Add(this.btn_HelpBoxOKButton);

                this.rtb_HelpBox = new RichTextBox();
                // Fills the full width and the top 350 of the 392 client pixels, leaving a strip
                // for the button. Anchoring on all four sides makes it grow with the window.
                this.rtb_HelpBox.Size = new Size(564, 350);
                this.rtb_HelpBox.Location = new Point(0, 0);
                this.rtb_HelpBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                this.rtb_HelpBox.DetectUrls = true;
                this.rtb_HelpBox.WordWrap = true;
                this.rtb_HelpBox.ScrollBars = RichTextBoxScrollBars.ForcedVertical;
                this.rtb_HelpBox.BorderStyle = BorderStyle.None;
                // Keeps the box's current font family but sets the size to 10 points.
                this.rtb_HelpBox.Font = new Font(rtb_HelpBox.SelectionFont.Name, 10);
                this.rtb_HelpBox.LinkClicked += new LinkClickedEventHandler(this.rtb_LinkClicked);
                // The RTF is assigned while the box is editable, then the box is locked so the
                // reader cannot change the text.
                this.rtb_HelpBox.ReadOnly = false;
                this.rtb_HelpBox.Rtf = DecompressString(resourceText);
                this.rtb_HelpBox.ReadOnly = true;
                form.Controls.Add(this.rtb_HelpBox);

                form.ResumeLayout();
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Both properties default to true, matching the fields' initial values.
        /// </summary>
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>
            {
                new BooleanProperty(PropertyNames.Amount1, true),
                new BooleanProperty(PropertyNames.Amount2, true)
            };

            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            // Blanking each display name leaves the description text as the only label on each
            // checkbox.
            ControlInfo configUI = CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.Description, "Render background (black)");
            
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.Description, "Arrange tiles by orthogonal position");
            
            return configUI;
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            props[ControlInfoPropertyNames.WindowTitle].Value = StaticName;
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.CustomViaCallback;
            // This value is the manifest resource name that OnWindowHelpButtonClicked opens
            // through its helpContent argument.
            props[ControlInfoPropertyNames.WindowHelpContent].Value = "IsometricTiledEffect.IsometricTiled.rtz";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // The settings are copied into fields before the base call, because Render reads the
            // fields rather than the token.
            Amount1 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount1).Value;
            Amount2 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount2).Value;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;
            // Each rectangle is rendered on its own, and Render writes only inside the rectangle
            // it receives.
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        /// <summary>
        /// Rebuilding the tiles from the whole source on every call is needed because, in packed
        /// mode, a tile's destination depends on how many occupied tiles come before it in scan
        /// order.
        /// </summary>
        void Render(Surface dst, Surface src, Rectangle rect)
        {
            int x, y;

            // Clearing first leaves transparent any cell that no tile covers. Cancellation is
            // checked once per row, and only during this clearing pass.
            for (y = rect.Top; y < rect.Bottom; ++y)
            {
                if (base.IsCancelRequested)
                    return;

                for (x = rect.Left; x < rect.Right; ++x)
                    dst[x, y] = ColorBgra.Transparent;
            }

            List<Tile> tiles = new List<Tile>();
            Tile tile;
            bool offset = false;
            // The grid starts half a tile left and up, so the first row's first diamond is centred
            // on the image's top-left corner. That tile spans x −64..63 and y −32..31.
            int start_x = -Tile.Width/2;
            int start_y = -Tile.Height/2;
            int src_width = src.Bounds.Width;
            int src_height = src.Bounds.Height;
            // Rows sit half a tile apart vertically, hence the ×2. For an 800×600 source: cols =
            // 800/128 + 1 = 7 and rows = 600/64·2 + 1 = 19.
            int cols = src_width / Tile.Width + 1;
            int rows = src_height / Tile.Height * 2 + 1;

            for (int row = 0; row < rows; ++row)
            {
                for (int col = 0; col < cols; ++col)
                {
                    // The tile stores its column and row indices, and Amount1 decides whether it
                    // starts with the black fill.
                    tile = new Tile(col, row, Amount1);
                    for (y = 0; y < Tile.Height; ++y)
                    {
                        for (x = 0; x < Tile.Width; ++x)
                        {
                            // Only source pixels at least one pixel inside the border are sampled;
                            // for a width of 800 that is x = 1..798. Unsampled pixels keep the
                            // tile's initial value.
                            if (start_x + x >= 1 && start_y + y >= 1 && start_x + x <= src_width-2 && start_y + y <= src_height-2)
                                tile.Set(src[start_x + x, start_y + y], x, y);
                        }
                    }
                    // Tiles with no visible non-black pixel are dropped. The rest stay in
                    // row-then-column scan order.
                    if (tile.IsOccupied())
                        tiles.Add(tile);
                    start_x += Tile.Width;
                }
                // Rows alternate their starting x between −64 and 0, and each row is 32 pixels
                // lower, so the diamonds interlock.
                offset = !offset;
                start_x = offset ? 0 : -Tile.Width / 2;
                start_y += Tile.Height / 2;
            }
            
            int w_pos = 0, h_pos = 0;
            if (!Amount2)
            {
                for (int i = 0; i < tiles.Count; ++i)
                {
                    for (y = 0; y < Tile.Height; ++y)
                    {
                        for (x = 0; x < Tile.Width; ++x)
                        {
                            // The break only leaves the x loop. Later y rows still run, and they
                            // also break once they pass the bottom edge.
                            if (w_pos * Tile.Width + x >= src_width || h_pos * Tile.Height + y >= src_height)
                                break;
                            // Only this call's rect is written, so another call's clearing can't erase it.
                            if (rect.Contains(w_pos * Tile.Width + x, h_pos * Tile.Height + y))
                                dst[w_pos * Tile.Width + x, h_pos * Tile.Height + y] = tiles[i].pixels[x, y];
                        }
                    }
                    w_pos++;
                    // Wraps to the next cell row after cols − 1 tiles. For an 800-pixel width that
                    // is 6 tiles × 128 = 768 pixels.
                    if (w_pos >= cols-1)
                    {
                        w_pos = 0;
                        h_pos++;
                    }
                }
            }
            else
            {
                // Places each tile at (col·128, row·64). Source rows are 32 pixels apart, but
                // destination rows are 64 apart. For a 600-pixel height, row 9 lands at 576 and is
                // clipped at 600, and rows from 10 on are skipped.
                for (int i = 0; i < tiles.Count; ++i)
                {
                    for (y = 0; y < Tile.Height; ++y)
                    {
                        for (x = 0; x < Tile.Width; ++x)
                        {
                            if (tiles[i].x * Tile.Width + x >= src_width || tiles[i].y * Tile.Height + y >= src_height)
                                break;
                            if (rect.Contains(tiles[i].x * Tile.Width + x, tiles[i].y * Tile.Height + y))
                                dst[tiles[i].x * Tile.Width + x, tiles[i].y * Tile.Height + y] = tiles[i].pixels[x, y];
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Holds one 128×64 cut-out, where x and y are the grid column and row rather than pixel
        /// coordinates. Pixels that are never set keep the default all-zero value, which is
        /// transparent.
        /// </summary>
        private class Tile
        {
            public int y, x;
            public ColorBgra[,] pixels;

            /// <summary>
            /// These are static and shared by every tile and by Render's grid arithmetic. The
            /// diamond formulas use a slope of 2, so the edges meet the tile's corners only when
            /// Width = 2·Height.
            /// </summary>
            public static int Width = 128, Height = 64;

            /// <summary>
            /// With checkers set, every pixel outside the diamond is painted opaque black. At yy =
            /// 0 the whole row is black; at yy = 16 the pixels with xx ≤ 32 or xx ≥ 96 are black;
            /// at yy = 32 only xx = 0 is black.
            /// </summary>
            public Tile(int x, int y, bool checkers)
            {
                pixels = new ColorBgra[Width, Height];
                this.x = x;
                this.y = y;

                if (checkers)
                {
                    for (int yy = 0; yy < Height; yy++)
                    {
                        for (int xx = 0; xx < Width; xx++)
                        {
                            if (yy < Height/2)
                            {
                                if (xx <= Width/2 - 2*yy  ||  xx >= Width/2 + 2*yy)
                                {
                                    pixels[xx, yy].R = 0;
                                    pixels[xx, yy].G = 0;
                                    pixels[xx, yy].B = 0;
                                    pixels[xx, yy].A = 255;
                                }
                            }
                            if (yy >= Height / 2)
                            {
                                // This simplifies to xx ≤ 2·(yy − 32) or xx ≥ 128 − 2·(yy − 32),
                                // the mirror of the upper half.
                                if (xx <= Width/2 - Width/2 + (yy-Height/2)*2  ||  xx >= Width/2 + Width/2 - (yy-Height/2)*2)
                                {
                                    pixels[xx, yy].R = 0;
                                    pixels[xx, yy].G = 0;
                                    pixels[xx, yy].B = 0;
                                    pixels[xx, yy].A = 255;
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Stores the input only if (x, y) lies strictly inside the diamond, which is exactly
            /// the complement of the black fill. At y = 16 it copies x = 33..95, at y = 32 it
            /// copies x = 1..127, and at y = 0 it copies nothing. At x = 64 two branches both match
            /// and write the same value.
            /// </summary>
            public void Set(ColorBgra input, int x, int y)
            {
                bool is_le_half_x = x <= Width / 2;
                bool is_ge_half_x = x >= Width / 2;
                bool is_le_half_y = y <= Height / 2;
                bool is_le_half_xx = x < Width/2 + y*2;
                bool is_ge_half_xx = x > Width/2 - y*2;
                bool is_ge_half_y = y > Height / 2;
                bool is_ge_half_xy = x > 2 * (y - Height/2);
                bool is_le_half_xy = x < Width - 2 * (y - Height/2);

                if (is_le_half_y)
                {
                    if (is_le_half_x)
                    {
                        if (is_ge_half_xx)
                        {
                            pixels[x, y] = input;
                        }
                    }
                }
                if (is_le_half_y)
                {
                    if (is_ge_half_x)
                    {
                        if (is_le_half_xx)
                        {
                            pixels[x, y] = input;
                        }
                    }
                }
                if (is_ge_half_y)
                {
                    if (is_le_half_x)
                    {
                        if (is_ge_half_xy)
                        {
                            pixels[x, y] = input;
                        }
                    }
                }
                if (is_ge_half_y)
                {
                    if (is_ge_half_x)
                    {
                        if (is_le_half_xy)
                        {
                            pixels[x, y] = input;
                        }
                    }
                }
            }

            public bool IsOccupied()
            {
                for (int yy = 0; yy < Height; yy++)
                {
                    for (int xx = 0; xx < Width; xx++)
                    {
                        // A tile counts as occupied only if some pixel is neither transparent
                        // (alpha 0) nor black. Tiles holding only the black fill, unset pixels or
                        // transparent source pixels are treated as empty and dropped.
                        if (pixels[xx, yy].A > 0 && (pixels[xx, yy].R > 0 || pixels[xx, yy].G > 0 || pixels[xx, yy].B > 0))
                            return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Returns the stored pixel; indices outside 0..Width−1 or 0..Height−1 throw
            /// IndexOutOfRangeException.
            /// </summary>
            public ColorBgra Get(int x, int y)
            {
                return pixels[x, y];
            }
        }
    }
}
