/*
 * Provides four Paint.NET effects under one submenu: a row shifter, a quadratic coordinate looper,
 * a 2x2 block flip and a raw-file renderer. Each effect copies its settings from the config token
 * into fields in OnSetRenderInfo. OnRender then walks the given rectangles and calls a private
 * Render for each one, which reads SrcArgs.Surface and writes DstArgs.Surface. The first three
 * effects remap source pixels inside each rectangle. The raw-file effect instead decodes file
 * bytes into a GDI+ bitmap in OnSetRenderInfo under a lock, and copies that bitmap into the
 * destination when rendering.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using PolyGlitch.Effects;

namespace PolyGlitch {
	/// <summary>
	/// Shifts each row of a rectangle horizontally, with a shift that grows by Amount on every row
	/// and wraps within the rectangle's width.
	/// </summary>
	[PluginSupportInfo(typeof(PluginSupportInfo), DisplayName="Row Shifter")]
	public class PolyGlitchRowShifterPlugin : PropertyBasedEffect {
		public static Image StaticIcon { get { return null; } }
		public static string StaticName { get { return "Row Shifter"; } }
		public static string SubmenuName { get { return "PolyGlitch"; } }

		/// <summary>
		/// Set from the token in OnSetRenderInfo and read by Render as the per-row growth of the
		/// shift.
		/// </summary>
		private double Amount = 0;

		public enum PropertyNames {
			Amount,
		}

		public PolyGlitchRowShifterPlugin()
			: base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable | EffectFlags.SingleThreaded) {
			}
		
		protected override PropertyCollection OnCreatePropertyCollection() {
			// Amount ranges from 0 to 1000 and defaults to 0, and 0 leaves every row unshifted.
			List<Property> props = new List<Property> {
				new DoubleProperty(PropertyNames.Amount, 0, 0, 1000),
			};

			return new PropertyCollection(props);
		}
		
		protected override ControlInfo OnCreateConfigUI(PropertyCollection props) {
			ControlInfo configUI = CreateDefaultConfigUI(props);

			configUI.SetPropertyControlValue(PropertyNames.Amount, ControlInfoPropertyNames.DisplayName, "Amount");

			return configUI;
		}
		
		protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props) {
			// Change the effect's window title
			props[ControlInfoPropertyNames.WindowTitle].Value = StaticName;
			base.OnCustomizeConfigUIWindowProperties(props);
		}

		protected override void OnRender(Rectangle[] rois, int startIndex, int length) {
			if (length == 0) return;
			// Only the slice from startIndex to startIndex + length is this call's work, and each
			// rectangle is rendered on its own.
			for (int i = startIndex; i < startIndex + length; ++i) {
				Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
			}
		}
		
		protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs) {
			Amount = ((DoubleProperty)newToken.GetProperty(PropertyNames.Amount)).Value;
			
			base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
		}
		
		private void Render(Surface dst, Surface src, Rectangle rect) {
			Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
			int centerX = (selection.Right - selection.Left) / 2 + selection.Left;
			int centerY = (selection.Bottom - selection.Top) / 2 + selection.Top;
			
			double offset = 0;

			// The offset starts from 0 for each rectangle, so the shift pattern restarts at the
			// top of every rectangle rather than at the top of the image.
			for (int y = rect.Top; y < rect.Bottom; ++y) {
				if (IsCancelRequested) return;
				// The offset is increased before use, so the first row is already shifted by
				// Amount, and fractions accumulate: with Amount 0.5, rows get (int) shifts of 0,
				// 1, 1, 2, 2.
				offset += Amount;
				for (int x = rect.Left; x < rect.Right; x++) {
					// The source column is taken relative to rect.Left and wrapped modulo the
					// rectangle width. For example, with Left 0, width 10 and shift 2, x=0 reads
					// column 2 and x=9 reads (9+2)%10 = 1.
					int srcX = rect.Left + (x + (int)offset - rect.Left) % (rect.Right - rect.Left);
					dst[x, y] = src[srcX, y];
				}
			}
		}
	}

	/// <summary>
	/// Remaps each rectangle through a separate quadratic in each axis on normalised coordinates,
	/// wrapping results back into the rectangle, so coefficients above 1 tile the source.
	/// </summary>
	[PluginSupportInfo(typeof(PluginSupportInfo), DisplayName="Quadratic Looper")]
	public class PolyGlitchQuadraticLooperPlugin : PropertyBasedEffect {
		public static Image StaticIcon { get { return null; } }
		public static string StaticName { get { return "Quadratic Looper"; } }
		public static string SubmenuName { get { return "PolyGlitch"; } }

		public enum PropertyNames {
			XC2,
			XC1,
			XC0,
			YC2,
			YC1,
			YC0,
		}

		/// <summary>
		/// The defaults (C1 = 1, the others 0) make the mapping the identity, x to x and y to y.
		/// </summary>
		double XC2 = 0;
		double XC1 = 1;
		double XC0 = 0;
		double YC2 = 0;
		double YC1 = 1;
		double YC0 = 0;

		public PolyGlitchQuadraticLooperPlugin()
			: base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable | EffectFlags.SingleThreaded) {
			}
		
		protected override ControlInfo OnCreateConfigUI(PropertyCollection props) {
			ControlInfo configUI = CreateDefaultConfigUI(props);

			configUI.SetPropertyControlValue(PropertyNames.XC2, ControlInfoPropertyNames.DisplayName, "XC2");
			configUI.SetPropertyControlValue(PropertyNames.XC1, ControlInfoPropertyNames.DisplayName, "XC1");
			configUI.SetPropertyControlValue(PropertyNames.XC0, ControlInfoPropertyNames.DisplayName, "XC0");
			configUI.SetPropertyControlValue(PropertyNames.YC2, ControlInfoPropertyNames.DisplayName, "YC2");
			configUI.SetPropertyControlValue(PropertyNames.YC1, ControlInfoPropertyNames.DisplayName, "YC1");
			configUI.SetPropertyControlValue(PropertyNames.YC0, ControlInfoPropertyNames.DisplayName, "YC0");

			return configUI;
		}
		
		protected override PropertyCollection OnCreatePropertyCollection() {
			// The squared and linear coefficients range from 0 to 10, and the constants range from
			// -1 to 1, a shift of up to one full width or height.
			List<Property> props = new List<Property> {
				new DoubleProperty(PropertyNames.XC2, 0, 0, 10),
				new DoubleProperty(PropertyNames.XC1, 1, 0, 10),
				new DoubleProperty(PropertyNames.XC0, 0, -1, 1),
				new DoubleProperty(PropertyNames.YC2, 0, 0, 10),
				new DoubleProperty(PropertyNames.YC1, 1, 0, 10),
				new DoubleProperty(PropertyNames.YC0, 0, -1, 1),
			};

			return new PropertyCollection(props);
		}
		
		protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props) {
			// Change the effect's window title
			props[ControlInfoPropertyNames.WindowTitle].Value = StaticName;
			base.OnCustomizeConfigUIWindowProperties(props);
		}

		protected override void OnRender(Rectangle[] rois, int startIndex, int length) {
			if (length == 0) return;
			for (int i = startIndex; i < startIndex + length; ++i) {
				Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
			}
		}
		
		protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs) {
			XC2 = ((DoubleProperty)newToken.GetProperty(PropertyNames.XC2)).Value;
			XC1 = ((DoubleProperty)newToken.GetProperty(PropertyNames.XC1)).Value;
			XC0 = ((DoubleProperty)newToken.GetProperty(PropertyNames.XC0)).Value;
			YC2 = ((DoubleProperty)newToken.GetProperty(PropertyNames.YC2)).Value;
			YC1 = ((DoubleProperty)newToken.GetProperty(PropertyNames.YC1)).Value;
			YC0 = ((DoubleProperty)newToken.GetProperty(PropertyNames.YC0)).Value;
			
			base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
		}
		
		/// <summary>
		/// Loops use coordinates relative to the rectangle, so the mapping is computed per
		/// rectangle and not over the whole selection.
		/// </summary>
		private void Render(Surface dst, Surface src, Rectangle rect) {
			Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
			int centerX = (selection.Right - selection.Left) / 2 + selection.Left;
			int centerY = (selection.Bottom - selection.Top) / 2 + selection.Top;
			
			for (int y = 0; y < rect.Height; ++y) {
				if (IsCancelRequested) return;
				for (int x = 0; x < rect.Width; ++x) {
					// Normalises to [0,1) so that the coefficients act in units of the rectangle's
					// size.
					double xxx = (double)x / rect.Width;
					double yyy = (double)y / rect.Height;
					
					xxx = XC2 * (xxx * xxx) + XC1 * xxx + XC0;
					yyy = YC2 * (yyy * yyy) + YC1 * yyy + YC0;
					
					// The cast truncates toward zero, so for example -0.5 of a pixel becomes 0
					// rather than -1.
					long destX = (long)(xxx * rect.Width);
					long destY = (long)(yyy * rect.Height);
					
					// The modulo wraps overshoot back into range. With width 100 and XC1=2, x=60
					// gives 0.6, then 1.2, then 120, then column 20.
					int destXX = (int)(destX % rect.Width);
					int destYY = (int)(destY % rect.Height);
					
					// C# % keeps the sign of the dividend, so negatives are moved up by one width.
					// With XC0=-0.1 and width 100, x=0 gives -10, which becomes 90.
					if (destXX < 0) destXX += rect.Width;
					if (destYY < 0) destYY += rect.Height;
					
					// Both the source lookup and the destination write are shifted back to
					// absolute surface coordinates.
					destXX += rect.Left;
					destYY += rect.Top;
					
					ColorBgra col = src[destXX, destYY];
					
					dst[x + rect.Left, y + rect.Top] = col;
				}
			}
		}
	}
	
	/// <summary>
	/// Rotates each 2x2 pixel block by 180 degrees, swapping diagonal neighbours. It takes no
	/// settings.
	/// </summary>
	[PluginSupportInfo(typeof(PluginSupportInfo), DisplayName="Quad Flip")]
	public class PolyGlitchQuadFlipEffect : PropertyBasedEffect {
		public static Image StaticIcon { get { return null; } }
		public static string StaticName { get { return "Quad Flip"; } }
		public static string SubmenuName { get { return "PolyGlitch"; } }
		
		/// <summary>
		/// The flags omit Configurable, so no configuration dialog is requested.
		/// </summary>
		public PolyGlitchQuadFlipEffect()
			: base(StaticName, StaticIcon, SubmenuName, EffectFlags.SingleThreaded){
			}
		
		protected override PropertyCollection OnCreatePropertyCollection() {
			// Empty, because the flip has no parameters.
			List<Property> props = new List<Property> {
			};

			return new PropertyCollection(props);
		}
		
		protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props) {
			// Change the effect's window title
			props[ControlInfoPropertyNames.WindowTitle].Value = StaticName;
			base.OnCustomizeConfigUIWindowProperties(props);
		}

		protected override void OnRender(Rectangle[] rois, int startIndex, int length) {
			if (length == 0) return;
			for (int i = startIndex; i < startIndex + length; ++i) {
				Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
			}
		}
		
		protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs) {
			base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
		}
		
		private void Render(Surface dst, Surface src, Rectangle rect) {
			Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
			int centerX = (selection.Right - selection.Left) / 2 + selection.Left;
			int centerY = (selection.Bottom - selection.Top) / 2 + selection.Top;

			// Steps by two in both axes. Stopping at Bottom-1 and Right-1 keeps y+1 and x+1 inside
			// the rectangle.
			for (int y = rect.Top; y < rect.Bottom-1; y+=2) {
				if (IsCancelRequested) return;
				for (int x = rect.Left; x < rect.Right-1; x+=2) {
					// Each destination corner takes the opposite corner of the same source block,
					// so top-left gets bottom-right and top-right gets bottom-left.
					dst[x, y] = src[x+1, y+1];
					dst[x+1, y] = src[x, y+1];
					dst[x, y+1] = src[x+1, y];
					dst[x+1, y+1] = src[x, y];
				}
			}
		}
	}
	/// <summary>
	/// Interprets a file's bytes as raw pixel rows in a chosen format and draws them over the
	/// image, starting at a byte offset.
	/// </summary>
	[PluginSupportInfo(typeof(PluginSupportInfo), DisplayName="Render Raw File")]
	public class PolyGlitchRenderFilePlugin : PropertyBasedEffect {
		public static Image StaticIcon { get { return null; } }
		public static string StaticName { get { return "Render Raw File"; } }
		public static string SubmenuName { get { return "PolyGlitch"; } }
		
		/// <summary>
		/// Guards _bmp, which OnSetRenderInfo replaces or disposes and Render reads.
		/// </summary>
		object _bmpLock = new object();
		Bitmap _bmp = null;

		string FileName;

		/// <summary>
		/// Pairs a GDI+ pixel format with its byte size per pixel, which is used to compute row
		/// length and row count.
		/// </summary>
		public struct PixelFormatInfo {
			public System.Drawing.Imaging.PixelFormat PixelFormat;
			public int BytesPerPixel;
			public string Name;
				
			/// <summary>
			/// Returning Name lets the choice list show a readable label for each entry.
			/// </summary>
			public override string ToString() {
				return Name;
			}
		}
		
		PixelFormatInfo PixelFormat;
		int Offset;
		
		/// <summary>
		/// The first entry is the list's default, because the property is created with index 0.
		/// </summary>
		static object[] GetPixelFormats() {
			return new object[] {
				new PixelFormatInfo{ PixelFormat = System.Drawing.Imaging.PixelFormat.Format16bppRgb555, BytesPerPixel = 2, Name = "16bpp R5G5B5" },
				new PixelFormatInfo{ PixelFormat = System.Drawing.Imaging.PixelFormat.Format16bppRgb565, BytesPerPixel = 2, Name = "16bpp R5G6B5" },
				new PixelFormatInfo{ PixelFormat = System.Drawing.Imaging.PixelFormat.Format24bppRgb, BytesPerPixel = 3, Name = "24bpp R8G8B8" },
				new PixelFormatInfo{ PixelFormat = System.Drawing.Imaging.PixelFormat.Format32bppArgb, BytesPerPixel = 4, Name = "32bpp A8R8G8B8" },
				new PixelFormatInfo{ PixelFormat = System.Drawing.Imaging.PixelFormat.Format64bppArgb, BytesPerPixel = 8, Name = "64bpp A16R16G16B16" },
			};
		}
		
		public enum PropertyNames {
			PixelFormat,
			Offset,
			FileName,
		}
		
		public PolyGlitchRenderFilePlugin()
			: base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable | EffectFlags.SingleThreaded) {
			}
		
		protected override ControlInfo OnCreateConfigUI(PropertyCollection props) {
			ControlInfo configUI = CreateDefaultConfigUI(props);

			configUI.SetPropertyControlValue(PropertyNames.FileName, ControlInfoPropertyNames.DisplayName, "File Name");
			configUI.SetPropertyControlValue(PropertyNames.PixelFormat, ControlInfoPropertyNames.DisplayName, "Pixel Format");
			configUI.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.DisplayName, "Offset");
			return configUI;
		}
		
		protected override PropertyCollection OnCreatePropertyCollection() {
			// The byte offset is limited to 0 through 7, and FileName defaults to empty, which
			// means no file.
			List<Property> props = new List<Property> {
				new StringProperty(PropertyNames.FileName, ""),
				new StaticListChoiceProperty(PropertyNames.PixelFormat, GetPixelFormats(), 0),
				new Int32Property(PropertyNames.Offset, 0, 0, 7)
			};

			return new PropertyCollection(props);
		}
		
		protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props) {
			// Change the effect's window title
			props[ControlInfoPropertyNames.WindowTitle].Value = StaticName;
			base.OnCustomizeConfigUIWindowProperties(props);
		}

		protected override void OnRender(Rectangle[] rois, int startIndex, int length) {
			if (length == 0) return;
			for (int i = startIndex; i < startIndex + length; ++i) {
				Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
			}
		}
		
		protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs) {
			// The chosen list value is the PixelFormatInfo instance itself, so it is cast back
			// directly.
			PixelFormat = (PixelFormatInfo)((StaticListChoiceProperty)newToken.GetProperty(PropertyNames.PixelFormat)).Value;
			FileName = ((StringProperty)newToken.GetProperty(PropertyNames.FileName)).Value;
			Offset = ((Int32Property)newToken.GetProperty(PropertyNames.Offset)).Value;
			
			base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
			
			// The bitmap is rebuilt here once per settings change under the lock that Render
			// takes, rather than on every render call.
			lock (_bmpLock) {
				if (!string.IsNullOrEmpty(FileName) && System.IO.File.Exists(FileName)) {
					// Exceptions from opening or reading the file are caught and discarded, so the
					// render uses whatever _bmp holds at that point.
					try {
						using (BinaryReader input = new BinaryReader(new System.IO.FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read))) {
							// Skipping Offset bytes changes how the bytes align into pixels and
							// channels.
							input.BaseStream.Seek(Offset, System.IO.SeekOrigin.Begin);
							var width = dstArgs.Bounds.Width;
							// Gives the number of whole rows the remaining bytes fill at the image
							// width. For example, a 30,005-byte file with Offset 5, width 100 and
							// 3 bytes per pixel gives 30000 / 300 = 100 rows, which is then capped
							// at the image height.
							var height = (int)Math.Max((input.BaseStream.Length - Offset) / ((double)width*(double)PixelFormat.BytesPerPixel), 0);
							height = Math.Min(height, dstArgs.Bounds.Height);
							
							// With fewer bytes than one row, it returns before touching _bmp, so
							// any earlier bitmap stays in use.
							if (height == 0) {
								MessageBox.Show("Error: File too small for selected dimensions and bit depth.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
								return;
							}
							
							// The previous bitmap is disposed before being replaced.
							if (_bmp != null) {
								_bmp.Dispose();
								_bmp = null;
							}
							
							// The bitmap spans the full image, but only the first height rows are
							// locked and filled.
							_bmp = new Bitmap(dstArgs.Bounds.Width, dstArgs.Bounds.Height, PixelFormat.PixelFormat);
							var rect = new Rectangle(0, 0, width, height);
							// Clearing first leaves the rows past the end of the file transparent.
							Graphics.FromImage(_bmp).Clear(Color.Transparent);
							System.Drawing.Imaging.BitmapData bitmapData = _bmp.LockBits(rect, System.Drawing.Imaging.ImageLockMode.WriteOnly, PixelFormat.PixelFormat);
							// Rows are written one byte at a time because Stride can include
							// padding. With width 3 at 3 bytes per pixel, a row is 9 bytes but
							// Stride may be 12, so i=10 lands at 1*12 + 1 = 13.
							for (var i = 0; i < width*height*PixelFormat.BytesPerPixel; i++) {
								Marshal.WriteByte(bitmapData.Scan0, i / (width*PixelFormat.BytesPerPixel) * bitmapData.Stride + i % (width*PixelFormat.BytesPerPixel), input.ReadByte());
							}
							_bmp.UnlockBits(bitmapData);
						}
					}
					catch (Exception) {
					}
				}
				else {
					// When no usable file is named, any old bitmap is dropped, so Render draws
					// nothing.
					if (_bmp != null) {
						_bmp.Dispose();
						_bmp = null;
					}
				}
			}
		}
		
		private void Render(Surface dst, Surface src, Rectangle rect) {
			// Called once per rectangle, but each call copies the whole bitmap, not just rect. The
			// lock keeps _bmp from being swapped or disposed during the copy.
			lock(_bmpLock)
			if (_bmp != null)
				dst.CopyFromGdipBitmap(_bmp, true);
		}
	}
}
