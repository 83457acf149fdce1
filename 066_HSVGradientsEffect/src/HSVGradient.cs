/*
 * Renders a two-colour gradient over the current selection as a Paint.NET effect, with optional
 * interpolation of hue, saturation and value instead of red, green and blue. The property
 * collection and config UI define the start and end colours, their alphas, an alpha-only switch,
 * the gradient style and the colour space. OnSetRenderInfo copies the chosen values into private
 * fields. OnRender then calls Render once per region of interest, which uses those fields to fill
 * every pixel. The remaining methods load localized strings, show a help window built from
 * compressed RTF, and convert between RGB and HSV.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.IO.Compression;
using System.Drawing.Text;
using PaintDotNet;
using PaintDotNet.AppModel;
using PaintDotNet.Editing;
using PaintDotNet.Effects;
using PaintDotNet.HistoryFunctions;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using PaintDotNet.Rendering;
using PaintDotNet.Settings;
using PaintDotNet.SystemLayer;
using PaintDotNet.Threading;
using PaintDotNet.Data;
using PaintDotNet.Imaging;

namespace HSVGradientsEffect
{
    /// <summary>
    /// Configurable Paint.NET effect. The help-window members and the gradient renderer share this
    /// one class.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "HSV Gradients")]
    public class GradientEffectEffectPlugin 
		: PropertyBasedEffect
    {
		#region User Interface
		// Load a localized string from the language DLL
		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		static extern IntPtr GetModuleHandle(string lpModuleName);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		static extern int LoadString(IntPtr hInstance, uint uID, System.Text.StringBuilder lpBuffer, int nBufferMax);
		/// <summary>
		/// Looks up the module handle of a DLL already loaded in the process and reads string
		/// resource ident from it. If the module isn't loaded or the string is missing, defaultText
		/// is returned, so callers always get usable text.
		/// </summary>
		private static string LoadLocalizedString(string libraryName, uint ident, string defaultText)
		{
			IntPtr hLib = GetModuleHandle(libraryName);
			if (hLib != IntPtr.Zero)
			{
				StringBuilder strBuilder = new StringBuilder(1024);
				// LoadString returns the number of characters copied, so zero means the resource
				// wasn't found and the fallback is used. Strings longer than the 1024-character
				// buffer are cut off.
				if (LoadString(hLib, ident, strBuilder, 1024) > 0)
					return strBuilder.ToString();
			}
			return defaultText;
		}

		// Decode a base64 string holding a length prefix and gzip data
		public static string DecompressString(string compressedText)
		{
			// The decoded bytes are a 4-byte length prefix followed by a gzip stream. The prefix
			// gives the size of the decompressed data.
			byte[] buf = Convert.FromBase64String (compressedText);

			using (MemoryStream input = new MemoryStream ())
			{
				// BitConverter reads the prefix in the machine's byte order. The gzip payload
				// starts at offset 4, so only that part is copied into the stream.
				int len = BitConverter.ToInt32(buf, 0);
				input.Write(buf, 4, buf.Length - 4);
				byte[] binary = new byte[len];

				// Writing left the stream position at its end. Without the rewind, GZipStream
				// would start reading at the end and produce no bytes.
				input.Position = 0; //Rewind!!
				using (var gzip = new GZipStream(input, CompressionMode.Decompress))
				{
					int total = 0, n;
					// A single Read may return fewer bytes than requested, so reading repeats
					// until the buffer is full or the stream ends. If the stream ends early, the
					// remaining bytes stay zero.
					while (total < binary.Length && (n = gzip.Read(binary, total, binary.Length - total)) > 0)
						total += n;
				}

				return System.Text.Encoding.UTF8.GetString(binary);
			}
		}

		/// <summary>
		/// Opens the clicked URL through Paint.NET's shell service, then moves focus back to the OK
		/// button.
		/// </summary>
		private void rtb_LinkClicked(object sender, LinkClickedEventArgs e)
		{
			// Open the clicked link in the default browser
			var service = Services.GetService<IShellService>();
            service.LaunchUrl(null, e.LinkText);
			btn_HelpBoxOKButton.Focus();
		}
		
		/// <summary>
		/// Recreated every time the help window opens. They are fields so the link handler can
		/// reach the OK button.
		/// </summary>
		private RichTextBox rtb_HelpBox;
		private Button btn_HelpBoxOKButton;

		/// <summary>
		/// Reads the embedded resource named by helpContent as text and decodes it with
		/// DecompressString to get RTF. It then shows that RTF in a modal, resizable window. The
		/// resource name set in OnCustomizeConfigUIWindowProperties is one such value.
		/// </summary>
		private void OnWindowHelpButtonClicked(IWin32Window owner, string helpContent)
		{
			var assembly = Assembly.GetExecutingAssembly();
			var resourceName = helpContent;
			string resultText = "";

			// Read compressed RTF from embedded resource and decompress into a string
			using (Stream stream = assembly.GetManifestResourceStream(resourceName))
			    using (StreamReader reader = new StreamReader(stream))
			{
			   // The whole resource is read as text because DecompressString expects the base64
			   // form.
			   resultText = reader.ReadToEnd();
			}

			using (Form form = new Form())
			{
				// Window properties
				form.Text = StaticName + " - " + LoadLocalizedString("user32.dll", 808, "Help");
				form.AutoSize = false;
				// The button and text box positions are laid out for this 580x430 client size.
				// Their anchors keep them in place when the form is resized, down to the minimum
				// size.
				form.Size = new Size(580, 430);
				form.MinimumSize = new Size(330, 282);
				form.FormBorderStyle = FormBorderStyle.Sizable;
				form.ShowInTaskbar = false;
				form.MinimizeBox = false;
				form.StartPosition = FormStartPosition.CenterParent;
				// Add icon
				if (StaticIcon != null)
					form.Icon = System.Drawing.Icon.FromHandle(((Bitmap)StaticIcon).GetHicon());

				// OK Button
				btn_HelpBoxOKButton = new Button();
				btn_HelpBoxOKButton.Text = LoadLocalizedString("user32.dll", 800, "OK");
				// A button with a DialogResult closes the modal form when clicked, so no click
				// handler is needed.
				btn_HelpBoxOKButton.DialogResult = DialogResult.Cancel;
				btn_HelpBoxOKButton.Size = new Size(84, 24);
				btn_HelpBoxOKButton.Location = new Point(474, 359);
				btn_HelpBoxOKButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
				form.Controls.Add(btn_HelpBoxOKButton);

				// Help text
				rtb_HelpBox = new RichTextBox();
				rtb_HelpBox.Size = new Size(564, 348);
				rtb_HelpBox.Location = new Point(0, 0);
				rtb_HelpBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
				rtb_HelpBox.DetectUrls = true;
				rtb_HelpBox.WordWrap = true;
				rtb_HelpBox.ScrollBars = RichTextBoxScrollBars.ForcedVertical;
				rtb_HelpBox.BorderStyle = BorderStyle.None;
				rtb_HelpBox.LinkClicked += new LinkClickedEventHandler(rtb_LinkClicked);
				// The box stays editable while the RTF is assigned and is locked right after.
				rtb_HelpBox.ReadOnly = false;

				var text = DecompressString(resultText);

				rtb_HelpBox.Rtf = text;
				rtb_HelpBox.ReadOnly = true;
				form.Controls.Add(rtb_HelpBox);

				// Blocks until the window closes. The using block then disposes the form and its
				// controls.
				form.ShowDialog();
			}
		}
		#endregion

		/// <summary>
		/// Configurable makes Paint.NET show the property dialog before rendering.
		/// </summary>
		public GradientEffectEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }

        /// <summary>
        /// Keys for the seven properties. Each is used both to create the property and to read it
        /// back in OnSetRenderInfo.
        /// </summary>
        public enum PropertyNames
        {
            Amount1,
            Amount2,
            Amount3,
            Amount4,
            Amount5,
            Amount6,
			Amount7,
        }

        /// <summary>
        /// Builds the seven properties and the rules linking them. Default colours come from the
        /// current palette, so the gradient starts as primary-to-secondary at full opacity.
        /// </summary>
        protected override PropertyCollection OnCreatePropertyCollection()
		{
			List<Property> props = new List<Property>();

			ColorBgra DefaultPrimaryColor = base.EnvironmentParameters.PrimaryColor;
			ColorBgra DefaultSecondaryColor = base.EnvironmentParameters.SecondaryColor;
			// Colours are stored as opaque integers in 0..0xffffff. The alpha byte is dropped here
			// and kept separately in Amount2 and Amount4.
			props.Add(new Int32Property(PropertyNames.Amount1, ColorBgra.ToOpaqueInt32(ColorBgra.FromBgra(DefaultPrimaryColor.B, DefaultPrimaryColor.G, DefaultPrimaryColor.R, 255)), 0, 0xffffff));
            // Start alpha, 0..255, defaulting to fully opaque.
            props.Add(new Int32Property(PropertyNames.Amount2, 255, 0, 255));
            props.Add(new Int32Property(PropertyNames.Amount3, ColorBgra.ToOpaqueInt32(ColorBgra.FromBgra(DefaultSecondaryColor.B, DefaultSecondaryColor.G, DefaultSecondaryColor.R, 255)), 0, 0xffffff));
            props.Add(new Int32Property(PropertyNames.Amount4, 255, 0, 255));
            // The "Alpha Only" checkbox. When set, Render keeps the source RGB and writes only the
            // interpolated alpha.
            props.Add(new BooleanProperty(PropertyNames.Amount5, false));
            props.Add(StaticListChoiceProperty.CreateForEnum<Amount6Options>(PropertyNames.Amount6, Amount6Options.Amount6Option1, false));
			props.Add(StaticListChoiceProperty.CreateForEnum<Amount7Options>(PropertyNames.Amount7, Amount7Options.Amount7Option1, false));

			List<PropertyCollectionRule> rules = new List<PropertyCollectionRule>();

            // Ties the read-only state of both colour pickers and the colour-space choice to the
            // Alpha Only checkbox, because none of them affect output while alpha alone is
            // painted.
            rules.Add(new ReadOnlyBoundToBooleanRule(PropertyNames.Amount1, PropertyNames.Amount5, false));
            rules.Add(new ReadOnlyBoundToBooleanRule(PropertyNames.Amount3, PropertyNames.Amount5, false));
			rules.Add(new ReadOnlyBoundToBooleanRule(PropertyNames.Amount7, PropertyNames.Amount5, false));

			return new PropertyCollection(props, rules);
        }

        /// <summary>
        /// Starts from the default controls and adds labels. It shows the two colours as colour
        /// wheels, the alphas as sliders, and names the choices of both enums.
        /// </summary>
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "From Color");
            configUI.SetPropertyControlType(PropertyNames.Amount1, PropertyControlType.ColorWheel);

            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "From Alpha");
            // Gives the alpha sliders a white-to-black background.
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.ControlColors, new ColorBgra[] { ColorBgra.White, ColorBgra.Black });

            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "To Color");
            configUI.SetPropertyControlType(PropertyNames.Amount3, PropertyControlType.ColorWheel);

            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "To Alpha");
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.ControlColors, new ColorBgra[] { ColorBgra.White, ColorBgra.Black });

            // The checkbox has no label above it; its description becomes the text beside the box.
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.Description, "Alpha Only");

            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "Style");
            // Display names are attached by enum value. Render switches on the ordinal, so the
            // order here is Vertical=0 through Conical=7.
            PropertyControlInfo Amount6PropertyControlInfo = configUI.FindControlForPropertyName(PropertyNames.Amount6);
            Amount6PropertyControlInfo.SetValueDisplayName(Amount6Options.Amount6Option1, "Vertical");
            Amount6PropertyControlInfo.SetValueDisplayName(Amount6Options.Amount6Option2, "Horizontal");
            Amount6PropertyControlInfo.SetValueDisplayName(Amount6Options.Amount6Option3, "Diagonal");
            Amount6PropertyControlInfo.SetValueDisplayName(Amount6Options.Amount6Option4, "Diagnal (other)");
            Amount6PropertyControlInfo.SetValueDisplayName(Amount6Options.Amount6Option5, "Radial Corner");
            Amount6PropertyControlInfo.SetValueDisplayName(Amount6Options.Amount6Option6, "Radial Side");
            Amount6PropertyControlInfo.SetValueDisplayName(Amount6Options.Amount6Option7, "Square");
            Amount6PropertyControlInfo.SetValueDisplayName(Amount6Options.Amount6Option8, "Conical");

			// Colour space type
			configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, "Type");
			PropertyControlInfo Amount7PropertyControlInfo = configUI.FindControlForPropertyName(PropertyNames.Amount7);
			Amount7PropertyControlInfo.SetValueDisplayName(Amount7Options.Amount7Option1, "RGB");
			Amount7PropertyControlInfo.SetValueDisplayName(Amount7Options.Amount7Option2, "HSV (short)");
			Amount7PropertyControlInfo.SetValueDisplayName(Amount7Options.Amount7Option3, "HSV (long)");

			return configUI;
        }

        /// <summary>
        /// The ordinal of each option is the case number used by Render's style switch.
        /// </summary>
        public enum Amount6Options
        {
            Amount6Option1,
            Amount6Option2,
            Amount6Option3,
            Amount6Option4,
            Amount6Option5,
            Amount6Option6,
            Amount6Option7,
            Amount6Option8,
        }

		/// <summary>
		/// Ordinal 0 is RGB, 1 is short-way hue and 2 is long-way hue, matching Render's
		/// colour-space switch.
		/// </summary>
		public enum Amount7Options
		{
			Amount7Option1,
			Amount7Option2,
			Amount7Option3,
		}

		/// <summary>
		/// Sets the dialog title and registers the embedded help resource. The Custom content type
		/// is paired with the help handler above.
		/// </summary>
		protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
		{
			// Change effect Name and add Help Button
			props[ControlInfoPropertyNames.WindowTitle].Value = "Marlo's Gradient Effect v4.2";
			// Manifest resource name of the compressed RTF help text.
			props[ControlInfoPropertyNames.WindowHelpContent].Value = "HSVGradientsEffect.GradientHelp.rtz";
			props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.Custom;
			base.OnCustomizeConfigUIWindowProperties(props);
		}

		/// <summary>
		/// Copies the token's values into the fields read by Render. This runs before OnRender, so
		/// every region of one render uses the same settings.
		/// </summary>
		protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
		{
			Amount1 = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.Amount1).Value);
			Amount2 = newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value;
			Amount3 = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.Amount3).Value);
			Amount4 = newToken.GetProperty<Int32Property>(PropertyNames.Amount4).Value;
			Amount5 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount5).Value;
			// The enum choice is boxed, so it is unboxed to int and stored as a byte ordinal.
			Amount6 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount6).Value;
			Amount7 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount7).Value;
			
			base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        /// <summary>
        /// Renders each region in rois[startIndex .. startIndex+length). Render computes positions
        /// from the selection bounds, not from the region, so separate regions join into one
        /// continuous gradient.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        /// <summary>
        /// Settings cached by OnSetRenderInfo. They are only read during rendering.
        /// </summary>
        private bool Amount5;
        private byte Amount6;
		private byte Amount7;

		/// <summary>
		/// Defaults of black and white at full alpha apply only until OnSetRenderInfo replaces
		/// them.
		/// </summary>
		private ColorBgra Amount1 = ColorBgra.FromBgr(0, 0, 0);
        private int Amount2 = 255;
        private ColorBgra Amount3 = ColorBgra.FromBgr(255, 255, 255);
        private int Amount4 = 255;

		// Read Config Variables
		public static string StaticName
		{
			get
			{
				return "Gradient";

			}
		}
		public static Image StaticIcon
		{
			get
			{
				// Loads the embedded image named relative to this type's namespace, creating a new
				// Bitmap on each access.
				return new Bitmap(typeof(GradientEffectEffectPlugin), "GradientEffect.png");
			}
		}
		public static string SubmenuName
		{
			get
			{
				// Places the effect in Paint.NET's Render submenu.
				return SubmenuNames.Render;
			}
		}


		// Effect start
		private void Render(Surface dst, Surface src, Rectangle rect)
        {
			// Local copies shadow the fields. Amount7 can then be reset for grey colours below
			// without changing the stored setting.
			bool Amount5 = this.Amount5;
			int Amount6 = this.Amount6;
			int Amount7 = this.Amount7;

			ColorBgra color0;
            ColorBgra color1;
            ColorBgra color2;
            double newPosition;
            double oldPosition;
            double oldLength;
            double newLength;
            int OldRed;
            int OldGreen;
            int OldBlue;
            int NewRed;
            int NewGreen;
            int NewBlue;
            int NewAlpha;
            int DiffRed;
            int DiffGreen;
            int DiffBlue;
            int OldAlpha;
            int DiffAlpha;
            int signRed = 1;
            int signGreen = 1;
            int signBlue = 1;
            int signAlpha = 1;
            int oldRedQ;
            int oldGreenQ;
            int oldBlueQ;
            int oldAlphaQ;
            double H = 0;
            double S = 0;
            double V = 0;
            double OH = 0;
            double OS = 0;
            double OV = 0;
            double DH;
            double DS;
            double dV;
            int lengthH = 1;
            int lengthS = 1;
            int lengthV = 1;
            double newPositionH;
            double newPositionS;
            double newPositionV;

			double radianAngle = 0.0;
            double angle = 0.0;

			long centerX = 0;
            long centerY = 0;
            double DistFromCenter = 0;
            double DistFromNewPix = 0;

            double xDistRatio = 0;
            double yDistRatio = 0;
			// Gradient geometry uses the bounding box of the whole selection, or the whole image
			// when nothing is selected.
			Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
			color0 = Amount1;
            // The alphas are stored separately from the colours and are merged back in here.
            color0.A = (byte)Amount2;
            color1 = Amount3;
            color1.A = (byte)Amount4;
			OldAlpha = color0.A;
			// Each channel keeps an absolute difference plus a sign. The value at ratio t is start
			// + sign*t*diff.
			DiffAlpha = Math.Abs(color1.A - color0.A);
			if (color0.A > color1.A) signAlpha = -1;

			//don't want hues if colour is monochrome
			if (((color0.R == color0.G) && (color0.R == color0.B) || ((color1.R == color1.G) && (color1.R == color1.B))))
			{
				// A grey colour has the hue sentinel -999 from ObnozoRGBtoHSV. Hue interpolation
				// from it would be meaningless, so RGB mode is forced.
				Amount7 = 0;
			}
			
			OldRed = color0.R;
            OldGreen = color0.G;
            OldBlue = color0.B;

			// OH/OS/OV hold the start colour's HSV and H/S/V the end colour's. Hue is in degrees
			// 0..360, S and V are 0..1.
			ObnozoRGBtoHSV(color0.R, color0.G, color0.B, ref OH, ref OS, ref OV);
			ObnozoRGBtoHSV(color1.R, color1.G, color1.B, ref H, ref S, ref V);

			DiffRed = Math.Abs(color1.R - color0.R);
            DiffGreen = Math.Abs(color1.G - color0.G);
            DiffBlue = Math.Abs(color1.B - color0.B);

            if (color0.R > color1.R) signRed = -1;
            if (color0.G > color1.G) signGreen = -1;
            if (color0.B > color1.B) signBlue = -1;

			// Sets radianAngle, the hue span in degrees, and lengthH, the direction +1 or -1. RGB
			// mode leaves them at 0 and 1, and the span isn't used then.
			switch (Amount7)
			{
			// Short way: the span never exceeds 180. Example: OH=350, H=10 gives a difference of
			// 340 > 180 and OH > H, so the span is 20 with direction +1. The hue goes 350 to 370,
			// which AngleConstrain wraps to 10.
			case 1:
				if (Math.Abs(OH - H) > 180)
				{
					if (OH > H)
						radianAngle = (360 - (OH - H));
					else
					{
						radianAngle = (360 - (H - OH));
						lengthH = -1;
					}
				}
				else
				{
					radianAngle = Math.Abs(OH - H);
					if (OH > H)
						lengthH = -1;
				}
				break;
			// Long way: the span is at least 180. Example: OH=350, H=10 gives a span of 340 with
			// direction -1, so the hue falls from 350 through 180 down to 10.
			case 2:
				if (Math.Abs(OH - H) > 180)
				{
					radianAngle = Math.Abs(OH - H);
					if (OH > H)
						lengthH = -1;
				}
				else
				{
					if (OH > H)
						radianAngle = (360 - (OH - H));
					else
					{
						radianAngle = (360 - (H - OH));
						lengthH = -1;
					}
				}


				break;
			}
			




			// DH is the saturation span and lengthS its direction. DS and lengthV are the same for
			// value.
			DH = Math.Abs(OS - S);
			if (OS > S) lengthS = -1;

			DS = Math.Abs(OV - V);
			if (OV > V) lengthV = -1;


			// Channel values halfway between start and end. The "other" diagonal style starts from
			// them.
			NewRed = OldRed + signRed * (DiffRed / 2);
            NewGreen = OldGreen + signGreen * (DiffGreen / 2);
            NewBlue = OldBlue + signBlue * (DiffBlue / 2);
            NewAlpha = OldAlpha + signAlpha * (DiffAlpha / 2);

			// The HSV midpoint for the same style. Here angle holds the mid hue, H the mid
			// saturation and dV the mid value, replacing the end colour's H.
			angle = AngleConstrain(OH + lengthH * (radianAngle / 2)); ;
			H = OS + lengthS * (DH / 2);
			dV = OV + lengthV * (DS / 2);

			// oldLength is the selection height and newLength its width. Linear ratios are the
			// distance from Top or Left divided by these.
			oldLength = selection.Bottom - selection.Top;
            newLength = selection.Right - selection.Left;
			// Integer centre of the selection. Example: Left=0, Right=201 gives centerX 100.
			centerX = (selection.Right - selection.Left) / 2 + selection.Left;
			centerY = (selection.Bottom - selection.Top) / 2 + selection.Top;
			// The radius the radial styles scale to. Pixels at or beyond it get the end colour.
			switch (Amount6)
            {
				// Radial Corner: half the bounding box diagonal. Example: a 200x100 selection
				// gives sqrt(100²+50²) ≈ 111.8.
				case 4: DistFromCenter = ((Math.Sqrt(((centerX - selection.Left)*(centerX - selection.Left)) + ((centerY - selection.Top)*(centerY - selection.Top)))));break;
				// Radial Side: the smaller half-extent, 50 for a 200x100 selection, so the end
				// colour fills the area past the nearer sides.
				case 5: DistFromCenter = Math.Min(centerX - selection.Left, centerY - selection.Top); break;
            }

            // Cancellation is checked once per row so a cancelled render stops early.
            for (int y = rect.Top; y < rect.Bottom; y++)
            {
                if (IsCancelRequested) return;
				for (int x = rect.Left; x < rect.Right; x++)
                {
                    // Each pixel starts as the source pixel, so channels a style doesn't write,
                    // such as RGB in Alpha Only mode, keep their source value.
                    color2 = src[x, y];

                    // oldPosition is the pixel's x and newPosition its y. Conical style shifts
                    // both to be relative to the centre.
                    oldPosition = (double)x;
                    newPosition = (double)y;
                    switch (Amount6)
                    {
                        // Horizontal: the ratio runs from 0 at the left edge to just under 1 at
                        // the right edge.
                        case 1:
                            if (!Amount5)
                            {
								switch (Amount7)
								{
								    case 0:
										// Example: start R=0, end R=200, width 100, x−Left=50
										// gives 0 + 1*(0.5*200) = 100.
										color2.R = (byte)(OldRed + signRed * (((oldPosition - selection.Left) / newLength) * DiffRed));
										color2.G = (byte)(OldGreen + signGreen * (((oldPosition - selection.Left) / newLength) * DiffGreen));
										color2.B = (byte)(OldBlue + signBlue * (((oldPosition - selection.Left) / newLength) * DiffBlue));
										break;
									case 1:
										// Hue, saturation and value each move by the same ratio.
										// Both hue modes share this formula and differ only in the
										// span and direction chosen before the loop.
										ObnozoHSVtoRGB(AngleConstrain(OH + lengthH * (((oldPosition - selection.Left) / newLength) * radianAngle)), OS + lengthS * (((oldPosition - selection.Left) / newLength) * DH), OV + lengthV * (((oldPosition - selection.Left) / newLength) * DS), ref color2.R, ref color2.G, ref color2.B);
										break;
									case 2:
										ObnozoHSVtoRGB(AngleConstrain(OH + lengthH * (((oldPosition - selection.Left) / newLength) * radianAngle)), OS + lengthS * (((oldPosition - selection.Left) / newLength) * DH), OV + lengthV * (((oldPosition - selection.Left) / newLength) * DS), ref color2.R, ref color2.G, ref color2.B);
										break;
								}
                            }
							// Alpha is always interpolated, whether or not Alpha Only is set.
							color2.A = (byte)(OldAlpha + signAlpha * (((oldPosition - selection.Left) / newLength) * DiffAlpha));
							break;
                        // Vertical: the same as horizontal, but the ratio comes from y over the
                        // selection height.
                        case 0:
							if (!Amount5)
							{
								switch (Amount7)
								{
									case 0:
										color2.R = (byte)(OldRed + signRed * (((newPosition - selection.Top) / oldLength) * DiffRed));
										color2.G = (byte)(OldGreen + signGreen * (((newPosition - selection.Top) / oldLength) * DiffGreen));
										color2.B = (byte)(OldBlue + signBlue * (((newPosition - selection.Top) / oldLength) * DiffBlue));
										break;
									case 1:
										ObnozoHSVtoRGB(AngleConstrain(OH + lengthH * (((newPosition - selection.Top) / oldLength) * radianAngle)), OS + lengthS * (((newPosition - selection.Top) / oldLength) * DH), OV + lengthV * (((newPosition - selection.Top) / oldLength) * DS), ref color2.R, ref color2.G, ref color2.B);
										break;
									case 2:
										ObnozoHSVtoRGB(AngleConstrain(OH + lengthH * (((newPosition - selection.Top) / oldLength) * radianAngle)), OS + lengthS * (((newPosition - selection.Top) / oldLength) * DH), OV + lengthV * (((newPosition - selection.Top) / oldLength) * DS), ref color2.R, ref color2.G, ref color2.B);
										break;
								}
							}
                            color2.A = (byte)(OldAlpha + signAlpha * (((newPosition - selection.Top) / oldLength) * DiffAlpha));
							break;
						// Diagonal: adds half the difference scaled by the vertical ratio, then
						// half scaled by the horizontal ratio. The top-left corner gets the start
						// colour and the bottom-right nears the end colour.
						case 2:
                            if (!Amount5)
                            {
								switch (Amount7)
								{
									case 0:
										// The intermediate is truncated to a byte before the
										// horizontal half is added.
										oldRedQ = (byte)(OldRed + signRed * (((newPosition - selection.Top) / oldLength) * (DiffRed / 2)));
										oldGreenQ = (byte)(OldGreen + signGreen * (((newPosition - selection.Top) / oldLength) * (DiffGreen / 2)));
										oldBlueQ = (byte)(OldBlue + signBlue * (((newPosition - selection.Top) / oldLength) * (DiffBlue / 2)));
										color2.R = (byte)(oldRedQ + signRed * (((oldPosition - selection.Left) / newLength) * (DiffRed / 2)));
										color2.G = (byte)(oldGreenQ + signGreen * (((oldPosition - selection.Left) / newLength) * (DiffGreen / 2)));
										color2.B = (byte)(oldBlueQ + signBlue * (((oldPosition - selection.Left) / newLength) * (DiffBlue / 2)));
										break;
									case 1:
										newPositionH = (OH + lengthH * (((newPosition - selection.Top) / oldLength) * (radianAngle / 2)));
										newPositionS = (OS + lengthS * (((newPosition - selection.Top) / oldLength) * (DH / 2)));
										newPositionV = (OV + lengthV * (((newPosition - selection.Top) / oldLength) * (DS / 2)));
										ObnozoHSVtoRGB(AngleConstrain(newPositionH + lengthH * (((oldPosition - selection.Left) / newLength) * (radianAngle / 2))), newPositionS + lengthS * (((oldPosition - selection.Left) / newLength) * (DH / 2)), newPositionV + lengthV * (((oldPosition - selection.Left) / newLength) * (DS / 2)), ref color2.R, ref color2.G, ref color2.B);
										break;
									case 2:
										newPositionH = (OH + lengthH * (((newPosition - selection.Top) / oldLength) * (radianAngle / 2)));
										newPositionS = (OS + lengthS * (((newPosition - selection.Top) / oldLength) * (DH / 2)));
										newPositionV = (OV + lengthV * (((newPosition - selection.Top) / oldLength) * (DS / 2)));
										ObnozoHSVtoRGB(AngleConstrain(newPositionH + lengthH * (((oldPosition - selection.Left) / newLength) * (radianAngle / 2))), newPositionS + lengthS * (((oldPosition - selection.Left) / newLength) * (DH / 2)), newPositionV + lengthV * (((oldPosition - selection.Left) / newLength) * (DS / 2)), ref color2.R, ref color2.G, ref color2.B);
										break;
								}
                            }
                            // Alpha follows the same two-step half sums as the colour channels.
                            oldAlphaQ = (byte)(OldAlpha + signAlpha * (((newPosition - selection.Top) / oldLength) * (DiffAlpha / 2)));
                            color2.A = (byte)(oldAlphaQ + signAlpha * (((oldPosition - selection.Left) / newLength) * (DiffAlpha / 2)));
							break;
						// Other diagonal: starts from the midpoint, adds the vertical half and
						// subtracts the horizontal half. The top-left is the midpoint, the
						// top-right nears the start colour and the bottom-left the end colour.
						case 3:
                            if (!Amount5)
                            {
								switch (Amount7)
								{
									case 0:
										oldRedQ = (byte)(NewRed + signRed * (((newPosition - selection.Top) / oldLength) * (DiffRed / 2)));
										oldGreenQ = (byte)(NewGreen + signGreen * (((newPosition - selection.Top) / oldLength) * (DiffGreen / 2)));
										oldBlueQ = (byte)(NewBlue + signBlue * (((newPosition - selection.Top) / oldLength) * (DiffBlue / 2)));
										color2.R = (byte)(oldRedQ - signRed * (((oldPosition - selection.Left) / newLength) * (DiffRed / 2)));
										color2.G = (byte)(oldGreenQ - signGreen * (((oldPosition - selection.Left) / newLength) * (DiffGreen / 2)));
										color2.B = (byte)(oldBlueQ - signBlue * (((oldPosition - selection.Left) / newLength) * (DiffBlue / 2)));
										break;
									case 1:
										// The midpoint hue, saturation and value from before the
										// loop serve as the base here.
										newPositionH = (angle + lengthH * (((newPosition - selection.Top) / oldLength) * (radianAngle / 2)));
										newPositionS = (H + lengthS * (((newPosition - selection.Top) / oldLength) * (DH / 2)));
										newPositionV = (dV + lengthV * (((newPosition - selection.Top) / oldLength) * (DS / 2)));
										ObnozoHSVtoRGB(AngleConstrain(newPositionH - lengthH * (((oldPosition - selection.Left) / newLength) * (radianAngle / 2))), newPositionS - lengthS * (((oldPosition - selection.Left) / newLength) * (DH / 2)), newPositionV - lengthV * (((oldPosition - selection.Left) / newLength) * (DS / 2)), ref color2.R, ref color2.G, ref color2.B);
										break;
									case 2:
										newPositionH = (angle + lengthH * (((newPosition - selection.Top) / oldLength) * (radianAngle / 2)));
										newPositionS = (H + lengthS * (((newPosition - selection.Top) / oldLength) * (DH / 2)));
										newPositionV = (dV + lengthV * (((newPosition - selection.Top) / oldLength) * (DS / 2)));
										ObnozoHSVtoRGB(AngleConstrain(newPositionH - lengthH * (((oldPosition - selection.Left) / newLength) * (radianAngle / 2))), newPositionS - lengthS * (((oldPosition - selection.Left) / newLength) * (DH / 2)), newPositionV - lengthV * (((oldPosition - selection.Left) / newLength) * (DS / 2)), ref color2.R, ref color2.G, ref color2.B);
										break;
								}
                            }
							oldAlphaQ = (byte)(NewAlpha + signAlpha * (((newPosition - selection.Top) / oldLength) * (DiffAlpha / 2)));
							color2.A = (byte)(oldAlphaQ - signAlpha * (((oldPosition - selection.Left) / newLength) * (DiffAlpha / 2)));
							break;
                        // Both radial styles use Euclidean distance from the centre and differ
                        // only in the DistFromCenter computed before the loop.
                        case 4:
                        case 5:
                            DistFromNewPix = (double)(Math.Sqrt(((centerX - x) * (centerX - x)) + ((centerY - y) * (centerY - y))));
                            // Inside the radius the ratio is distance/radius. Example: a distance
                            // of 50 with radius 111.8 gives about 0.45.
                            if (DistFromNewPix < DistFromCenter)
                            {
								if (!Amount5)
								{
									switch (Amount7)
									{
										case 0:
											color2.R = (byte)(OldRed + signRed * ((DistFromNewPix / DistFromCenter) * DiffRed));
											color2.G = (byte)(OldGreen + signGreen * ((DistFromNewPix / DistFromCenter) * DiffGreen));
											color2.B = (byte)(OldBlue + signBlue * ((DistFromNewPix / DistFromCenter) * DiffBlue));
											break;
										case 1:
											ObnozoHSVtoRGB(AngleConstrain(OH + lengthH * ((DistFromNewPix / DistFromCenter) * radianAngle)), OS + lengthS * ((DistFromNewPix / DistFromCenter) * DH), OV + lengthV * ((DistFromNewPix / DistFromCenter) * DS), ref color2.R, ref color2.G, ref color2.B);
											break;
										case 2:
											ObnozoHSVtoRGB(AngleConstrain(OH + lengthH * ((DistFromNewPix / DistFromCenter) * radianAngle)), OS + lengthS * ((DistFromNewPix / DistFromCenter) * DH), OV + lengthV * ((DistFromNewPix / DistFromCenter) * DS), ref color2.R, ref color2.G, ref color2.B);
											break;
									}
								}
                                color2.A = (byte)(OldAlpha + signAlpha * ((DistFromNewPix / DistFromCenter) * DiffAlpha));
                            }
                            else
                            {
                                // Beyond the radius the end colour is used flat, its RGB only when
                                // Alpha Only is off.
                                if (!Amount5)
                                {
                                    color2.R = color1.R;
                                    color2.G = color1.G;
                                    color2.B = color1.B;
                                }
                                color2.A = color1.A;
                            }

                            break;
                        // Each axis ratio is the distance to the nearer edge divided by the
                        // half-extent. Example: width 200, x−Left=50 gives min(50,150)/100 = 0.5.
                        // Edges get the start colour and the centre approaches the end colour.
                        case 6:
                            // Square
                            xDistRatio = Math.Min(Math.Abs(oldPosition - selection.Left), Math.Abs(oldPosition - selection.Right)) / (centerX - selection.Left);
                            yDistRatio = Math.Min(Math.Abs(newPosition - selection.Top), Math.Abs(newPosition - selection.Bottom)) / (centerY - selection.Top);

                            // The smaller of the two ratios is used, so the pixel is coloured by
                            // whichever edge is proportionally closest, giving square contours.
                            if (xDistRatio > yDistRatio)
                            {
								if (!Amount5)
								{
									switch (Amount7)
									{
										case 0:
											color2.R = (byte)(OldRed + signRed * yDistRatio * DiffRed);
											color2.G = (byte)(OldGreen + signGreen * yDistRatio * DiffGreen);
											color2.B = (byte)(OldBlue + signBlue * yDistRatio * DiffBlue);
											break;
										case 1:
											ObnozoHSVtoRGB(AngleConstrain(OH + lengthH * yDistRatio * radianAngle), OS + lengthS * yDistRatio * DH, OV + lengthV * yDistRatio * DS, ref color2.R, ref color2.G, ref color2.B);
											break;
										case 2:
											ObnozoHSVtoRGB(AngleConstrain(OH + lengthH * yDistRatio * radianAngle), OS + lengthS * yDistRatio * DH, OV + lengthV * yDistRatio * DS, ref color2.R, ref color2.G, ref color2.B);
											break;
									}
								}
                                color2.A = (byte)(OldAlpha + signAlpha * yDistRatio * DiffAlpha);
                            }
                            else
                            {
                                if (!Amount5)
                                {
									switch (Amount7)
									{
										case 0:
											color2.R = (byte)(OldRed + signRed * xDistRatio * DiffRed);
											color2.G = (byte)(OldGreen + signGreen * xDistRatio * DiffGreen);
											color2.B = (byte)(OldBlue + signBlue * xDistRatio * DiffBlue);
											break;
										case 1:
											ObnozoHSVtoRGB(AngleConstrain(OH + lengthH * xDistRatio * radianAngle), OS + lengthS * xDistRatio * DH, OV + lengthV * xDistRatio * DS, ref color2.R, ref color2.G, ref color2.B);
											break;
										case 2:
											ObnozoHSVtoRGB(AngleConstrain(OH + lengthH * xDistRatio * radianAngle), OS + lengthS * xDistRatio * DH, OV + lengthV * xDistRatio * DS, ref color2.R, ref color2.G, ref color2.B);
											break;
									}
								}
                                color2.A = (byte)(OldAlpha + signAlpha * xDistRatio * DiffAlpha);
                            }
                            break;
                        // Conical: the ratio is the absolute angle from the centre's positive x
                        // axis divided by 180. This reuses angle, which is needed as the mid hue
                        // only by the other diagonal style.
                        case 7:
                            oldPosition = oldPosition - centerX;
                            newPosition = newPosition - centerY;
							
                            // Atan2 yields −180..180. Taking the absolute value mirrors the bottom
                            // and top halves. Example: a pixel directly below the centre gives 90,
                            // so the ratio is 0.5.
                            angle = Math.Atan2(newPosition, oldPosition) * (180 / Math.PI);
                            if (angle < 0)
                            {
                                angle = angle * -1;
                            }
                            if (!Amount5)
                            {
								switch (Amount7)
								{
									case 0:
										color2.R = (byte)(OldRed + signRed * ((angle / 180) * DiffRed ));
										color2.G = (byte)(OldGreen + signGreen * ((angle / 180) * DiffGreen ));
										color2.B = (byte)(OldBlue + signBlue * ((angle / 180) * DiffBlue ));
										break;
									case 1:
										ObnozoHSVtoRGB(AngleConstrain(OH + lengthH * ((angle / 180) * radianAngle)), OS + lengthS * ((angle / 180) * DH), OV + lengthV * ((angle / 180) * DS), ref color2.R, ref color2.G, ref color2.B);
										break;
									case 2:
										ObnozoHSVtoRGB(AngleConstrain(OH + lengthH * ((angle / 180) * radianAngle)), OS + lengthS * ((angle / 180) * DH), OV + lengthV * ((angle / 180) * DS), ref color2.R, ref color2.G, ref color2.B);
										break;
								}

							}
                            color2.A = (byte)(OldAlpha + signAlpha * ((angle / 180) * DiffAlpha));
                            break;
                    }
                    // Every pixel in the region is written, even when a style leaves it equal to
                    // the source.
                    dst[x, y] = color2;
                }
            }
        }

		/// <summary>
		/// Brings angles of 360 or more into 0..360 by subtracting whole turns, and adds one turn
		/// to negative angles. Example: 725 becomes 5 and −30 becomes 330. A value below −360 is
		/// only raised by 360, so it stays negative.
		/// </summary>
		public double AngleConstrain(double MyAngle)
		{
			if (MyAngle >= 360)
				MyAngle -= Math.Floor(MyAngle / 360) * 360;
			if (MyAngle < 0)
				MyAngle += 360;

			return MyAngle;
		}

		/// <summary>
		/// Converts hue in degrees and saturation and value in 0..1 to bytes written through the
		/// ref parameters. The hue is split into six 60-degree sectors, and each sector assigns V,
		/// p, q and t to the channels in its own order.
		/// </summary>
		public void ObnozoHSVtoRGB(double H, double S, double V, ref byte bR, ref byte bG, ref byte bB)
		{
			double r, g, b, f, p, q, t, outH;
			int R, G, B;

			// Zero saturation or the −999 grey sentinel from ObnozoRGBtoHSV gives an equal grey of
			// V*255.
			if (S == 0 || H == -999)
			{
				bR = bG = bB = (byte)(V * 255);
				return;
			}
			if (H >= 360)
				H = AngleConstrain(H);

			r = V;
			g = V;
			b = V;
			// outH is the sector and f the position inside it. Example: H=90 gives sector 1 and
			// f=0.5, so r=q=V(1−0.5S), g=V, b=p.
			outH = Math.Floor(H / 60);
			f = (H / 60) - outH;
			p = V * (1 - S);
			q = V * (1 - f * S);
			t = V * (1 - (1 - f) * S);

			if (outH == 0)
			{
				r = V;
				g = t;
				b = p;
			}
			else if (outH == 1)
			{
				r = q;
				g = V;
				b = p;
			}
			else if (outH == 2)
			{
				r = p;
				g = V;
				b = t;
			}
			else if (outH == 3)
			{
				r = p;
				g = q;
				b = V;
			}
			else if (outH == 4)
			{
				r = t;
				g = p;
				b = V;
			}
			else if (outH == 5)
			{
				r = V;
				g = p;
				b = q;
			}
			// Conversion to 0..255 truncates rather than rounds.
			R = (int)(r * 255d);
			G = (int)(g * 255d);
			B = (int)(b * 255d);
			bR = (byte)R;
			bG = (byte)G;
			bB = (byte)B;
		}

		/// <summary>
		/// Converts 0..255 channels to value = max, saturation = (max−min)/max, and hue in degrees
		/// from whichever channel is largest. Example: (0,0,255) gives V=1, S=1, H=(4+0)*60=240.
		/// </summary>
		public void ObnozoRGBtoHSV(int R, int G, int B, ref double outH, ref double outS, ref double outV)
		{
			double r, g, b, max, min, Delta;

			r = R / 255.0d;
			g = G / 255.0d;
			b = B / 255.0d;

			max = ObnozoMax3(r, g, b);
			min = ObnozoMin3(r, g, b);
			Delta = max - min;
			outV = max;

			// Black has no defined hue or saturation. Hue gets the −999 sentinel and saturation 0;
			// value is already 0.
			if (max == 0)
			{
				outH = -999;
				outS = 0;
				return;
			}
			else
				outS = Delta / max;
			// Any grey (max equals min) also gets the −999 hue sentinel. Saturation is already 0
			// from the line above.
			if (max == min)
			{
				outH = -999;
				return;
			}
			else if (r == max)
				outH = ((double)(g - b) / Delta) * 60.0d;
			else if (g == max)
				outH = (2.0d + (double)(b - r) / Delta) * 60.0d;
			else
				outH = (4.0d + (double)(r - g) / Delta) * 60.0d;

			// The red-max case can yield −60..0 for magenta-ish colours. One turn is added to keep
			// hue in 0..360.
			if (outH < 0)
				outH = outH + 360;
		}

		/// <summary>
		/// Returns the largest of three values. On ties the later argument is returned, which has
		/// the same value.
		/// </summary>
		public double ObnozoMax3(double x, double y, double z)
		{
			double maxVal;
			if (x > y)
				if (x > z)
					maxVal = x;
				else
					maxVal = z;
			else
				if (y > z)
				maxVal = y;
			else
				maxVal = z;
			return maxVal;
		}

		/// <summary>
		/// Returns the smallest of three values, with the same tie behaviour as ObnozoMax3.
		/// </summary>
		public double ObnozoMin3(double x, double y, double z)
		{
			double minVal;

			if (x < y)
				if (x < z)
					minVal = x;
				else
					minVal = z;
			else
				if (y < z)
				minVal = y;
			else
				minVal = z;
			return minVal;
		}

	}
}
