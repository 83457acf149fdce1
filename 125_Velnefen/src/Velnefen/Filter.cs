/*
 * An abstract base for image filters that keeps shared settings such as colours, frame size and
 * shape, brush mask, opacity and a threshold, and supplies routines that subclasses and callers
 * reuse. Previews go through the seven-argument Draw, which renders the subclass's four-argument
 * Draw into a cached transparent layer and then scales that layer onto the caller's Graphics.
 * Whole-image processing goes through Apply overloads, which return null from this base, so
 * subclasses must override them to have any effect. The unsafe helpers read and write locked 32bpp
 * ARGB bitmaps in B, G, R, A byte order, sample pixels bilinearly or bicubically, and blend images
 * through a mask.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Resources;
using System.Windows.Forms;

using PaintDotNet;
using PaintDotNet.Effects;

namespace Velnefen
{
	public abstract class Filter : IFilter
	{
		/// <summary>
		/// Per-instance cache of brush masks loaded from resources, indexed by brushIndex minus one
		/// and filled lazily by ApplyBrush.
		/// </summary>
		private Bitmap[] mask = new Bitmap[37];
		/// <summary>
		/// Passed to LP.Name by Name, so it selects the display name as well as the value
		/// GetEffectType returns.
		/// </summary>
		protected EffectType effectType = EffectType.Effect;
		/// <summary>
		/// Opacity in percent; Draw treats exactly 100 as opaque and only builds image attributes
		/// for other values.
		/// </summary>
		protected int opacity = 100;

		protected int frameWidth;
		protected int frameHeight;
		protected ShapeType frameShapeType;

		protected int brushIndex;
		protected bool brushInvert = false;

		protected Color color1 = Color.Black;
		protected Color color2 = Color.White;
		protected Color color3 = Color.White;
		protected Color color4 = Color.White;
		protected Color color5 = Color.White;

		/// <summary>
		/// Threshold kept in 0 to 255 by the Min setter.
		/// </summary>
		protected int min = 128;
		protected SolidBrush shadowBrush = new SolidBrush(Color.FromArgb(128, 0, 0, 0));
		protected Random rand = new Random();

		/// <summary>
		/// Cached rendering of the four-argument Draw, reused by later preview draws until an
		/// update is requested.
		/// </summary>
		protected Bitmap layerImg;
		protected bool isSelection = false;

		public Filter()
		{
			// Reseeds from the object's hash code, so the seed comes from the instance rather than
			// the clock and replaces the Random made by the field initializer.
			rand = new Random(GetHashCode());
		}

		public virtual void Dispose()
		{
		}

		#region ==== IFilter ================

		public abstract void Init();

		public abstract IFilter Clone();

		public abstract void Open(string file);

		public abstract string Save();

		public virtual void Open(int index)
		{
		}

		public virtual void IsPreview(bool preview)
		{
		}

		public virtual void ScaleFilter(float aScale, int par1)
		{
		}

		public virtual void ScaleBack()
		{
		}

		public virtual int PreviewIndex()
		{
			return -1;
		}

		public virtual int PresetCount()
		{
			return 0;
		}

		public virtual int GetParamCount()
		{
			return 0;
		}

		public virtual string GetParamName(int language, int index)
		{
			return this.Name(language);
		}

		public virtual void SetParam(int index)
		{
		}

		/// <summary>
		/// Renders the subclass output once into layerImg at the size of layoutRectangle0, then
		/// draws that layer into layoutRectangle; any exception is reported through
		/// MyMessageBox.ErrorBoxDev and not rethrown.
		/// </summary>
		public virtual void Draw(Graphics g, RectangleF layoutRectangle0, RectangleF layoutRectangle, bool update, bool isThumb, GraphicsPath layoutGraphicsPath, float rotationAngle)
		{
			try
			{
				// Re-renders when the caller asks for an update or nothing is cached yet;
				// otherwise the earlier layer is reused, which keeps repeated repaints cheap.
				if (update || (layerImg == null))
				{
					Util.DisposeImage(ref this.layerImg);

					Rectangle rectangle = new Rectangle(0, 0, (int)layoutRectangle0.Width, (int)layoutRectangle0.Height);

					this.layerImg = MyImage.NewImage(g, rectangle.Width, rectangle.Height);
					Graphics graphics = Graphics.FromImage(this.layerImg);
					// Starting from fully transparent pixels lets only what the subclass draws
					// show over the caller's canvas.
					graphics.Clear(Color.FromArgb(0, 0, 0, 0));
					this.Draw(graphics, rectangle, layoutGraphicsPath, rotationAngle);
					graphics.Dispose();
				}

				// 必ずしもレイヤを表示する必要はない。
				if (this.layerImg != null)
				{
					Rectangle srcRectangle = new Rectangle(0, 0, (int)layoutRectangle0.Width, (int)layoutRectangle0.Height);
					if (isThumb)
					{
						// For thumbnails the source rectangle is rescaled by the layer-to-layout
						// ratio; with a 100 pixel wide layer and a 200 pixel layout, 200 * 100 /
						// 200 gives 100.
						srcRectangle.Width = (int)(srcRectangle.Width * this.layerImg.Width / layoutRectangle0.Width);
						srcRectangle.Height = (int)(srcRectangle.Height * this.layerImg.Height / layoutRectangle0.Height);
					}

					// The caller's interpolation and pixel offset modes are saved here and
					// restored after drawing so this method leaves the Graphics as it found it.
					InterpolationMode im = g.InterpolationMode;
					PixelOffsetMode pom = g.PixelOffsetMode;
					g.PixelOffsetMode = PixelOffsetMode.Half;
					// Smooth filtering is used for rotations off a multiple of 90 degrees or for
					// downscaling; a 45 degree angle picks bilinear, while 180 degrees with a
					// layout wider than the source picks nearest neighbour.
					if ((rotationAngle % 90 != 0) || (layoutRectangle.Width < srcRectangle.Width))
					{
						g.InterpolationMode = InterpolationMode.HighQualityBilinear;
					}
					else
					{
						g.InterpolationMode = InterpolationMode.NearestNeighbor;
					}

					if (this.opacity != 100)
					{
						ImageAttributes attr = Util.GetImageAttributes(this.opacity);
						g.DrawImage(
							this.layerImg,
							new Rectangle((int)layoutRectangle.X, (int)layoutRectangle.Y, (int)layoutRectangle.Width, (int)layoutRectangle.Height),
							srcRectangle.X, srcRectangle.Y, srcRectangle.Width, srcRectangle.Height,
							GraphicsUnit.Pixel,
							attr);
						attr.Dispose();
					}
					else
					{
						g.DrawImage(this.layerImg, layoutRectangle, srcRectangle, GraphicsUnit.Pixel);
					}

					g.InterpolationMode = im;
					g.PixelOffsetMode = pom;
				}
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(ex);
			}
		}

		public virtual void Draw(Graphics g, RectangleF layoutRectangle, GraphicsPath layoutGraphicsPath, float rotationAngle)
		{
		}

		public virtual void Apply(Bitmap srcImg, Bitmap orgImg)
		{
		}

		public virtual Bitmap Apply(Bitmap srcImg)
		{
			return null;
		}

		public virtual Bitmap Apply(Bitmap srcImg1, Bitmap srcImg2, int par1, int par2)
		{
			return null;
		}

		/// <summary>
		/// Swaps in the result of the one-argument Apply and disposes the old bitmap only when that
		/// result is non-null, so with the base implementation srcImg is left untouched.
		/// </summary>
		public void Apply(ref Bitmap srcImg)
		{
			try
			{
				Bitmap bmp = null;
				bmp = this.Apply(srcImg);
				if (bmp != null)
				{
					Util.DisposeImage(ref srcImg);
					srcImg = bmp;
				}
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(ex);
			}
		}


		public virtual string Name(int language)
		{
			return LP.Name(language, effectType);
		}

		public virtual EffectType GetEffectType()
		{
			return effectType;
		}

		/// <summary>
		/// Indices 2 to 5 select their colour; any other index, including 0 and 1, returns color1.
		/// </summary>
		public virtual Color ColorX(int index)
		{
			if (index == 2)
			{
				return color2;
			}
			else if (index == 3)
			{
				return color3;
			}
			else if (index == 4)
			{
				return color4;
			}
			else if (index == 5)
			{
				return color5;
			}

			return color1;
		}

		/// <summary>
		/// Indices outside 1 to 5 are ignored without an error.
		/// </summary>
		public virtual void ColorX(int index, Color color)
		{
			if (index == 1)
			{
				color1 = color;
			}
			else if (index == 2)
			{
				color2 = color;
			}
			else if (index == 3)
			{
				color3 = color;
			}
			else if (index == 4)
			{
				color4 = color;
			}
			else if (index == 5)
			{
				color5 = color;
			}
		}

		public virtual Color Color1 { set { color1 = value; } get { return color1; } }

		public virtual Color Color2 { set { color2 = value; } get { return color2; } }

		public virtual Color Color3 { set { color3 = value; } get { return color3; } }

		public virtual Color Color4 { set { color4 = value; } get { return color4; } }

		public virtual Color Color5 { set { color5 = value; } get { return color5; } }

		/// <summary>
		/// Values outside 0 to 255 are dropped silently, so the previous threshold stays in effect.
		/// </summary>
		public virtual int Min { set { if (value >= 0 && value <= 255) min = value; } get { return min; } }


		public virtual int GetWidth()
		{
			return frameWidth;
		}

		public virtual void SetWidth(int width)
		{
			frameWidth = width;
		}

		public virtual int GetHeight()
		{
			return frameHeight;
		}

		public virtual void SetHeight(int height)
		{
			frameHeight = height;
		}

		public virtual ShapeType GetShapeType()
		{
			return frameShapeType;
		}

		public virtual void SetShapeType(ShapeType shapeType)
		{
			frameShapeType = shapeType;
		}

		public virtual int GetBrushIndex()
		{
			return brushIndex;
		}

		public virtual void SetBrushIndex(int index)
		{
			brushIndex = index;
		}

		public virtual bool GetBrushInvert()
		{
			return brushInvert;
		}

		public virtual void SetBrushInvert(bool invert)
		{
			brushInvert = invert;
		}
		#endregion

		/// <summary>
		/// Renders the filter on a white background at the rectangle's size with no path and no
		/// rotation; the caller owns and must dispose the returned bitmap.
		/// </summary>
		public Bitmap Apply(Rectangle rect)
		{
			Bitmap bmp = MyImage.NewImage(rect.Width, rect.Height, 180, 180);
			Graphics g = Graphics.FromImage(bmp);
			g.Clear(Color.White);
			Draw(g, rect, null, 0);

			g.Dispose();

			return bmp;
		}

		protected void DrawFrame(Graphics g, Color color, int w, int h, int dw, int dh)
		{
			SolidBrush bl = new SolidBrush(color1);
			g.FillRectangle(bl, 0, 0, dw, h);
			g.FillRectangle(bl, 0, 0, w, dh);
			g.FillRectangle(bl, w - dw, 0, dw, h);
			g.FillRectangle(bl, 0, h - dh, w, dh);
			bl.Dispose();
			bl = null;
		}

		/// <summary>
		/// Copies only the alpha byte of each pixel from srcImg to dstImg, leaving colour
		/// untouched; differing sizes make the call a no-op.
		/// </summary>
		protected unsafe void CopyAlpha(Bitmap srcImg, Bitmap dstImg)
		{
			if ((srcImg.Width != dstImg.Width) || (srcImg.Height != dstImg.Height))
			{
				return;
			}

			int width = srcImg.Width;
			int height = srcImg.Height;

			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

			// Bytes of row padding beyond the pixel data, skipped at the end of each row to reach
			// the next scan line.
			int offset = srcData.Stride - width * 4;

			byte* src = (byte*)srcData.Scan0.ToPointer();
			byte* dst = (byte*)dstData.Scan0.ToPointer();

			for (int y = 0; y < height; ++y)
			{
				for (int x = 0; x < width; ++x, src += 4, dst += 4)
				{
					dst[3] = src[3];
				}
				src += offset;
				dst += offset;
			}

			dstImg.UnlockBits(dstData);
			srcImg.UnlockBits(srcData);
		}

		protected void DrawOrgImage(Graphics g, Bitmap srcImg, Bitmap dstImg)
		{
			Pen pen = new Pen(Color.Orange, Math.Min(srcImg.Width, srcImg.Height) / 50);
			// A rectangular frame needs only the source drawn at the frame offset; other shapes
			// are filled with a texture brush.
			if (frameShapeType == ShapeType.Rectangle)
			{// 四角形はこれだけ
				g.DrawImage(srcImg, frameWidth, frameHeight, srcImg.Width, srcImg.Height);
			}
			else
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;

				TextureBrush tBrush;
				Bitmap tmpDstImg = null;

				// 枠なし
				if ((frameWidth == 0) && (frameHeight == 0))
				{
					tBrush = new TextureBrush(srcImg);
				}
				else
				{
					// The source is drawn into a copy of dstImg at the frame offset so the
					// texture's pixels line up with the shape, which is also placed at
					// (frameWidth, frameHeight); a brush made straight from srcImg would start its
					// tiling at the origin.
					tmpDstImg = (Bitmap)dstImg.Clone();

					// 一度伸ばす。
					Graphics gDst = Graphics.FromImage(tmpDstImg);
					gDst.DrawImage(srcImg, frameWidth, frameHeight, srcImg.Width, srcImg.Height);
					tBrush = new TextureBrush(tmpDstImg);
					gDst.Dispose();
					Util.DisposeImage(ref tmpDstImg);
				}

				if (frameShapeType == ShapeType.Ellipse)
				{
					// 楕円はこれだけ
					g.FillEllipse(tBrush, frameWidth, frameHeight, srcImg.Width, srcImg.Height);
				}
				else
				{
					// Shapes other than ellipse come as a polygon from ShapeProvider, filled with
					// the winding rule.
					PointF[] shape = ShapeProvider.GetShape(frameShapeType, frameWidth, frameHeight, srcImg.Width, srcImg.Height, 0, false);
					g.FillPolygon(tBrush, shape, FillMode.Winding);
				}
				tBrush.Dispose();
				tBrush = null;
			}
			pen.Dispose();
		}

		/// <summary>
		/// Writes into dst the bilinear blend of the four pixels around (x, y); coordinates outside
		/// the image leave dst unchanged.
		/// </summary>
		public static unsafe void ClampBilinear(int width, int height, double x, double y, byte* dst, byte* scan0, int stride)
		{
			// クリッピング、範囲外は除外
			if ((x < 0) || (y < 0) || (x >= width) || (y >= height))
			{
				return;
			}

			int hh = height - 1;
			int ww = width - 1;
			double w, h;
			byte* pt1;
			byte* pt2;
			byte* pt3;
			byte* pt4;
			int xx, yy, X, Y;
			xx = (int)x;
			yy = (int)y;

			// バッファ外対策
			X = (xx == ww) ? xx : xx + 1;
			Y = (yy == hh) ? yy : yy + 1;

			pt1 = scan0 + yy * stride + xx * 4;
			pt2 = scan0 + yy * stride + X * 4;
			pt3 = scan0 + Y * stride + xx * 4;
			pt4 = scan0 + Y * stride + X * 4;

			// Fractional parts become weights; for x = 2.25, xx is 2 and w is 0.25, so each row
			// mixes 75 percent of column 2 with 25 percent of column 3.
			w = x - xx;
			if (w < 0)
				w = 0;
			double w2 = 1 - w;

			h = y - yy;
			if (h < 0)
				h = 0;
			double h2 = 1 - h;

			double resultR;
			double resultG;
			double resultB;
			double resultA;

			// resultR holds the top-row blend and resultG the bottom-row blend for the same
			// channel, here byte 2 (red); the row weights then mix them, and the cast truncates
			// rather than rounds.
			resultR = w2 * pt1[2] + w * pt2[2];
			resultG = w2 * pt3[2] + w * pt4[2];
			dst[2] = (byte)(h2 * resultR + h * resultG);

			resultR = w2 * pt1[1] + w * pt2[1];
			resultG = w2 * pt3[1] + w * pt4[1];
			dst[1] = (byte)(h2 * resultR + h * resultG);

			resultR = w2 * pt1[0] + w * pt2[0];
			resultG = w2 * pt3[0] + w * pt4[0];
			dst[0] = (byte)(h2 * resultR + h * resultG);

			resultR = w2 * pt1[3] + w * pt2[3];
			resultG = w2 * pt3[3] + w * pt4[3];
			dst[3] = (byte)(h2 * resultR + h * resultG);
		}

		/// <summary>
		/// Writes into dst a bicubic sample over the 4 by 4 block from (xx-1, yy-1) to (xx+2,
		/// yy+2); coordinates outside the image leave dst unchanged.
		/// </summary>
		public static unsafe void ClampBicubic(
			int width,
			int height,
			double x,
			double y,
			byte* dst,
			byte* scan0,
			int stride)
		{
			// クリッピング、範囲外は除外
			if ((x < 0) || (y < 0) || (x >= width) || (y >= height))
			{
				return;
			}

			int hh = height - 1;
			int ww = width - 1;
			int xx, yy, zx, zy;
			float w, h, ws, hs, vr = 0, vg = 0, vb = 0, va = 0;
			byte* q;

			xx = (int)x;
			yy = (int)y;

			w = (float)x - xx;
			h = (float)y - yy;

			//Do the interpolation by looping through the 16 neighboring pixels. Variables r and t hold the kernel values
			for (int r = -1; r < 3; r++)
			{
				ws = Interpolation.BiCubicKernel(h - r);
				zy = yy + r;
				// Neighbour rows and columns past the edges are clamped to the border, so edge
				// pixels are reused instead of reading outside the bitmap.
				if (zy < 0)
					zy = 0;
				if (zy > hh)
					zy = hh;
				for (int t = -1; t < 3; t++)
				{
					hs = ws * Interpolation.BiCubicKernel(t - w);
					zx = xx + t;
					if (zx < 0)
						zx = 0;
					if (zx > ww)
						zx = ww;
					//Retrieve the pixel's data from memory.
					q = scan0 + zy * stride + zx * 4;

					//Add the weighted pixel value to the totals
					vr += hs * q[2];
					vg += hs * q[1];
					vb += hs * q[0];
					va += hs * q[3];
				}
			}
			// The weighted sum is clamped to 0 to 255 before the cast to byte.
			dst[2] = (byte)Math.Max(0f, Math.Min(255f, vr));
			dst[1] = (byte)Math.Max(0f, Math.Min(255f, vg));
			dst[0] = (byte)Math.Max(0f, Math.Min(255f, vb));
			dst[3] = (byte)Math.Max(0f, Math.Min(255f, va));
		}

		/// <summary>
		/// Blends dstImg back toward srcImg through the mask picked by brushIndex, then adds a
		/// frame if one is set; brushIndex 0, a size mismatch or a mask that fails to load returns
		/// dstImg as it was.
		/// </summary>
		public unsafe Bitmap ApplyBrush(Bitmap srcImg, Bitmap dstImg)
		{
			if ((brushIndex == 0) || (srcImg.Width != dstImg.Width) || (srcImg.Height != dstImg.Height))
			{
				return dstImg;
			}

			int i = brushIndex - 1;
			if (mask[i] == null)
			{
				mask[i] = MyImage.FromResource("Velnefen.Resources.Masks.Image" + i.ToString() + ".jpg");
			}

			if (mask[i] == null)
			{
				return dstImg;
			}

			int width = srcImg.Width;
			int height = srcImg.Height;

			Resize resizeObj = new Resize(width, height);
			// The mask is stretched to the image size so mask, source and destination pixels share
			// one index per position.
			Bitmap newMaskImg = resizeObj.Apply(mask[i]);
			resizeObj.Dispose();

			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData maskData = newMaskImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

			int offset = srcData.Stride - width * 4;

			byte* src = (byte*)srcData.Scan0.ToPointer();
			byte* dst = (byte*)dstData.Scan0.ToPointer();
			byte* mask1 = (byte*)maskData.Scan0.ToPointer();

			for (int y = 0; y < height; ++y)
			{
				for (int x = 0; x < width; ++x, src += 4, dst += 4, mask1 += 4)
				{
					// Mask value m weights the two images per colour channel, while alpha is left
					// alone; without inversion, m = 64, src = 200 and dst = 100 give (191 * 200 +
					// 64 * 100) / 255 = 174, and inversion swaps which image m favours.
					if (brushInvert)
					{
						dst[2] = (byte)(((255 - mask1[2]) * dst[2] + mask1[2] * src[2]) / 255);
						dst[1] = (byte)(((255 - mask1[1]) * dst[1] + mask1[1] * src[1]) / 255);
						dst[0] = (byte)(((255 - mask1[0]) * dst[0] + mask1[0] * src[0]) / 255);
					}
					else
					{
						dst[2] = (byte)(((255 - mask1[2]) * src[2] + mask1[2] * dst[2]) / 255);
						dst[1] = (byte)(((255 - mask1[1]) * src[1] + mask1[1] * dst[1]) / 255);
						dst[0] = (byte)(((255 - mask1[0]) * src[0] + mask1[0] * dst[0]) / 255);
					}
				}
				src += offset;
				dst += offset;
				mask1 += offset;
			}

			dstImg.UnlockBits(dstData);
			srcImg.UnlockBits(srcData);
			newMaskImg.UnlockBits(maskData);
			Util.DisposeImage(ref newMaskImg);


			// 枠を付ける
			if ((frameWidth != 0) || (frameHeight != 0))
			{
				// The framed copy is 2 * frameWidth wider and 2 * frameHeight taller, so a 300
				// pixel image with frameWidth 10 becomes 320 wide, built from dstImg with color1
				// passed as the fill; the old dstImg is disposed, so callers must use the returned
				// bitmap.
				Bitmap tmpDstImg = MyImage.NewImage(dstImg, srcImg.Width + 2 * frameWidth, srcImg.Height + 2 * frameHeight, color1);
				// 一度伸ばす。
				Graphics gDst = Graphics.FromImage(tmpDstImg);
				gDst.DrawImage(dstImg, frameWidth, frameHeight, dstImg.Width, dstImg.Height);
				gDst.Dispose();
				Util.DisposeImage(ref dstImg);
				dstImg = tmpDstImg;
			}
			return dstImg;
		}

		/// <summary>
		/// Mixes srcImg and dstImg into dstImg per channel, with mask 0 keeping the source and 255
		/// keeping the destination; null or differently sized images make it return without
		/// changes, and exceptions go to MyMessageBox.ErrorBoxDev.
		/// </summary>
		public static unsafe void BlendMask(Bitmap srcImg, Bitmap dstImg, Bitmap maskImg)
		{
			try
			{
				if ((srcImg == null) || (dstImg == null) || (maskImg == null))
				{
					return;
				}
				if ((srcImg.Width != dstImg.Width) || (srcImg.Height != dstImg.Height))
				{
					return;
				}
				if ((srcImg.Width != maskImg.Width) || (srcImg.Height != maskImg.Height))
				{
					return;
				}

				int width = srcImg.Width;
				int height = srcImg.Height;

				BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
				BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
				BitmapData maskData = maskImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

				int offset = srcData.Stride - width * 4;

				byte* src = (byte*)srcData.Scan0.ToPointer();
				byte* dst = (byte*)dstData.Scan0.ToPointer();
				byte* mask = (byte*)maskData.Scan0.ToPointer();

				for (int y = 0; y < height; ++y)
				{
					for (int x = 0; x < width; ++x, src += 4, dst += 4, mask += 4)
					{
						dst[2] = (byte)(((255 - mask[2]) * src[2] + mask[2] * dst[2]) / 255);
						dst[1] = (byte)(((255 - mask[1]) * src[1] + mask[1] * dst[1]) / 255);
						dst[0] = (byte)(((255 - mask[0]) * src[0] + mask[0] * dst[0]) / 255);
						// Alpha is weighted by the mask's blue byte, mask[0], rather than by a
						// mask alpha byte.
						dst[3] = (byte)(((255 - mask[0]) * src[3] + mask[0] * dst[3]) / 255);
					}
					src += offset;
					dst += offset;
					mask += offset;
				}

				srcImg.UnlockBits(srcData);
				dstImg.UnlockBits(dstData);
				maskImg.UnlockBits(maskData);
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(ex);
			}
		}
	}
}
