/*
 * Holds every setting of the text effect and turns them into drawing. GetTextPath lays the text
 * out as one GraphicsPath, transforms it about the rectangle's centre, then moves each point for a
 * warp or a circle. DrawLayers paints that path in a fixed order so later layers cover earlier
 * ones, and Draw wraps it in a layer bitmap when Opacity is below 100. Save and Open turn the
 * settings, without the text, into one ';' string and back, and Clone copies through them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Globalization;

namespace Velnefen
{
	/// <summary>
	/// The text engine: styled text drawn into a layout rectangle. The glyphs become one path
	/// that is transformed (stretch, shear, flip, angle), warped or bent round a circle, then
	/// painted in layers: background, shadow, 3D extrusion, outline, fill and border.
	/// </summary>
	public class TextTool : Filter
	{
		/// <summary>
		/// Left out of Save, so Clone copies it on its own.
		/// </summary>
		public string Text;
		public string FamilyName;
		public int TextSize;
		public bool Bold, Italic, Underline, Strikeout, Vertical;
		public StringAlignment Alignment;
		/// <summary>Percent 0..100, the index of the opacity list.</summary>
		public int Opacity;
		public Color ForeColor, BackColor;
		public bool Solid;
		public HatchStyle FillStyle;
		public bool Fill;

		public bool Outline;
		public Color OutlineColor;

		public bool Border;
		public float BorderWidth;
		public DashStyle BorderDashStyle;
		public Color BorderColor;
		public bool RoundEdge;
		public bool UseBorderGradient;
		public MCGradient borderGradient;

		public bool Background;
		public Color BackgroundColor;
		public bool UseBGGradient;
		public MCGradient bgGradient;

		public bool DropShadow;
		public Color ShadowColor;
		public int ShadowX, ShadowY;
		/// <summary>Percent 0..100.</summary>
		public int ShadowOpacity;

		public bool D3Effect;
		public Color D3Color;
		public int D3Size;
		/// <summary>0 top left, 1 top right, 2 bottom right, 3 bottom left, 4 left, 5 right, 6 top, 7 bottom.</summary>
		public int D3Direction;

		public WarpType WarpType;
		/// <summary>Percent 0..100.</summary>
		public int WarpStrength;

		public bool Stretch;
		public int StretchX, StretchY;
		public bool Shear;
		public int ShearX, ShearY;
		public bool FlipX, FlipY;
		public float Angle;

		/// <summary>
		/// Bend reads only Hol of these two flags; Circular text without Hol is bent with its top
		/// outward.
		/// </summary>
		public bool Circular, Bol, Hol;
		public float StartAngle;

		public bool UseGradient;
		public MCGradient mcGradient;
		public bool UseImage;
		public string Image;

		public bool Dingbats;
		/// <summary>
		/// Not saved. Clone shares the same collection, and GetFontFamily searches it only when
		/// Dingbats is on.
		/// </summary>
		public PrivateFontCollection privateFontCollection;

		public TextTool()
		{
			effectType = EffectType.Text;
			Init();
		}

		/// <summary>
		/// Restores the defaults and replaces the three gradients with new MCGradient objects, so
		/// earlier values are lost.
		/// </summary>
		public override void Init()
		{
			Text = "Text";
			FamilyName = "";
			TextSize = 100;
			Bold = Italic = Underline = Strikeout = Vertical = false;
			Alignment = StringAlignment.Center;
			Opacity = 100;
			ForeColor = Color.Black;
			BackColor = Color.White;
			Solid = true;
			FillStyle = HatchStyle.Horizontal;
			Fill = true;
			Outline = false;
			OutlineColor = Color.White;
			Border = false;
			BorderWidth = 2;
			BorderDashStyle = DashStyle.Solid;
			BorderColor = Color.Black;
			RoundEdge = true;
			UseBorderGradient = false;
			borderGradient = new MCGradient();
			Background = false;
			BackgroundColor = Color.White;
			UseBGGradient = false;
			bgGradient = new MCGradient();
			DropShadow = false;
			ShadowColor = Color.Black;
			ShadowX = ShadowY = 5;
			ShadowOpacity = 50;
			D3Effect = false;
			D3Color = Color.Gray;
			D3Size = 5;
			D3Direction = 2;
			WarpType = WarpType.None;
			WarpStrength = 50;
			Stretch = Shear = FlipX = FlipY = false;
			StretchX = StretchY = 100;
			ShearX = ShearY = 0;
			Angle = 0;
			Circular = Bol = Hol = false;
			StartAngle = 180;
			UseGradient = false;
			mcGradient = new MCGradient();
			UseImage = false;
			Image = "";
			Dingbats = false;
		}

		public override IFilter Clone()
		{
			TextTool textTool = new TextTool();
			// Clone round-trips the settings through Save and Open, so it copies exactly what the
			// string holds; the text and the font collection are added afterwards.
			textTool.Open(Save());
			textTool.Text = Text;
			textTool.privateFontCollection = privateFontCollection;
			return textTool;
		}

		/// <summary>
		/// An empty text gets the default word, so a tool that is switched on always shows something.
		/// </summary>
		public void SetText()
		{
			if (string.IsNullOrEmpty(Text))
				Text = "Text";
		}

		public FontFamily GetFontFamily(string name)
		{
			// With Dingbats on, a family of exactly that name in the private collection wins;
			// otherwise, or when none matches, the system family is used.
			if (Dingbats && privateFontCollection != null)
			{
				foreach (FontFamily family in privateFontCollection.Families)
					if (family.Name == name)
						return family;
			}
			return SystemLayer.Fonts.GetFontFamily(name);
		}

		#region ==== Save / Open ================

		/// <summary>
		/// All settings but the text (which is stored on its own), joined by ';'; the gradients
		/// are their own '$' strings. Open reads them back in the same order.
		/// </summary>
		public override string Save()
		{
			// Writes exactly 56 fields in a fixed order that Open must mirror. Numbers use the
			// invariant culture and bools their True/False text, so a string saved under one
			// locale opens under another. Example: Angle 12.5 is stored as 12.50.
			FilterIO fio = new FilterIO();
			string s = fio.SEPERATOR;
			CultureInfo ci = CultureInfo.InvariantCulture;
			return string.Join(s, new string[] {
				FamilyName, TextSize.ToString(ci), Bold.ToString(), Italic.ToString(), Underline.ToString(), Strikeout.ToString(), Vertical.ToString(),
				((int)Alignment).ToString(ci), Opacity.ToString(ci), fio.SaveColor1(ForeColor), fio.SaveColor1(BackColor), Solid.ToString(), ((int)FillStyle).ToString(ci), Fill.ToString(),
				Outline.ToString(), fio.SaveColor1(OutlineColor),
				Border.ToString(), fio.SaveFloat1(BorderWidth, 2), ((int)BorderDashStyle).ToString(ci), fio.SaveColor1(BorderColor), RoundEdge.ToString(), UseBorderGradient.ToString(), borderGradient.Save(),
				Background.ToString(), fio.SaveColor1(BackgroundColor), UseBGGradient.ToString(), bgGradient.Save(),
				DropShadow.ToString(), fio.SaveColor1(ShadowColor), ShadowX.ToString(ci), ShadowY.ToString(ci), ShadowOpacity.ToString(ci),
				D3Effect.ToString(), fio.SaveColor1(D3Color), D3Size.ToString(ci), D3Direction.ToString(ci),
				((int)WarpType).ToString(ci), WarpStrength.ToString(ci),
				Stretch.ToString(), StretchX.ToString(ci), StretchY.ToString(ci), Shear.ToString(), ShearX.ToString(ci), ShearY.ToString(ci), FlipX.ToString(), FlipY.ToString(), fio.SaveFloat1(Angle, 2),
				Circular.ToString(), Bol.ToString(), Hol.ToString(), fio.SaveFloat1(StartAngle, 2),
				UseGradient.ToString(), mcGradient.Save(), UseImage.ToString(), Image, Dingbats.ToString() });
		}

		public override void Open(string file)
		{
			// Reads by position. Too few parts throws an index error and a bad number throws a
			// format error, and fields read before the failure keep their new values. The text is
			// not touched.
			string[] s = FilterIO.Split(file);
			int i = 0;
			CultureInfo ci = CultureInfo.InvariantCulture;
			FamilyName = s[i++]; TextSize = int.Parse(s[i++], ci); Bold = bool.Parse(s[i++]); Italic = bool.Parse(s[i++]); Underline = bool.Parse(s[i++]); Strikeout = bool.Parse(s[i++]); Vertical = bool.Parse(s[i++]);
			Alignment = (StringAlignment)int.Parse(s[i++], ci); Opacity = int.Parse(s[i++], ci); ForeColor = FilterIO.StringToColor(s[i++]); BackColor = FilterIO.StringToColor(s[i++]); Solid = bool.Parse(s[i++]); FillStyle = (HatchStyle)int.Parse(s[i++], ci); Fill = bool.Parse(s[i++]);
			Outline = bool.Parse(s[i++]); OutlineColor = FilterIO.StringToColor(s[i++]);
			Border = bool.Parse(s[i++]); BorderWidth = float.Parse(s[i++], ci); BorderDashStyle = (DashStyle)int.Parse(s[i++], ci); BorderColor = FilterIO.StringToColor(s[i++]); RoundEdge = bool.Parse(s[i++]); UseBorderGradient = bool.Parse(s[i++]); borderGradient.Open(s[i++]);
			Background = bool.Parse(s[i++]); BackgroundColor = FilterIO.StringToColor(s[i++]); UseBGGradient = bool.Parse(s[i++]); bgGradient.Open(s[i++]);
			DropShadow = bool.Parse(s[i++]); ShadowColor = FilterIO.StringToColor(s[i++]); ShadowX = int.Parse(s[i++], ci); ShadowY = int.Parse(s[i++], ci); ShadowOpacity = int.Parse(s[i++], ci);
			D3Effect = bool.Parse(s[i++]); D3Color = FilterIO.StringToColor(s[i++]); D3Size = int.Parse(s[i++], ci); D3Direction = int.Parse(s[i++], ci);
			WarpType = (WarpType)int.Parse(s[i++], ci); WarpStrength = int.Parse(s[i++], ci);
			Stretch = bool.Parse(s[i++]); StretchX = int.Parse(s[i++], ci); StretchY = int.Parse(s[i++], ci); Shear = bool.Parse(s[i++]); ShearX = int.Parse(s[i++], ci); ShearY = int.Parse(s[i++], ci); FlipX = bool.Parse(s[i++]); FlipY = bool.Parse(s[i++]); Angle = float.Parse(s[i++], ci);
			Circular = bool.Parse(s[i++]); Bol = bool.Parse(s[i++]); Hol = bool.Parse(s[i++]); StartAngle = float.Parse(s[i++], ci);
			UseGradient = bool.Parse(s[i++]); mcGradient.Open(s[i++]); UseImage = bool.Parse(s[i++]); Image = s[i++]; Dingbats = bool.Parse(s[i++]);
		}

		#endregion

		#region ==== Draw ================

		/// <summary>
		/// Draws the text into layoutRectangle. Below full opacity the text is drawn into a layer
		/// first and laid on with Opacity percent alpha. rotationAngle adds to Angle.
		/// </summary>
		public override void Draw(Graphics g, RectangleF layoutRectangle, GraphicsPath layoutGraphicsPath, float rotationAngle)
		{
			// Null or empty text, or a rectangle with no area, draws nothing, not even the
			// background.
			if (string.IsNullOrEmpty(Text) || layoutRectangle.Width <= 0 || layoutRectangle.Height <= 0)
				return;

			if (Opacity >= 100)
			{
				DrawLayers(g, layoutRectangle, rotationAngle);
				return;
			}
			// The layer covers the visible clip area of g, and the translation makes its pixel
			// (0,0) the point (vb.X, vb.Y). Example: clip bounds 10, 20, 300×200 give a 300×200
			// layer laid back at (10,20). Applying Opacity to the finished layer keeps the shadow,
			// extrusion and fill from showing through one another.
			RectangleF vb = g.VisibleClipBounds;
			using (Bitmap layer = MyImage.NewImage(g, (int)Math.Ceiling(vb.Width), (int)Math.Ceiling(vb.Height)))
			{
				using (Graphics lg = Graphics.FromImage(layer))
				{
					lg.TranslateTransform(-vb.X, -vb.Y);
					DrawLayers(lg, layoutRectangle, rotationAngle);
				}
				g.DrawImage(layer, new Rectangle((int)vb.X, (int)vb.Y, layer.Width, layer.Height), 0, 0, layer.Width, layer.Height, GraphicsUnit.Pixel, Util.GetImageAttributes(Opacity));
			}
		}

		private void DrawLayers(Graphics g, RectangleF rect, float rotationAngle)
		{
			g.SmoothingMode = SmoothingMode.AntiAlias;

			// Fills the whole layout rectangle, not just the glyphs, and is painted first so every
			// other layer lies on it.
			if (Background)
			{
				using (Brush brush = UseBGGradient ? bgGradient.GetGradientBrush(rect) : new SolidBrush(BackgroundColor))
					g.FillRectangle(brush, rect);
			}

			using (GraphicsPath path = GetTextPath(rect, rotationAngle))
			{
				RectangleF bounds = path.GetBounds();
				if (bounds.Width <= 0 || bounds.Height <= 0)
					return;

				if (DropShadow)
				{
					using (GraphicsPath shadow = (GraphicsPath)path.Clone())
					using (Brush brush = new SolidBrush(Color.FromArgb(Util.GetAlpha(ShadowOpacity), ShadowColor)))
					{
						// The shadow is the same path moved by ShadowX, ShadowY, with its alpha
						// taken from ShadowOpacity through Util.GetAlpha.
						shadow.Transform(new Matrix(1, 0, 0, 1, ShadowX, ShadowY));
						g.FillPath(brush, shadow);
					}
				}

				if (D3Effect)
				{
					// Unit steps per D3Direction, in the order of the field's comment; the index
					// is clamped to 0..7 so any stored value stays in range.
					int[] dx = { -1, 1, 1, -1, -1, 1, 0, 0 };
					int[] dy = { -1, -1, 1, 1, 0, 0, -1, 1 };
					int d = Math.Max(0, Math.Min(7, D3Direction));
					using (Brush brush = new SolidBrush(D3Color))
					{
						// Copies are filled from farthest to nearest, so nearer ones cover farther
						// ones, and the fill later covers offset 0. Example: direction 2 with size
						// 5 fills offsets (5,5), (4,4) … (1,1). A size of 0 or less draws none.
						for (int i = D3Size; i > 0; i--)
						{
							using (GraphicsPath step = (GraphicsPath)path.Clone())
							{
								step.Transform(new Matrix(1, 0, 0, 1, dx[d] * i, dy[d] * i));
								g.FillPath(brush, step);
							}
						}
					}
				}

				if (Outline)
				{
					// The pen is centred on the glyph edges and drawn before the fill, so the fill
					// hides its inner half. Its width is TextSize/10 but at least 2, e.g. 10 for
					// size 100.
					using (Pen pen = new Pen(OutlineColor, Math.Max(2f, TextSize / 10f)))
					{
						pen.LineJoin = LineJoin.Round;
						g.DrawPath(pen, path);
					}
				}

				if (Fill)
				{
					// The brush is fitted to the glyph bounds, so a gradient or texture spans the
					// text rather than the layout rectangle.
					using (Brush brush = GetFillBrush(bounds))
						g.FillPath(brush, path);
				}

				if (Border)
				{
					// Drawn last so it stays on top of the fill and the outline.
					using (Brush brush = UseBorderGradient ? borderGradient.GetGradientBrush(bounds) : new SolidBrush(BorderColor))
					using (Pen pen = new Pen(brush, BorderWidth))
					{
						pen.DashStyle = BorderDashStyle;
						pen.LineJoin = RoundEdge ? LineJoin.Round : LineJoin.Miter;
						g.DrawPath(pen, path);
					}
				}
			}
		}

		/// <summary>
		/// A texture image wins over a gradient, a gradient over the solid or hatched colour.
		/// </summary>
		private Brush GetFillBrush(RectangleF bounds)
		{
			// An unset or missing image file falls through to the gradient or colour instead of
			// failing.
			if (UseImage && !string.IsNullOrEmpty(Image) && System.IO.File.Exists(Image))
			{
				using (Bitmap bm = new Bitmap(Image))
				{
					TextureBrush brush = new TextureBrush(bm);
					brush.TranslateTransform(bounds.X, bounds.Y);
					return brush;
				}
			}
			if (UseGradient)
				return mcGradient.GetGradientBrush(bounds);
			if (Solid)
				return new SolidBrush(ForeColor);
			return new HatchBrush(FillStyle, ForeColor, BackColor);
		}

		private FontStyle GetFontStyle()
		{
			FontStyle style = FontStyle.Regular;
			if (Bold) style |= FontStyle.Bold;
			if (Italic) style |= FontStyle.Italic;
			if (Underline) style |= FontStyle.Underline;
			if (Strikeout) style |= FontStyle.Strikeout;
			return style;
		}

		/// <summary>
		/// The glyph path in the rectangle, then stretched, sheared, flipped and turned about the
		/// rectangle's centre, then warped or bent round a circle.
		/// </summary>
		public GraphicsPath GetTextPath(RectangleF rect, float rotationAngle)
		{
			FontFamily family = GetFontFamily(FamilyName);
			FontStyle style = GetFontStyle();
			// When the combined style is missing from the family, all four style flags are dropped
			// together.
			if (!family.IsStyleAvailable(style))
				style = FontStyle.Regular;

			StringFormat format = new StringFormat();
			format.Alignment = Alignment;
			format.LineAlignment = StringAlignment.Center;
			if (Vertical)
				format.FormatFlags |= StringFormatFlags.DirectionVertical;

			GraphicsPath path = new GraphicsPath();
			// TextSize is the em height in the path's own units, and the string is centred
			// vertically in rect.
			path.AddString(Text, family, (int)style, TextSize, rect, format);
			// With no glyph points, the empty untransformed path is returned, and DrawLayers then
			// stops on its empty bounds.
			if (path.PointCount == 0)
				return path;

			PointF c = new PointF(rect.X + rect.Width / 2f, rect.Y + rect.Height / 2f);
			// Matrix calls prepend, so the points go through them in reverse: moved to the centre,
			// scaled (flip and stretch), sheared, rotated, moved back. Example: a point 10 right
			// of the centre, with StretchX 200 and a total angle of 90, becomes 20 right, then 20
			// below the centre.
			Matrix m = new Matrix();
			m.Translate(c.X, c.Y);
			m.Rotate(Angle + rotationAngle);
			if (Shear)
				m.Shear(ShearX / 100f, ShearY / 100f);
			m.Scale((FlipX ? -1f : 1f) * (Stretch ? StretchX / 100f : 1f), (FlipY ? -1f : 1f) * (Stretch ? StretchY / 100f : 1f));
			m.Translate(-c.X, -c.Y);
			path.Transform(m);

			if (Circular || WarpType != WarpType.None)
			{
				// Every point, Bezier control points included, is moved, and the path is rebuilt
				// with the same types so curves stay curves. The box b is taken after the
				// transform, so a warp follows the screen axes, not those of the turned text.
				PointF[] points = path.PathPoints;
				byte[] types = path.PathTypes;
				RectangleF b = path.GetBounds();
				for (int i = 0; i < points.Length; i++)
					points[i] = Circular ? Bend(points[i], b) : Warp(points[i], b);
				path.Dispose();
				path = new GraphicsPath(points, types);
			}
			return path;
		}

		/// <summary>
		/// Moves a point of the text box b by the warp: u and v run 0..1 across and down the box,
		/// s is the strength 0..1.
		/// </summary>
		private PointF Warp(PointF p, RectangleF b)
		{
			// Each case moves one coordinate only, and any other WarpType returns the point
			// unchanged. Example: Arch with strength 50 on a 100-high box lifts a point at u 0.5
			// by 0.5·50·1 = 25 and leaves u 0 and 1 in place. TrapeziumUpper narrows the top
			// toward the centre to 1 − s/2 of its width and leaves the bottom unchanged.
			float s = WarpStrength / 100f;
			float u = (p.X - b.X) / b.Width, v = (p.Y - b.Y) / b.Height;
			float cx = b.X + b.Width / 2f, cy = b.Y + b.Height / 2f;
			double pi = Math.PI;
			switch (WarpType)
			{
				case WarpType.Arch: return new PointF(p.X, p.Y - s * b.Height / 2f * (float)Math.Sin(pi * u));
				case WarpType.Bulge: return new PointF(p.X, cy + (p.Y - cy) * (1f + s * (float)Math.Sin(pi * u)));
				case WarpType.Flag: return new PointF(p.X, p.Y + s * b.Height / 4f * (float)Math.Sin(2 * pi * u));
				case WarpType.Wave: return new PointF(p.X, p.Y + s * b.Height / 4f * (float)Math.Sin(4 * pi * u));
				case WarpType.Rise: return new PointF(p.X, p.Y - s * b.Height / 2f * u);
				case WarpType.Sink: return new PointF(p.X, p.Y + s * b.Height / 2f * u);
				case WarpType.RhombusLeft: return new PointF(p.X + s * b.Width / 4f * (v - 0.5f), p.Y);
				case WarpType.RhombusRight: return new PointF(p.X - s * b.Width / 4f * (v - 0.5f), p.Y);
				case WarpType.TrapeziumUpper: return new PointF(cx + (p.X - cx) * (1f - s * (1f - v) / 2f), p.Y);
				case WarpType.TrapeziumLower: return new PointF(cx + (p.X - cx) * (1f - s * v / 2f), p.Y);
				case WarpType.TrapeziumLeft: return new PointF(p.X, cy + (p.Y - cy) * (1f - s * (1f - u) / 2f));
				case WarpType.TrapeziumRight: return new PointF(p.X, cy + (p.Y - cy) * (1f - s * u / 2f));
			}
			return p;
		}

		/// <summary>
		/// Lays the text box round a circle of the box's width: the line of text runs clockwise
		/// from StartAngle (0 = top), its top outward when bent outside (Bol), inward when bent
		/// inside (Hol).
		/// </summary>
		private PointF Bend(PointF p, RectangleF b)
		{
			float u = (p.X - b.X) / b.Width;
			// A radius of width/2π makes the circumference equal the box width, so the line takes
			// the full circle. Each point's radius grows with its distance from the box bottom, or
			// from the box top with Hol, which turns the tops outward or inward.
			float r0 = b.Width / (2f * (float)Math.PI);
			float r = Hol ? r0 + (p.Y - b.Y) : r0 + (b.Bottom - p.Y);
			// u − 0.5 puts the middle of the line at StartAngle, and Hol runs the angle the other
			// way. Example: StartAngle 180 with u 0.5 gives theta π, so the point lands straight
			// below the centre at distance r.
			double theta = (StartAngle + (Hol ? -1 : 1) * (u - 0.5f) * 360f) * Math.PI / 180.0;
			float cx = b.X + b.Width / 2f, cy = b.Y + b.Height / 2f;
			return new PointF(cx + r * (float)Math.Sin(theta), cy - r * (float)Math.Cos(theta));
		}

		#endregion
	}
}
