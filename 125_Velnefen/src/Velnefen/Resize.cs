/*
 * Scales a whole bitmap to the width and height given at construction. It draws the source through
 * GDI+ into a new bitmap that has the source's resolution; the aspect ratio is not kept.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Velnefen
{
	/// <summary>
	/// Scales a bitmap to a fixed size with the given interpolation (bilinear unless named).
	/// </summary>
	public class Resize : IDisposable
	{
		private int width;
		private int height;
		private InterpolationMode interpolationMode;

		public Resize(int width, int height)
			: this(width, height, InterpolationMode.Bilinear)
		{
		}

		public Resize(int width, int height, InterpolationMode interpolationMode)
		{
			this.width = width;
			this.height = height;
			this.interpolationMode = interpolationMode;
		}

		public Bitmap Apply(Bitmap srcImg)
		{
			Bitmap dstImg = MyImage.NewImage(srcImg, width, height);
			using (Graphics g = Graphics.FromImage(dstImg))
			{
				g.InterpolationMode = interpolationMode;
				// Half offset maps pixel centres onto pixel centres, which keeps the scaled image
				// from shifting by half a pixel at the edges.
				g.PixelOffsetMode = PixelOffsetMode.Half;
				g.DrawImage(srcImg, new Rectangle(0, 0, width, height), 0, 0, srcImg.Width, srcImg.Height, GraphicsUnit.Pixel);
			}
			return dstImg;
		}

		public void Dispose()
		{
		}
	}
}
