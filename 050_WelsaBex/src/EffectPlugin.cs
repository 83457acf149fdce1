/*
 * A configurable Paint.NET distort effect that moves each pixel by an amount driven by its own
 * intensity, then shades the sampled color by that same intensity. OnSetRenderInfo copies the
 * dialog token into fields and, for any sample source other than the image itself, builds the
 * colorz surface through splash. The host then calls Render over regions. Render only reads the
 * fields and samples either the source or colorz, so that setup must come first.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using PaintDotNet;
using PaintDotNet.Effects;
using System.Threading;

namespace WelsaBex {
	[PluginSupportInfo(typeof(PluginSupportInfo), DisplayName="VallaRex Intensity Warp")]
	public class EffectPlugin : PaintDotNet.Effects.Effect	{
		private double CtrlAmnt;
		private float DtaillAmnt;
		private bool FlipShade;
		private byte SelIdx;
		private int radIdx;
		private ColorBgra ColorMain = ColorBgra.FromBgr(0, 0,0);
		private ColorBgra ColorHigh = ColorBgra.FromBgr(0,0,0);
		private ColorBgra ColorShade = ColorBgra.FromBgr(0,0,0);
		private string texPath = string.Empty;
		/// <summary>
		/// Same size as the source, because splash starts from a clone of it. It stays a plain copy
		/// of the source when the chosen case draws nothing or throws.
		/// </summary>
		private Surface colorz;
		private PointF Shift = new PointF();
		private float zoom = 1.0f;
		/// <summary>
		/// Written by GetImageFromClipboard on its helper thread. When the clipboard holds no image
		/// it is left as is, so an image stored by an earlier call stays in use.
		/// </summary>
		private Image CBoard;
		
		public static string StaticName {
			get {
				return "VallaRex Intensity Warp";
			}
		}
		
		public static System.Drawing.Bitmap StaticImage {
			get {
				return WelsaBex.Properties.Resources.Icon;
			}
		}
		
		public static string StaticSubMenuName {
			get {
				return SubmenuNames.Distort;
			}
		}

		
		public EffectPlugin() : base(StaticName, StaticImage, StaticSubMenuName, EffectFlags.Configurable)
		{
		}

		public override EffectConfigDialog CreateConfigDialog()
		{
			return new EffectPluginConfigDialog();
		}
		
		protected override void OnSetRenderInfo(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs)
		{
			EffectPluginConfigToken token = (EffectPluginConfigToken) parameters;
			CtrlAmnt = token.CtrlAmnt;
			DtaillAmnt = (float)token.DtailAmnt;
			FlipShade = token.FlipShade;
			SelIdx = token.SelIdx;
			ColorMain = token.ColorMain;
			ColorHigh = token.ColorHigh;
			ColorShade = token.ColorShade;
			radIdx = token.radIdx;
			texPath = token.texPath;
			Shift = token.Shift;
			zoom = token.ZoomAmnt;
			// SelIdx 0 samples the source directly, so colorz is built only for other values, and
			// it must exist before Render reads it.
			if (SelIdx >= 1) {
				splash(srcArgs.Surface, SelIdx);
			}
			base.OnSetRenderInfo(parameters, dstArgs, srcArgs);
		}

		private void splash(Surface dst, byte idx) {	
			colorz = dst.Clone();
			switch (idx) {
				case 1: {
	                GraphicsPath Radial_Path = new GraphicsPath();
	                Radial_Path.AddRectangle(colorz.Bounds);
	                
	                PathGradientBrush Radial_Brush = new PathGradientBrush(Radial_Path);
	                // The four surround colors go to the rectangle path's four points in order:
	                // the first two get ColorHigh and the last two ColorShade. The center blends
	                // toward ColorMain.
	                Radial_Brush.SurroundColors = new Color[] { ColorHigh.ToColor(), ColorHigh.ToColor(), ColorShade.ToColor(), ColorShade.ToColor() };
	                Radial_Brush.CenterColor = ColorMain.ToColor();
	                Radial_Brush.WrapMode = WrapMode.Clamp;
					using (Graphics Radial_Graphics = new RenderArgs(colorz).Graphics) {
	                	Radial_Graphics.FillRectangle(Radial_Brush, colorz.Bounds);
					}
	                Radial_Brush.Dispose();
	                Radial_Path.Dispose();
	            } break;
				case 2: {
					using (Graphics g = new RenderArgs(colorz).Graphics) {
						g.DrawImage(WelsaBex.Properties.Resources.lettuce, colorz.Bounds);
					}
				} break;
				case 3: {
					using (Graphics g = new RenderArgs(colorz).Graphics) {
						g.DrawImage(WelsaBex.Properties.Resources.fire, colorz.Bounds);
					}
				} break;
				case 4: {
					using (Graphics g = new RenderArgs(colorz).Graphics) {
						g.DrawImage(WelsaBex.Properties.Resources.silver, colorz.Bounds);
					}
				} break;
				case 5: {
					using (Graphics g = new RenderArgs(colorz).Graphics) {
						g.DrawImage(WelsaBex.Properties.Resources.ice, colorz.Bounds);
					}
				} break;
				case 6: {
					// Windows Forms clipboard access needs a single-threaded apartment, so the
					// read runs on a new STA thread. Join blocks until CBoard has been set.
					try {
						Thread t = new Thread(new ThreadStart(GetImageFromClipboard));
						t.SetApartmentState(ApartmentState.STA);
						t.Start();
						t.Join();
						if (CBoard != null) {
							TextureBrush ClipBrush = new TextureBrush(CBoard);	
							using (Graphics g = new RenderArgs(colorz).Graphics) {
								g.FillRectangle(ClipBrush, colorz.Bounds);
							}
						}
					} catch {}
				} break;
				case 7: {
					try {
						Thread t = new Thread(new ThreadStart(GetImageFromClipboard));
						t.SetApartmentState(ApartmentState.STA);
						t.Start();
						t.Join();
						if (CBoard != null) {
							using (Graphics g = new RenderArgs(colorz).Graphics) {
								g.DrawImage(CBoard, colorz.Bounds);
							}
						}
					} catch {}
				} break;
				case 8: { //seamless texture
					try {
						// TextureBrush tiles the file at its native size, whereas case 9 stretches
						// it over the bounds. A load failure is swallowed and leaves the clone.
						Image texture = new Bitmap(texPath);
						TextureBrush ClipBrush = new TextureBrush(texture);	
						using (Graphics g = new RenderArgs(colorz).Graphics) {
							g.FillRectangle(ClipBrush, colorz.Bounds);
						}
					} catch {}
				} break;
				case 9: { //non-seamless texture
					try {
						var texture = new Bitmap(texPath);
						using (Graphics g = new RenderArgs(colorz).Graphics) {
							g.DrawImage(texture, colorz.Bounds);
						}
					} catch {}
				} break;			
			}
		}
		
		public void GetImageFromClipboard() {
			try	{
				if (System.Windows.Forms.Clipboard.ContainsImage()) {
					   CBoard = System.Windows.Forms.Clipboard.GetImage();
				}
			}
			catch (Exception){}
		}

		public override void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length)
		{
			// Renders rois[startIndex] through rois[startIndex + length - 1] in order.
			if (length == 0) return;
			for (int i = startIndex; i < (startIndex + length); ++i)
			{
				Render(dstArgs.Surface, srcArgs.Surface, rois[i]);
			}
		}
		
		void Render(Surface dst, Surface src, Rectangle rect)	
		{
			var srcRect = src.Bounds;
			// The width is halved with integer division before it becomes a float. A
			// 101-pixel-wide image at Left 0 gives a center of 50.
			float center_x = ((srcRect.Right - srcRect.Left) / 2) + srcRect.Left;
			float center_y = ((srcRect.Bottom - srcRect.Top) / 2) + srcRect.Top;
			
			for (int y = rect.Top; y < rect.Bottom; ++y)            
			{
				if (IsCancelRequested) return;
				for (int x = rect.Left; x < rect.Right; ++x)
				{
					float adj_x = (x - center_x) / zoom;
					float adj_y = (y - center_y) / zoom;
					// Reduces to height divided by width, used to trade x and y scale in the
					// rotated offsets below.
					float aspect = ((center_y + center_y) / (center_x + center_x));
					float center_shift_x = (adj_y * aspect) - center_x * Shift.Y;
					float center_shift_y = (adj_x / aspect) - center_y * Shift.X;
					float center_shift_dest_x = -1 * center_shift_y;
					float center_shift_dest_y = -1 * center_shift_x;
					float control = (float)CtrlAmnt; 
					// FlipShade chooses whether dark (ref 1) or bright (ref 0) pixels count as the
					// full amount in total.
					double ref_point = FlipShade ? 0 : 1; 
					
					var color = src.GetBilinearSample((float)x, (float)y);
					var colorAlpha = color.A;
					float gray = (float)color.GetIntensity();
					// Intensity is treated as a 0–1 fraction here. A square root lifts midtones
					// (0.25 becomes 0.5), while squaring lowers them (0.5 becomes 0.25).
					if (radIdx == 1) {
						gray = (float)Math.Sqrt(gray);
					} else if (radIdx == 2) {
						gray = gray * gray;
					}

					float total = (float) Math.Abs(ref_point - gray);
					// This simplifies to center_x + center_shift_y * (1 - 2 * total). With zoom 1,
					// a square image and zero Shift, total 0 gives x itself, total 1 mirrors x
					// about the center, and total 0.5 pins the sample to the center.
					float x_offset = center_shift_dest_x * total + center_shift_y - center_shift_y * total + center_x;
					float y_offset = center_shift_dest_y * total + center_shift_x - center_shift_x * total + center_y;

					//texture shift
					x_offset = (x_offset) * control + x - x * control;
					y_offset = (y_offset) * control + y - y * control;
					if (SelIdx == 0) {
						color = src.GetBilinearSampleClamped(x_offset, y_offset);
					} else {
						color = colorz.GetBilinearSampleClamped(x_offset, y_offset);
					}
					float red = (color.R) * gray;
					float green = (color.G) * gray;
					float blue = (color.B) *  gray;
					// Blends between the unshaded sample (DtaillAmnt 0) and the sample multiplied
					// by intensity (DtaillAmnt 1).
					red = red * DtaillAmnt + color.R - color.R * DtaillAmnt;
					green = green * DtaillAmnt + color.G - color.G * DtaillAmnt;
					blue = blue * DtaillAmnt + color.B - color.B * DtaillAmnt;
					// Alpha comes from the original pixel, not from the warped sample. The byte
					// casts truncate the fractional part of each channel.
					dst[x, y] = ColorBgra.FromBgra((byte)blue, (byte)green, (byte)red, colorAlpha);
					
				}
			}
		}
	}
}
