/*
 * Blurs a bitmap in two passes with one normalised kernel of 2·Radius+1 weights. The horizontal
 * pass reads the locked source into a float buffer of four values per pixel. The vertical pass
 * reads that buffer and writes rounded bytes into a new bitmap from MyImage.NewImage, so sums stay
 * unrounded between the passes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Velnefen
{
	/// <summary>
	/// Gaussian blur of a 32 bpp ARGB bitmap (sigma = Radius / 2), run as two passes, rows then
	/// columns; returns a new bitmap of the same size.
	/// </summary>
	public class GaussianBlur : IDisposable
	{
		public int Radius = 5;

		public unsafe Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width, h = srcImg.Height;
			Bitmap dstImg = MyImage.NewImage(srcImg);
			// A negative Radius acts as 0, which gives a single weight of 1 and a plain copy.
			// Example, Radius 2: sigma is 1 and the raw weights are 0.135, 0.607, 1, 0.607, 0.135,
			// summing to 2.484, so the centre weight becomes 0.403.
			int r = Math.Max(0, Radius);
			float[] kernel = new float[2 * r + 1];
			double sigma = Math.Max(0.5, r / 2.0);
			float sum = 0;
			for (int i = -r; i <= r; i++)
				sum += kernel[i + r] = (float)Math.Exp(-i * i / (2 * sigma * sigma));
			for (int i = 0; i < kernel.Length; i++)
				kernel[i] /= sum;

			float[] tmp = new float[w * h * 4];
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			for (int y = 0; y < h; y++)
			{
				byte* row = (byte*)srcData.Scan0 + y * srcData.Stride;
				for (int x = 0; x < w; x++)
					for (int c = 0; c < 4; c++)
					{
						float v = 0;
						// A sample past an edge is clamped to the edge pixel, so no outside zeros
						// darken the border; all four bytes, alpha included, are blurred alike.
						for (int k = -r; k <= r; k++)
							v += kernel[k + r] * row[Math.Min(w - 1, Math.Max(0, x + k)) * 4 + c];
						tmp[(y * w + x) * 4 + c] = v;
					}
			}
			srcImg.UnlockBits(srcData);

			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			for (int y = 0; y < h; y++)
			{
				byte* row = (byte*)dstData.Scan0 + y * dstData.Stride;
				for (int x = 0; x < w; x++)
					for (int c = 0; c < 4; c++)
					{
						float v = 0;
						for (int k = -r; k <= r; k++)
							v += kernel[k + r] * tmp[(Math.Min(h - 1, Math.Max(0, y + k)) * w + x) * 4 + c];
						row[x * 4 + c] = Util.Byte(v + 0.5f);
					}
			}
			dstImg.UnlockBits(dstData);
			return dstImg;
		}

		public void Dispose()
		{
		}
	}
}
