/*
 * Draws concentric outline rings that spread from an epicenter, where each ring follows how close
 * pixel colors are to the epicenter's color. EffectPluginConfigToken carries the dialog's
 * settings. OnSetRenderInfo copies those settings into fields and runs myRender once, and myRender
 * does all the drawing. myRender clears the destination to the background color and shrinks the
 * source when previewing. It then calls seekout for each threshold from Offset toward Magnitude in
 * Frequency steps; seekout flood-fills similar pixels and stamps dots on the fill's edge into a
 * transparent bitmap. Each bitmap is scaled back up and composited over the destination inside the
 * selection.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using PaintDotNet;
using PaintDotNet.Effects;
using GardaTor.Properties;
using MyHSVUtil;
using Pelbebex;
using RalveLia;

namespace GardaTor
{
	public class EffectPluginConfigToken : EffectConfigToken
	{
		public PointF Epicenter { get; set; }
		public int Magnitude { get; set; }
		public int Offset { get; set; }
		public int Frequency { get; set; }
		public double LineWidth { get; set; }
		public bool Keep { get; set; }
		public Color BGColor { get; set; }
		public Color StartColor { get; set; }
		public Color EndColor { get; set; }
		public bool RealColor { get; set; }
		public bool Border { get; set; }
		public double Hue { get; set; }
		public double Sat { get; set; }
		public double Val { get; set; }
		public bool Preview { get; set; }
	    public bool Smooth { get; set; }
		
		public EffectPluginConfigToken(PointF epicenter, int mag, int offs, int freq, double lwidth, bool keep, Color bg, Color sc, Color ec, bool real, bool border, double hue, double sat, double val, bool prev, bool smooth)
		{
			Epicenter = epicenter;
			Magnitude = mag;
			Offset = offs;
			Frequency = freq;
			LineWidth = lwidth;
			Keep = keep;
			BGColor = bg;
			StartColor = sc;
			EndColor = ec;
			RealColor = real;
			Border = border;
			Hue = hue;
			Sat = sat;
			Val = val;
			Preview = prev;
			Smooth = smooth;
		}
		
		protected EffectPluginConfigToken(EffectPluginConfigToken copyMe) : base(copyMe)
		{
			this.Epicenter = copyMe.Epicenter;
			this.Magnitude = copyMe.Magnitude;
			this.Offset = copyMe.Offset;
			this.Frequency = copyMe.Frequency;
			this.LineWidth = copyMe.LineWidth;
			this.Keep = copyMe.Keep;
			this.BGColor = copyMe.BGColor;
			this.StartColor = copyMe.StartColor;
			this.EndColor = copyMe.EndColor;
			this.RealColor = copyMe.RealColor;
			this.Border = copyMe.Border;
			this.Hue = copyMe.Hue;
			this.Sat = copyMe.Sat;
			this.Val = copyMe.Val;
			this.Preview = copyMe.Preview;
			this.Smooth = copyMe.Smooth;
		}

		/// <summary>
		/// Cloning goes through the copy constructor, and every property is a value type, so the
		/// clone shares no state with the original.
		/// </summary>
		public override object Clone()
		{
			return new EffectPluginConfigToken(this);
		}
	}
	[PluginSupportInfo(typeof(PluginSupportInfo), DisplayName="TR's Color Waves")]
	public class EffectPlugin : Effect
	{
		public static string StaticName
		{
			get
			{
				return "TR's Color Waves";
			}
		}
		
		public static Bitmap StaticImage
		{
			get
			{
				return Resources.Icon;
			}
		}

		public static string StaticSubMenuName
		{
			get
			{
				return SubmenuNames.Artistic;
			}
		}

		/// <summary>
		/// These defaults hold only until OnSetRenderInfo overwrites every one of them from the
		/// token.
		/// </summary>
		private PointF Epicenter = new PointF(0.5f,0.5f);
		private int Magnitude = 20;
		private int Offset;
		private int Frequency = 20;
		private double LineWidth = 1;
		private Color BGColor = Color.Black;
		private Color sColor = Color.Black;
		private Color eColor = Color.Black;
		private bool RealColor = true;
		private bool Border = true;
		private double _hue;
		private double _sat;
		private double _val;
		private bool _preview;
	    private bool _smooth = true;
		public EffectPlugin()
            : base(StaticName, StaticImage, StaticSubMenuName, EffectFlags.Configurable)
		{
		}
		
		public override EffectConfigDialog CreateConfigDialog()
		{
			return new EffectPluginConfigDialog();
		}

		/// <summary>
		/// Drawing happens here rather than in Render. The settings are copied first because
		/// myRender and seekout read the fields, and the whole image is drawn before the base call.
		/// </summary>
		protected override void OnSetRenderInfo(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs)
		{
			EffectPluginConfigToken token = (EffectPluginConfigToken)parameters;
			Epicenter = token.Epicenter;
			Magnitude = token.Magnitude;
			Offset = token.Offset;
			Frequency = token.Frequency;
			LineWidth = token.LineWidth;
			BGColor = token.BGColor;
			sColor = token.StartColor;
			eColor = token.EndColor;
			RealColor = token.RealColor;
			Border = token.Border;
			this._hue = token.Hue;
			this._sat = token.Sat;
			this._val = token.Val;
			_preview = token.Preview;
		    _smooth = token.Smooth;
				myRender(dstArgs.Surface, srcArgs.Surface);
		    base.OnSetRenderInfo(parameters, dstArgs, srcArgs);
			
		}

		protected override void OnDispose(bool disposing)
		{
			base.OnDispose(disposing);
		}
		
		/// <summary>
		/// Stack-based flood fill from pt over pixels whose Euclidean RGB distance to target is
		/// below similar. Filled pixels are marked 1 in map so each one is expanded once. A pixel
		/// that fails the test stays unmarked and gets an Lwidth-sized dot in outline, so it can be
		/// stamped again if it is reached from another neighbor.
		/// </summary>
		private void seekout(Point pt,Color target,int similar,ref byte[,] map, ref Bitmap outline, ref Bitmap src,float Lwidth,Color Ccolor,bool hiflag,bool smooth)
		{
			if (this.IsCancelRequested) return;
			Stack<Point> stac = new Stack<Point>();
			// Contains excludes the right and bottom edges, so with width W-1 points run over x
			// 0..W-2 and y 0..H-2. The last column and row are never visited.
			Rectangle cliprectangle = new Rectangle(0,0,src.Width-1,src.Height-1);
			stac.Push(pt);
			while(stac.Count>0)
			{
				if (this.IsCancelRequested) return;
				Point point = stac.Pop();
				if (cliprectangle.Contains(point) && map[point.X,point.Y]==0)
				{
					Color curcolor = src.GetPixel(point.X,point.Y);
					double diff = Math.Sqrt(Math.Pow(curcolor.R - target.R,2) +
					                        Math.Pow(curcolor.G - target.G,2) +
					                        Math.Pow(curcolor.B - target.B,2));
					// The HSV shift is added and then clamped to [0,1]. Hue is clamped like the
					// others rather than wrapped.
					HSVColor hsv = ZenroRix.RGBtoHSV(curcolor, 0);
					hsv.Hue += _hue;
					hsv.Sat += _sat;
					hsv.Value += _val;
					hsv.Hue = hsv.Hue > 1.0 ? 1.0 : (hsv.Hue < 0.0 ? 0.0 : hsv.Hue);
					hsv.Sat = hsv.Sat > 1.0 ? 1.0 : (hsv.Sat < 0.0 ? 0.0 : hsv.Sat);
					hsv.Value = hsv.Value > 1.0 ? 1.0 : (hsv.Value < 0.0 ? 0.0 : hsv.Value);
					// With RealColor the dot takes the pixel's own shifted color, computed before
					// the similarity test so a boundary pixel uses its own color. The border ring
					// (hiflag) keeps the passed color instead.
					if (RealColor && !hiflag)
						Ccolor = ZenroRix.HSVtoRGB(curcolor.A,hsv.Hue,hsv.Sat,hsv.Value);
					if (diff < similar)
					{
						map[point.X,point.Y] = 1;
						// Starting from (x,y), the offsets push (x+1,y), (x,y+1), (x-1,y) and
						// (x,y-1) in turn.
						point.Offset(1,0);
						stac.Push(point);
						point.Offset(-1,1);
						stac.Push(point);
						point.Offset(-1,-1);
						stac.Push(point);
						point.Offset(1, -1);
						stac.Push(point);
					}
					else
					{
						using (Graphics g = Graphics.FromImage(outline))
						{
						    // Each dot's top-left corner sits on the pixel, so it extends Lwidth
						    // right and down. smooth picks an antialiased circle over a hard
						    // square.
						    if (smooth)
						    {
						        g.SmoothingMode = SmoothingMode.AntiAlias;
						        g.CompositingQuality = CompositingQuality.HighQuality;
						        g.FillEllipse(new SolidBrush(Ccolor), point.X, point.Y, Lwidth, Lwidth);
						    }
						    else
						    {
						        g.SmoothingMode = SmoothingMode.None;
						        g.CompositingQuality = CompositingQuality.HighSpeed;
						        g.FillRectangle(new SolidBrush(Ccolor), point.X, point.Y, Lwidth, Lwidth);  
						    }
							
						}
					}
				}
			}
			stac.Clear();
			// A full garbage collection runs after every fill, which is once per ring.
			GC.Collect();
		}
		private void fastRender(Surface dst, Surface src){
			Rectangle area = this.EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
			for (int y1 = area.Top; y1 < area.Bottom; y1++)
			{
				if (this.IsCancelRequested) return;
				for (int x = area.Left; x < area.Right; x++)
				{
					dst[x,y1] = dst[x,y1];
				}
			}
		}
		private void myRender(Surface dst, Surface src){;
			Rectangle area = this.EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
			// The width is halved as an integer before scaling. For example, an 800-pixel width
			// with Epicenter.X 0.5 gives epiX 200, which is then clamped into the image.
			float width = src.Width / 2;
			float height = src.Height / 2;
			ColorBgra pcolor = this.EnvironmentParameters.PrimaryColor;
			dst.Clear(ColorBgra.FromColor(BGColor));
			int ratio = 1;
			// Preview shrinks the working bitmap by floor(width/400); for example, 1200 pixels
			// gives 3. Widths under 800, or no preview, give 1.
			if (this._preview)
				ratio = (int)Math.Floor(src.Width/400d);
			ratio = ratio < 1 ? 1 : ratio;
			Bitmap PreProcess = new Bitmap(src.Width/ratio,src.Height/ratio);
			using (Graphics g = Graphics.FromImage(PreProcess))
			{
				g.DrawImage(src.CreateAliasedBitmap(), 0, 0, PreProcess.Width, PreProcess.Height);
			}
			{
				int epiX = (int)(width*Epicenter.X);
				epiX = epiX < 0 ? 0 : (epiX >= src.Width ? src.Width-1 : epiX);
				{
					int epiY = (int)(height*Epicenter.Y);
					epiY = epiY < 0 ? 0 : (epiY >= src.Height ? src.Height-1 : epiY);
					{
						// The reference color is sampled from the full-size source, while the fill
						// compares against the scaled copy starting at epiX/ratio, epiY/ratio.
						Color StartColor = (Color)src[epiX,epiY];
						{
							byte[,] colormap = new byte[PreProcess.Width,PreProcess.Height];
							{
								Bitmap outline = new Bitmap(PreProcess.Width,PreProcess.Height);
								// Each pass raises the similarity threshold i, so later rings
								// reach further. If Magnitude is not above Offset, no pass runs
								// and only the background remains.
								for (int i = this.Offset; i < Magnitude; i+= Frequency)
								{
									if (this.IsCancelRequested) return;
									// The map is cleared so every ring floods from the epicenter
									// afresh instead of continuing the previous fill.
									Array.Clear(colormap, 0, colormap.Length);
									Bitmap bit_map = new Bitmap(PreProcess.Width,PreProcess.Height);
									
									// This is the ring's position between first and last. For
									// example, Offset 0, Magnitude 20 and Frequency 5 give 0,
									// 0.25, 0.5 and 0.75, which blend sColor toward eColor.
									double magRatio = (double)(i-Offset)/(Magnitude-Offset);
									magRatio = magRatio > 1 ? 1 : magRatio;
									Color bd = colormix(sColor,eColor,magRatio);
									// With Border set, rings at 0.9 or more use eColor and skip
									// the RealColor path in seekout.
									bool hid = magRatio >= 0.9 && Border;
									if (hid) bd = eColor;
									int tx,ty;
									tx = (epiX + PreProcess.Width)/2;
									ty = (epiY + PreProcess.Height)/2;
									this.seekout(new Point(epiX/ratio,epiY/ratio),StartColor,i,ref colormap,ref bit_map,ref PreProcess,(float)LineWidth,bd,hid,_smooth);
									PdnRegion reg = EnvironmentParameters.GetSelection(src.Bounds);
									// Each transparent ring bitmap is stretched to the full
									// destination and drawn SourceOver, clipped to the selection.
									// Rings therefore pile up over the background and over earlier
									// rings.
									using (Graphics g = new RenderArgs(dst).Graphics)
	                				{
	                					using (Region r = new Region(reg.GetRegionData()))
	                					{
	                						g.SetClip(r, CombineMode.Replace);
	                					}
	                					g.CompositingMode = CompositingMode.SourceOver;
	                					g.DrawImage(bit_map, new Rectangle(0, 0, dst.Width, dst.Height),
	                					            new Rectangle(0, 0, bit_map.Width, PreProcess.Height),
	                					            GraphicsUnit.Pixel);
	                				}
									// The arithmetic is done on integers before the conversion.
									// The value goes to passClass.ThreadID and is reset to 0 after
									// the loop.
									double progress = i*100/441;
									passClass.ThreadID = (int)progress;
								}
							}
						}
					}
				}
			}
			passClass.ThreadID = 0;
		}
		/// <summary>
		/// Blends each channel linearly as c1 + (c2 - c1) * i, alpha included, and truncates to
		/// int. For example, channels 0 and 255 at i 0.25 give 63.
		/// </summary>
		private Color colormix(Color c1, Color c2,double i)
		{
			double b,g,r,a;
			b = c2.B * i + c1.B - c1.B * i;
			r = c2.R * i + c1.R - c1.R * i;
			g = c2.G * i + c1.G - c1.G * i;
			a = c2.A * i + c1.A - c1.A * i;
			Color res = Color.FromArgb((int)a,(int)r,(int)g,(int)b);
			return res;
		}
		/// <summary>
		/// Does nothing; the whole image is already drawn in OnSetRenderInfo, so the host's
		/// rectangles are ignored.
		/// </summary>
		public override void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length)
		{
		}
	}
}
