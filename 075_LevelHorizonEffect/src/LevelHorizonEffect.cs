/*
 * Implements a Paint.NET effect that levels a tilted horizon or straightens a vertical line. The
 * user places two points over a preview of the selection, the angle of the line through them is
 * measured, and the picture is rotated by the opposite angle. OnCreatePropertyCollection and
 * OnCreateConfigUI define the two points, a guideline switch and the rotate/zoom options.
 * OnSetRenderInfo copies the chosen values into fields, and OnRender hands each region to Render,
 * which either draws the guideline with its angle or passes the work to the built-in
 * RotateZoomEffect. A help window shows gzip-compressed RTF read from an embedded resource.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using System.Resources;
using System.Runtime.InteropServices;
using System.IO.Compression;
using System.Diagnostics;

using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using PaintDotNet.Rendering;
using PaintDotNet.AppModel;
using System.Text;

namespace LevelHorizonEffect
{
    /// <summary>
    /// Supplies the plugin's metadata, taking most values from the assembly's attributes. Each
    /// lookup indexes [0], so the matching attribute must be present on the assembly or the getter
    /// throws.
    /// </summary>
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(
                             typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string Copyright
        {
            get
            {
                return ((AssemblyDescriptionAttribute)GetType().Assembly.GetCustomAttributes(
                             typeof(AssemblyDescriptionAttribute), false)[0]).Description;
            }
        }

        public string DisplayName
        {
            get
            {
                return ((AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(
                             typeof(AssemblyProductAttribute), false)[0]).Product;
            }
        }

        public Version Version
        {
            get
            {
                // Comes from the assembly name's version, so it follows the assembly version the
                // build sets.
                return GetType().Assembly.GetName().Version;
            }
        }

        public Uri WebsiteUri
        {
            get
            {
                return new Uri("http://www.ElvoZa.example/pdn");
            }
        }
    }

    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Level Horizon/Plumb Bob")]
    public class LevelHorizonEffectPlugin : PropertyBasedEffect
    {

        /// <summary>
        /// These member names are property keys, and the rules in OnCreatePropertyCollection also
        /// refer to them by name as plain strings. Renaming a member means updating those strings
        /// as well.
        /// </summary>
        public enum PropertyNames
        {
            Amount1,
            Amount2,
            Amount3,
            Amount4,
            Amount5,
            Amount6
        }

        // Controls of the help window
        private RichTextBox rtb_HelpBox;
        /// <summary>
        /// Set each time the help window is built; rtb_LinkClicked uses it to move focus back after
        /// a link opens.
        /// </summary>
        private Button btn_HelpBoxOKButton;

        /// <summary>
        /// The point fields hold coordinates from -1 to 1 across the selection bounds, First being
        /// x and Second y. Their initial values match the property defaults, and OnSetRenderInfo
        /// overwrites every one of these fields before rendering.
        /// </summary>
        private Pair<double, double> Amount1 = Pair.Create(-0.9, -0.33);
        private Pair<double, double> Amount2 = Pair.Create(0.9, -0.33);
        private bool Amount3 = true;
        private double Amount4 = 1.0;
        private bool Amount5 = false;
        private bool Amount6 = false;

        /// <summary>
        /// Prefix of the angle label drawn in guideline mode. Render resets it on every call, then
        /// switches it when the line is treated as vertical.
        /// </summary>
        private string direction = "↔";

        // load native language strings
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr GetModuleHandle(string lpModuleName);
        /// <summary>
        /// LoadString copies a string resource into the buffer and returns the number of characters
        /// copied, or 0 when the resource isn't found.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int LoadString(IntPtr hInstance, uint uID, StringBuilder lpBuffer, int nBufferMax);



        public static string StaticName
        {
            get
            {
                return "Level Horizon/Plumb Bob";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                // Loads the embedded resource named LevelHorizon.png in the namespace of this
                // type, creating a new Bitmap on every access.
                return new Bitmap(typeof(LevelHorizonEffectPlugin), "LevelHorizon.png");
            }
        }

        public static string SubmenuName
        {
            get
            {
                return SubmenuNames.Photo;
            }
        }

        /// <summary>
        /// Registers the effect under the Photo submenu and marks it configurable, so the platform
        /// asks for a config UI before rendering.
        /// </summary>
        public LevelHorizonEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }

        // Add a property item to the Control Box
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            // Each vector property takes a default, then a per-axis minimum and maximum. Both
            // points are therefore held inside the -1..1 square that Render maps onto the
            // selection.
            props.Add(new DoubleVectorProperty(PropertyNames.Amount1, Pair.Create(-0.9, -0.33), Pair.Create(-1.0, -1.0), Pair.Create(1.0, 1.0)));
            props.Add(new DoubleVectorProperty(PropertyNames.Amount2, Pair.Create(0.9, -0.33), Pair.Create(-1.0, -1.0), Pair.Create(1.0, 1.0)));
            props.Add(new BooleanProperty(PropertyNames.Amount3, true));
            // Zoom ranges from 0.06 to 16 and defaults to 1, which leaves the scale unchanged.
            props.Add(new DoubleProperty(PropertyNames.Amount4, 1.0, 0.06, 16.0));
            props.Add(new BooleanProperty(PropertyNames.Amount5, false));
            props.Add(new BooleanProperty(PropertyNames.Amount6, false));

            List<PropertyCollectionRule> propRules = new List<PropertyCollectionRule>();

            // With the inverse flag set, the two point pads are editable only while guidelines are
            // shown. The last three rules make zoom, tiling and background read-only in guideline
            // mode, so placing points and choosing rotation options happen in separate steps.
            propRules.Add(new ReadOnlyBoundToBooleanRule("Amount1", "Amount3", true));
            propRules.Add(new ReadOnlyBoundToBooleanRule("Amount2", "Amount3", true));
            propRules.Add(new ReadOnlyBoundToBooleanRule("Amount4", "Amount3", false));
            propRules.Add(new ReadOnlyBoundToBooleanRule("Amount5", "Amount3", false));
            propRules.Add(new ReadOnlyBoundToBooleanRule("Amount6", "Amount3", false));

            return new PropertyCollection(props, propRules);
        }

        // Add handlers in the UI for each Control Box item
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Starting position (Left horizon or Top point)");
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.UpDownIncrementY, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DecimalPlaces, 3);

            // The bounding rectangle of the selection becomes each pad's underlay image. A pad
            // position therefore lines up with the same spot that Render's mapping of -1..1 onto
            // the selection bounds produces.
            Rectangle rect1 = this.EnvironmentParameters.GetSelection(this.EnvironmentParameters.SourceSurface.Bounds).GetBoundsInt();
            ImageResource image1 = ImageResource.FromImage(this.EnvironmentParameters.SourceSurface.CreateAliasedBitmap(rect1));
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.StaticImageUnderlay, image1);

            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Ending position (Right horizon or Bottom point)");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.UpDownIncrementY, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DecimalPlaces, 3);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.Description, "Move + for rough placement. Use sliders for fine control.");

            Rectangle rect2 = this.EnvironmentParameters.GetSelection(this.EnvironmentParameters.SourceSurface.Bounds).GetBoundsInt();
            ImageResource image2 = ImageResource.FromImage(this.EnvironmentParameters.SourceSurface.CreateAliasedBitmap(rect2));
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.StaticImageUnderlay, image2);

            // A blank display name leaves only the checkbox's description text visible as its
            // label.
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, " ");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.Description, "Show guidelines (turn off before clicking OK)");

            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Zoom");
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.UpDownIncrement, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DecimalPlaces, 3);

            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "");
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.Description, "Tiling");
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "");
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.Description, "Preserve background");
            return configUI;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken,
                                                RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // Render reads only these fields, so they must be filled here from the token before
            // any OnRender call.
            Amount1 = newToken.GetProperty<DoubleVectorProperty>(PropertyNames.Amount1).Value;
            Amount2 = newToken.GetProperty<DoubleVectorProperty>(PropertyNames.Amount2).Value;
            Amount3 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount3).Value;
            Amount4 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount4).Value;
            Amount5 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount5).Value;
            Amount6 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount6).Value;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        // Handle the event in help window when the user clicks on a link or email
        private void rtb_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            // Passes the clicked link text to the host's shell service, then returns focus to the
            // OK button of the help window.
            Services.GetService<IShellService>().LaunchUrl(null, e.LinkText);
            this.btn_HelpBoxOKButton.Focus();
        }

        // method to load native language string from a resource dll
        private static string LoadLocalizedString(string libraryName, uint ident, string defaultText)
        {
            // GetModuleHandle finds a module that is already loaded and doesn't load one. If the
            // module isn't found, or the string is missing, defaultText is returned.
            IntPtr hLibrary = GetModuleHandle(libraryName);
            if (hLibrary != IntPtr.Zero)
            {
                // The buffer holds up to 1024 characters, and that same limit is passed to
                // LoadString so it can't write past the buffer.
                StringBuilder resourceBuffer = new StringBuilder(1024);
                if (LoadString(hLibrary, ident, resourceBuffer, 1024) > 0)
                    return resourceBuffer.ToString();
            }
            return defaultText;
        }

        // Decompress the gzipped, base64 encoded help text
        public static string DecompressString(string compressedText)
        {
            // Expected layout after base64 decoding: a 4-byte length of the uncompressed text, in
            // the machine's byte order, followed by the gzip stream.
            byte[] gzipBuffer = Convert.FromBase64String(compressedText);
            using (MemoryStream memoryStream = new MemoryStream())
            {
                int dataLength = BitConverter.ToInt32(gzipBuffer, 0);
                // Only the bytes after the length prefix are copied, so the GZipStream sees the
                // gzip data alone once the position is rewound to 0.
                memoryStream.Write(gzipBuffer, 4, gzipBuffer.Length - 4);

                byte[] buffer = new byte[dataLength];

                memoryStream.Position = 0;
                using (GZipStream gZipStream = new GZipStream(memoryStream, CompressionMode.Decompress))
                {
                    // Read is repeated until the buffer is full or the stream ends.
                    int total = 0, read;
                    while (total < buffer.Length && (read = gZipStream.Read(buffer, total, buffer.Length - total)) > 0)
                        total += read;
                }

                // If the stream ends before dataLength bytes are read, the rest of the buffer
                // stays zero and decodes as NUL characters.
                return Encoding.UTF8.GetString(buffer);
            }
        }

        // This method handles user assistance clicks on the Help button
        private void OnWindowHelpButtonClicked(IWin32Window owner, string helpContent)
        {
            // helpContent is taken as a manifest resource name, the same one set in
            // OnCustomizeConfigUIWindowProperties. A missing resource yields a null stream, and
            // the StreamReader constructor then throws.
            var assembly = Assembly.GetExecutingAssembly();
            var resourceName = helpContent;
            string helpRtz = "";
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            using (StreamReader reader = new StreamReader(stream))
            {
                helpRtz = reader.ReadToEnd();
            }

            // Set up the UI elements in the Help window
            using (Form form = new Form())
            {
                // The title and the OK caption use strings from user32 when they can be loaded,
                // otherwise the English defaults.
                form.Text = StaticName + " - " + LoadLocalizedString("user32.dll", 808, "Help");
                form.AutoSize = false;
                form.Size = new Size(580, 430);
                form.MinimumSize = new Size(330, 282);
                form.FormBorderStyle = FormBorderStyle.Sizable;
                form.ShowInTaskbar = false;
                form.MinimizeBox = false;
                form.StartPosition = FormStartPosition.CenterParent;
                if (StaticIcon != null)
                {
                    // Converts the icon bitmap to a GDI icon handle so the form can show it in its
                    // title bar.
                    form.Icon = Icon.FromHandle(((Bitmap)StaticIcon).GetHicon());
                }

                // Set up the Help Form's "OK" button
                btn_HelpBoxOKButton = new Button();
                btn_HelpBoxOKButton.Text = LoadLocalizedString("user32.dll", 800, "OK");
                // A button whose DialogResult isn't None closes the modal form when clicked, so
                // this button dismisses the window without a click handler.
                btn_HelpBoxOKButton.DialogResult = DialogResult.Cancel;
                btn_HelpBoxOKButton.Size = new Size(84, 24);
                // Fixed coordinates place the button in the lower right of the 580x430 form. The
                // bottom-right anchor keeps it there when the form is resized.
                btn_HelpBoxOKButton.Location = new Point((int)(474), (int)(359));
                btn_HelpBoxOKButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
                form.Controls.Add(btn_HelpBoxOKButton);

                // Set up the Help Form's RichTextBox
                rtb_HelpBox = new RichTextBox();
                // The box fills the area above the button. Anchoring all four sides lets it grow
                // and shrink with the form.
                rtb_HelpBox.Size = new Size(564, 348);
                rtb_HelpBox.Location = new Point(0, 0);
                rtb_HelpBox.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
                rtb_HelpBox.DetectUrls = true;
                rtb_HelpBox.WordWrap = true;
                rtb_HelpBox.ScrollBars = RichTextBoxScrollBars.ForcedVertical;
                rtb_HelpBox.BorderStyle = BorderStyle.None;
                rtb_HelpBox.LinkClicked += new LinkClickedEventHandler(rtb_LinkClicked);
                rtb_HelpBox.ReadOnly = false;

                // Read the contents of helpContent into the HelpBox
                rtb_HelpBox.Rtf = (DecompressString(helpRtz));
                // The decompressed RTF is loaded while the box is editable; afterwards the box is
                // switched to read-only, so the user can't change the help text.
                rtb_HelpBox.ReadOnly = true;
                form.Controls.Add(rtb_HelpBox);

                // Show the Help Form
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Marking the help content type CustomViaCallback means the help text is not shown
        /// directly from this value; the resource name is kept as the help content.
        /// </summary>
        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Change the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = "ElvoZa's Level Horizon/Plumb Bob v4.3";

            // Show the embedded help through a custom callback
            props[ControlInfoPropertyNames.WindowHelpContent].Value = "LevelHorizonEffect.LevelHorizonHelp.rtz";
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.CustomViaCallback;

            base.OnCustomizeConfigUIWindowProperties(props);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // An empty batch of regions returns at once without touching any surface.
            if (length == 0) return;

            // Renders each region of interest in the given slice separately. Each call recomputes
            // the points and the angle from the current fields.
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(this.DstArgs.Surface, this.SrcArgs.Surface, rois[i]);
            }
        }

        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            float px1, py1, px2, py2;
            Rectangle selection = this.EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            // Maps -1..1 onto the selection bounds. For a selection from x=0 to 1000, the default
            // x of -0.9 gives 0.05*1000 = 50, and 0.9 gives 950.
            px1 = (float)(((this.Amount1.First + 1) / 2) * (selection.Right - selection.Left) + selection.Left);
            py1 = (float)(((this.Amount1.Second + 1) / 2) * (selection.Bottom - selection.Top) + selection.Top);
            px2 = (float)(((this.Amount2.First + 1) / 2) * (selection.Right - selection.Left) + selection.Left);
            py2 = (float)(((this.Amount2.Second + 1) / 2) * (selection.Bottom - selection.Top) + selection.Top);

            // Direction vector from the start point to the end point, in pixels with y growing
            // downward.
            double x1 = px2 - px1;
            double y1 = py2 - py1;

            float angle;
            // When both points coincide there is no line, so the angle is forced to 0 and the
            // image isn't rotated.
            if ((x1 == 0.0) && (y1 == 0.0)) angle = 0;
            else
            {
                // Atan2 takes dx first, so the result is measured from the +y axis and then
                // shifted by 90, giving a range of -270..90. Example: dx=100, dy=5 gives 87.14-90
                // = -2.86. A flat line drawn left to right gives 0, and one drawn right to left
                // gives -180.
                angle = (float)Math.Atan2(x1, y1) * 180f / (float)Math.PI - 90f;
            }

            // determine horizon vs vertical line
            this.direction = "↔";
            // Angles within 45 of 0, or within 45 of -180, count as a horizon and keep their
            // value. Every other angle is a plumb line and gets 90 added. Example: a line drawn
            // straight down gives -90, which becomes 0 and shows the vertical arrow.
            if (!(angle > -45 && angle < 45))
            {
                if (!(angle > -225 && angle < -135))
                {
                    angle = angle + 90;
                    this.direction = "↕";
                }
            }

            // Show guidelines
            if (Amount3)
            {
                // The source region is copied first, so the guideline is drawn over an unchanged
                // image. A cancelled render stops before any drawing.
                dst.CopySurface(src, rect.Location, rect);
                if (IsCancelRequested) return;
                Pen shadowLine = new Pen(Color.Black, 2f);
                Pen whiteLine = new Pen(Color.White, 5f);
                Pen redLine = new Pen(Color.Red, 2f);
                shadowLine.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                shadowLine.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                shadowLine.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                whiteLine.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                whiteLine.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                redLine.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                redLine.EndCap = System.Drawing.Drawing2D.LineCap.Round;

                // Drawing is clipped to this region. Each region draws the whole line, but only
                // its own pixels are changed, so neighbouring regions join into one line.
                RenderArgs rArgs = new RenderArgs(dst);
                Graphics gfx = rArgs.Graphics;
                gfx.Clip = new Region(rect);
                gfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                // Draw white border around guideline
                gfx.DrawLine(whiteLine, px1, py1, px2, py2);
                // Draw actual line in shadow color
                gfx.DrawLine(shadowLine, px1, py1, px2, py2);
                // Draw white cross on startpoint of guideline
                gfx.DrawLine(whiteLine, px1 - 10, py1, px1 + 10, py1);
                gfx.DrawLine(whiteLine, px1, py1 - 10, px1, py1 + 10);
                // Draw white cross on endpoint of guideline
                gfx.DrawLine(whiteLine, px2 - 10, py2, px2 + 10, py2);
                gfx.DrawLine(whiteLine, px2, py2 - 10, px2, py2 + 10);
                // Draw red cross on startpoint of guideline
                gfx.DrawLine(redLine, px1 - 10, py1, px1 + 10, py1);
                gfx.DrawLine(redLine, px1, py1 - 10, px1, py1 + 10);
                // Draw red cross on endpoint of guideline
                gfx.DrawLine(redLine, px2 - 10, py2, px2 + 10, py2);
                gfx.DrawLine(redLine, px2, py2 - 10, px2, py2 + 10);

                // Draw degree measurement
                SolidBrush drawShadow = new SolidBrush(Color.Black);
                SolidBrush drawBrush = new SolidBrush(Color.White);
                Font drawFont = new Font("Arial", 16);
                gfx.DrawString(direction + " " + angle.ToString() + "°", drawFont, drawBrush, selection.Left + (1), selection.Top + (1));
                gfx.DrawString(direction + " " + angle.ToString() + "°", drawFont, drawShadow, selection.Left, selection.Top);
            }
            else
            {
                // Process image and show to user
                RotateZoomEffect effect = new RotateZoomEffect();
                PropertyBasedEffectConfigToken parameters = new PropertyBasedEffectConfigToken(effect.CreatePropertyCollection());
                parameters.SetPropertyValue(RotateZoomEffect.PropertyNames.Angle, Tuple.Create<double, double, double>((float)angle * -1.0f, 0.0, 0.0));
                parameters.SetPropertyValue(RotateZoomEffect.PropertyNames.Zoom, Amount4);
                parameters.SetPropertyValue(RotateZoomEffect.PropertyNames.Tiling, Amount5);
                parameters.SetPropertyValue(RotateZoomEffect.PropertyNames.PreserveBackground, Amount6);
                effect.SetRenderInfo(parameters, new RenderArgs(dst), new RenderArgs(src));
                // Only the current region is rendered, which keeps each OnRender slice limited to
                // its own pixels.
                effect.Render(new Rectangle[1] { rect }, 0, 1);
            }
        }
    }
}
