/*
 * Turns the source image into a normal map inside Paint.NET. For each pixel, a Sobel-style 3x3
 * difference of neighbouring colours is weighted per colour channel by three user settings into
 * horizontal and vertical slopes. Those slopes become a unit vector packed into RGB.
 * OnCreatePropertyCollection and OnCreateConfigUI define the three 0..1 sliders, OnSetRenderInfo
 * copies their values into fields, and OnRender then hands each region to Render. The help dialog
 * reads an embedded resource, base64- and gzip-decodes it into RTF, and shows it in a WinForms
 * form. Float4 is a small four-float vector used for the colour arithmetic.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;
using PaintDotNet.IndirectUI;
using PaintDotNet.Rendering;
using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.IO.Compression;
using PaintDotNet.AppModel;

namespace NormalMapPlusEffect
{
	public class PluginSupportInfo : IPluginSupportInfo
	{
		public string Author
		{
			get
			{
				return ((AssemblyCopyrightAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
			}
		}

		public string Copyright
		{
			get
			{
				return ((AssemblyDescriptionAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false)[0]).Description;
			}
		}
	
		public string DisplayName
		{
			get
			{
				return ((AssemblyProductAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
			}
		}
	
		public Version Version
		{
			get
			{
				return this.GetType().Assembly.GetName().Version;
			}
		}
	
		public Uri WebsiteUri
		{
			get
			{
				return new Uri("https://forums.getpaint.net/index.php?/topic/17010-normalmapplus-v10/");
			}
		}
	}

	[PluginSupportInfo(typeof(PluginSupportInfo), DisplayName="NormalMapPlus")]
	public class NormalMapPlusEffectPlugin : PropertyBasedEffect
	{
		/// <summary>
		/// Both controls are assigned in OnWindowHelpButtonClicked. rtb_LinkClicked focuses the
		/// button field, so it relies on the dialog having been built first.
		/// </summary>
		private RichTextBox rtb_HelpBox;
		private Button btn_HelpBoxOKButton;

		/// <summary>
		/// The two native imports exist only for LoadLocalizedString, which reads strings from a
		/// module already loaded in the process.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr GetModuleHandle(string lpModuleName);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern int LoadString(IntPtr hInstance, uint uID, StringBuilder lpBuffer, int nBufferMax);


		public static string StaticName
		{
			get
			{
				return "NormalMapPlus";
			}
		}

		/// <summary>
		/// Each access builds a new Bitmap from the embedded resource, resolved relative to this
		/// type's namespace.
		/// </summary>
		public static System.Drawing.Image StaticIcon
		{
			get
			{
				return new Bitmap(typeof(NormalMapPlusEffectPlugin), "NormalMapPlus.png");
			}
		}

		public static string SubmenuName
		{
			get
			{
				return null;
			}
		}

		public NormalMapPlusEffectPlugin()
			: base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
		{
		}
         /// <summary>
         /// Defaults equal the property defaults. OnSetRenderInfo overwrites them before rendering,
         /// and Render reads them as channel weights.
         /// </summary>
         private  double Amount1 = 0.3;
         private  double Amount2 = 0.5;
         private  double Amount3 = 0.11;

		/// <summary>
		/// Opens the clicked link through the host's shell service, then moves focus back to the OK
		/// button.
		/// </summary>
		private void rtb_LinkClicked(object sender, LinkClickedEventArgs e)
		{
		    Services.GetService<IShellService>().LaunchUrl(null, e.LinkText);
		    btn_HelpBoxOKButton.Focus();
        }

		/// <summary>
		/// GetModuleHandle does not load the library, so a module that is not loaded gives
		/// IntPtr.Zero. That case, or LoadString returning 0 for an unknown id, falls back to
		/// defaultText. The buffer holds at most 1024 characters.
		/// </summary>
		private static string LoadLocalizedString(string libraryName, uint ident, string defaultText)
		{
			IntPtr hLibrary = GetModuleHandle(libraryName);
			if (hLibrary != IntPtr.Zero)
			{
				StringBuilder sb = new StringBuilder(1024);

				if (LoadString(hLibrary, ident, sb, 1024) > 0)
				{
					return sb.ToString();
				}
			}

			return defaultText;
		}

		/// <summary>
		/// The decoded bytes start with a 4-byte length of the uncompressed text, in the machine's
		/// byte order, followed by a gzip stream. For a decoded array of 4+N bytes, the N gzip
		/// bytes are copied into the memory stream.
		/// </summary>
		public static string DecompressString(string compressedText)
		{
			byte[] dataWithHeader = Convert.FromBase64String(compressedText);

			using (MemoryStream compressedStream = new MemoryStream())
			{
				// This prefix alone sizes the output array. If the gzip data yields fewer bytes,
				// the rest stay zero and end up as NUL characters in the returned string.
				int uncompressedSize = (int)BitConverter.ToInt32(dataWithHeader, 0);

				compressedStream.Write(dataWithHeader, 4, dataWithHeader.Length - 4);

				// create our byte array to hold the decompressed stream
				byte[] uncompressedBytes = new byte[uncompressedSize];

				// Reset our memory stream to the beginning
				compressedStream.Position = 0;

				// Create our gzip stream to decompress the incoming stream
				using (GZipStream gzipDecompressStream = new GZipStream(compressedStream, CompressionMode.Decompress))
				{
					// Read our gzip stream out to our uncompressed array out
					int totalRead = 0;
					int bytesRead;
					// Read may return fewer bytes than requested, so the loop continues until the
					// array is full or the stream reports end (0).
					while (totalRead < uncompressedBytes.Length && (bytesRead = gzipDecompressStream.Read(uncompressedBytes, totalRead, uncompressedBytes.Length - totalRead)) > 0)
					{
						totalRead += bytesRead;
					}
				}

				// Get our string out of the array and return it
				return Encoding.UTF8.GetString(uncompressedBytes);
			}
		}

		/// <summary>
		/// helpContent is used as a manifest resource name. The resource's text is the base64
		/// payload that DecompressString expects.
		/// </summary>
		private void OnWindowHelpButtonClicked(IWin32Window owner, string helpContent)
		{
			Assembly myAssembly = Assembly.GetExecutingAssembly();
			string resourceName = helpContent;
			string decompressedText = "";

			using (Stream myStream = myAssembly.GetManifestResourceStream(resourceName))
			{
				using (StreamReader reader = new StreamReader(myStream))
				{
					decompressedText = reader.ReadToEnd();
				}
			}
			
			using (System.Windows.Forms.Form helpBox = new System.Windows.Forms.Form())
			{
				helpBox.SuspendLayout();

				// Create the form
				helpBox.AutoScaleDimensions = new SizeF(96.0f, 96.0f);
				helpBox.AutoScaleMode = AutoScaleMode.Dpi;
				// The title and button text come from user32 string resources, with English
				// fallbacks through LoadLocalizedString.
				helpBox.Text = StaticName + " - " + LoadLocalizedString("user32.dll", 808, "Help");
				helpBox.AutoSize = false;
				// The client area is 564x392. The button at (472,359), sized 84x24, ends 8 px from
				// the right (564-556) and 9 px from the bottom (392-383). Bottom/right anchoring
				// keeps those gaps when the form is resized.
				helpBox.ClientSize = new Size(564, 392);
				helpBox.MinimumSize = new Size(330, 282);
				helpBox.FormBorderStyle = FormBorderStyle.Sizable;
				helpBox.ShowInTaskbar = false;
				helpBox.MinimizeBox = false;
				helpBox.StartPosition = FormStartPosition.CenterParent;
				
				if(StaticIcon != null)
				{
					// The window icon is created from an HICON of the plugin bitmap.
					helpBox.Icon = System.Drawing.Icon.FromHandle(((Bitmap)StaticIcon).GetHicon());
				}
				else
				{
					helpBox.ShowIcon = false;
				}

				// Create the 'OK' button for the form
				btn_HelpBoxOKButton = new Button();
				btn_HelpBoxOKButton.AutoSize = true;
				btn_HelpBoxOKButton.Text = LoadLocalizedString("user32.dll", 800, "OK");
				// Giving the button a DialogResult makes a click close the modal dialog without
				// any handler.
				btn_HelpBoxOKButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
				btn_HelpBoxOKButton.Size = new Size(84, 24);
				btn_HelpBoxOKButton.Location = new Point(472, 359);
				btn_HelpBoxOKButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
				helpBox.Controls.Add(btn_HelpBoxOKButton);

				// Create the rich textbox for the form
				rtb_HelpBox = new RichTextBox();
				// The box is 350 px high, leaving a 42 px strip below it for the button.
				rtb_HelpBox.Size = new Size(564, 350);
				rtb_HelpBox.Location = new Point(0, 0);
				rtb_HelpBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
				rtb_HelpBox.DetectUrls = true;
				rtb_HelpBox.WordWrap = true;
				rtb_HelpBox.ScrollBars = RichTextBoxScrollBars.ForcedVertical;
				rtb_HelpBox.BorderStyle = BorderStyle.None;
				// Keeps the control's current font face but sets the size to 10.
				rtb_HelpBox.Font = new Font(rtb_HelpBox.SelectionFont.Name, 10);
				rtb_HelpBox.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(rtb_LinkClicked);

				// Decompress and set the rtf help content, and make the textbox readonly
				rtb_HelpBox.ReadOnly = false;
				rtb_HelpBox.Rtf = DecompressString(decompressedText);
				rtb_HelpBox.ReadOnly = true;
				helpBox.Controls.Add(rtb_HelpBox);

				helpBox.ResumeLayout();
				helpBox.ShowDialog();
			}
		}

		protected override PropertyCollection OnCreatePropertyCollection()
		{
		    List<Property> props = new List<Property>();
		    // Three weights, each limited to 0..1, keyed by the PropertyNames enum. The defaults
		    // are 0.3, 0.5 and 0.11.
		    props.Add(new DoubleProperty(PropertyNames.Amount1, 0.3, 0.0, 1.0));
		    props.Add(new DoubleProperty(PropertyNames.Amount2, 0.5, 0.0, 1.0));
		    props.Add(new DoubleProperty(PropertyNames.Amount3, 0.11, 0.0, 1.0));
            return new PropertyCollection(props);
		}

		protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
		{
			ControlInfo configUI = CreateDefaultConfigUI(props);

			// Amount1..3 are shown as X, Y and Z. In Render they weight the red, green and blue
			// differences respectively.
			configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "X");
			configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderLargeChange, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderSmallChange, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.UpDownIncrement, 0.01);
			configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DecimalPlaces, 3);

			configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Y");
			configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderLargeChange, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderSmallChange, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.UpDownIncrement, 0.01);
			configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DecimalPlaces, 3);

			configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Z");
			configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderLargeChange, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderSmallChange, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.UpDownIncrement, 0.01);
			configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DecimalPlaces, 3);

			return configUI;
		}

		protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
		{
			// Copies the token's values into fields so that Render reads plain doubles for every
			// region.
			Amount1 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount1).Value;
			Amount2 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount2).Value;
			Amount3 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount3).Value;
			base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
		}

		protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
		{
			props[ControlInfoPropertyNames.WindowTitle].Value = "NormalMapPlus";
			// With CustomViaCallback, the help content string is the embedded resource name that
			// OnWindowHelpButtonClicked opens.
			props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.CustomViaCallback;
			props[ControlInfoPropertyNames.WindowHelpContent].Value = "NormalMapPlusEffect.NormalMapPlus.rtz";

			base.OnCustomizeConfigUIWindowProperties(props);
		}

		#region Rendering
		// Called when the effect needs to be rendered to the screen
		// src = The image being rendered
		// dst = The destination where the rendered image should be painted
		// rois[] = An array of rectangles representing the sections of the image/effect that are being rendered
		// startIndex = How many regions of the image have been rendered before this render call
		// length = How many regions of the image should be rendered during this render call
		protected override void OnRender(Rectangle[] rois, int startIndex, int length)
		{
			// Renders the slice rois[startIndex .. startIndex+length-1].
			if (length == 0) return;
			for (int i = startIndex; i < startIndex + length; ++i)
			{ 
				Render(DstArgs.Surface, SrcArgs.Surface, rois[i]); 
			}
		}
		#endregion

		/// <summary>
		/// Slides a 3x3 window across each row, caching six colours so each pixel reads only the
		/// three new right-hand neighbours.
		/// </summary>
		private void Render(Surface dst, Surface src, Rectangle rect)
		{
			EnvironmentParameters.GetSelection( src.Bounds ).GetBoundsInt();
			
			int top    = rect.Top;
			int bottom = rect.Bottom;
			int left   = rect.Left;
			int right  = rect.Right;
			    
			float wx = (float)(Amount1);
			float wy = (float)(Amount2);
			float wz = (float)(Amount3);
			
			// The W weight of 0 makes the alpha difference drop out of both dot products.
			Float4 wr = new Float4(wx, wy, wz, 0) ;

			// Cancellation is checked only once per rectangle, before any pixel is written.
			if (IsCancelRequested) return;
			
			// u0 and l0 are the row above and the column left of the rectangle. At an image edge
			// they clamp to the edge itself; for example, top=0 gives u0=0, so the "above" row
			// repeats the current one.
			int u0 = (top    == 0)           ? top    :  top - 1;
			int l0 = (left   == 0)           ? left   :  left - 1;
			// bm and rm are the last valid indices, so v1 and u1 clamp at the bottom and right
			// edges. Each row ends by setting u0 to v so the next row's "above" is this one.
			int bm = src.Height - 1;
			int rm = src.Width  - 1;
			for (int v = top; v < bottom; ++v){
	        int v1 = (v==bm)            ? v    :  v + 1;
			// In cXY, X is the column (0 left, 1 centre, 2 right) and Y is the row (0 above, 1
			// current, 2 below). The left and centre columns are seeded here, before the scan.
			Float4 c00 = (Float4)src[l0,u0];
			Float4 c10 = (Float4)src[left  ,u0];
			Float4 c01 = (Float4)src[l0    , v];
			Float4 c11 = (Float4)src[left,   v];
			Float4 c02 = (Float4)src[l0  , v1];
			Float4 c12 = (Float4)src[left, v1];
			for (int u = left; u < right; ++u){
		    int u1 = (u==rm)            ? u    :  u + 1;
			Float4 c20 = (Float4)src[u1,u0];
			Float4 c21 = (Float4)src[u1,v];
			Float4 c22 = (Float4)src[u1,v1];
			
			// dxyz is the left column minus the right, and dyxz is the top row minus the bottom,
			// each with the middle pair weighted 2. A flat area gives 0 for both.
			Float4 dxyz = c00 - c20 + 2*(c01 - c21) + (c02 - c22);
			Float4 dyxz = c00 - c02 + 2*(c10 - c12) + (c20 - c22);
			// Weights R by X, G by Y and B by Z, collapsing each colour difference to one slope.
			float dx = Float4.Dot(dxyz, wr);
			float dy = Float4.Dot(dyxz, wr);
			
			Float4 cc  = new Float4( dx, dy, 1, 0);
			// With z fixed at 1 the length is at least 1, so no division by zero occurs. A flat
			// area normalises to (0,0,1), which gives the colour (127,127,255).
			cc.Normalize();
			// Maps components from -1..1 to 0..1 for byte storage, then forces alpha to fully
			// opaque.
			cc = cc * 0.5f + 0.5f;
			cc.W = 1.0f;
			//The value Used to be alpha channel
			dst[u,v] = (ColorBgra)cc;
	        
	        
	        // Shifts the window one column left, so the next pixel only fetches c20, c21 and c22.
	        c00 = c10;
	        c10 = c20;
	        c01 = c11;
	        c11 = c21;
	        c02 = c12;
	        c12 = c22;

			};u0 = v;
			}
		}

	    /// <summary>
	    /// Stores channels as A, R, G, B, and X/Y/Z/W alias R/G/B/A for vector use.
	    /// </summary>
	    public struct Float4{
	        public float A;
	        public float R;
	        public float G;
	        public float B;

	        public float X{get { return R; } set { R = value; }}
	        public float Y{get { return G; } set { G = value; }}
	        public float Z{get { return B; } set { B = value; }}
	        public float W{get { return A; } set { A = value; }}

	        /// <summary>
	        /// Scales by 255 and truncates, so 0.5 becomes 127. Inputs are expected in 0..1.
	        /// </summary>
	        static public explicit operator ColorBgra(Float4 c)
	        {
	            return ColorBgra.FromBgra((byte)(255 * c.B),
	                                      (byte)(255 * c.G),
	                                      (byte)(255 * c.R),
	                                      (byte)(255 * c.A));
	        }

	        /// <summary>
	        /// Divides each byte by 255, giving components in 0..1.
	        /// </summary>
	        static public explicit operator Float4(ColorBgra c)
	        {
	            return Float4.FromBgra(c.B / 255.0f,
	                                   c.G / 255.0f,
	                                   c.R / 255.0f,
	                                   c.A / 255.0f);
	        }

	        /// <summary>
	        /// The struct is passed by value, so operators change and return a copy and leave the
	        /// caller's operands untouched.
	        /// </summary>
	        public static Float4 operator +(Float4 c, float s)
	        {
	            c.A = c.A + s;
	            c.R = c.R + s;
	            c.G = c.G + s;
	            c.B = c.B + s;
	            return c;
	        }

	        public static Float4 operator *(Float4 c, float s)
	        {
	            c.A = c.A * s;
	            c.R = c.R * s;
	            c.G = c.G * s;
	            c.B = c.B * s;
	            return c;
	        }

	        public static Float4 operator *(float s, Float4 c)
	        {
	            c.A = c.A * s;
	            c.R = c.R * s;
	            c.G = c.G * s;
	            c.B = c.B * s;
	            return c;
	        }
	        public static Float4 operator +(Float4 c0, Float4 c1)
	        {
	            c0.A = c0.A + c1.A;
	            c0.R = c0.R + c1.R;
	            c0.G = c0.G + c1.G;
	            c0.B = c0.B + c1.B;
	            return c0;
	        }

	        /// <summary>
	        /// Includes alpha, so a weight vector with W=0 ignores it.
	        /// </summary>
	        public static float Dot(Float4 c0, Float4 c1)
	        {
	            return c0.A * c1.A + c0.R * c1.R + c0.G * c1.G + c0.B * c1.B;
	        }

	        public static Float4 operator -(Float4 c0, Float4 c1)
	        {
	            c0.A = c0.A - c1.A;
	            c0.R = c0.R - c1.R;
	            c0.G = c0.G - c1.G;
	            c0.B = c0.B - c1.B;
	            return c0;
	        }

	        /// <summary>
	        /// A zero vector gives an infinite factor and NaN components. Render avoids this by
	        /// always setting z to 1.
	        /// </summary>
	        public void Normalize()
	        {
	            float len = 1.0f / (float)Math.Sqrt(A * A + R * R + G * G + B * B);
	            this = (this * len);
	        }

	        public Float4(float x, float y, float z, float w)
	        {
	            A = w;
	            R = x;
	            G = y;
	            B = z;
	        }

	        /// <summary>
	        /// Parameters are in b, g, r, a order, matching ColorBgra, unlike the x, y, z, w
	        /// constructor.
	        /// </summary>
	        static public Float4 FromBgra(float b, float g, float r, float a)
	        {
	            return new Float4() { A = a, R = r, G = g, B = b };
	        }
	    }

		#region UICode
		/// <summary>
		/// The member names serve as the property keys shared by the property collection, config UI
		/// and token lookups.
		/// </summary>
		public enum PropertyNames
        {
          Amount1,
          Amount2,
          Amount3
          
        }
        
		#endregion
    }
}
