/*
 * Creates 32 bpp ARGB bitmaps. Every NewImage overload ends in the first one, which sets the
 * resolution from given numbers, a Graphics or a source bitmap whose pixels are never copied. The
 * overloads that take a colour clear the new bitmap with it.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;

namespace Velnefen
{
	/// <summary>
	/// Makes the 32 bpp ARGB bitmaps the filters draw into, and loads embedded images.
	/// </summary>
	public static class MyImage
	{
		public static Bitmap NewImage(int width, int height, float dpiX, float dpiY)
		{
			Bitmap bm = new Bitmap(width, height, PixelFormat.Format32bppArgb);
			bm.SetResolution(dpiX, dpiY);
			return bm;
		}

		public static Bitmap NewImage(int width, int height, Color color, float dpiX, float dpiY)
		{
			Bitmap bm = NewImage(width, height, dpiX, dpiY);
			using (Graphics g = Graphics.FromImage(bm))
				g.Clear(color);
			return bm;
		}

		public static Bitmap NewImage(Graphics g, int width, int height)
		{
			return NewImage(width, height, g.DpiX, g.DpiY);
		}

		public static Bitmap NewImage(Bitmap srcImg)
		{
			return NewImage(srcImg, srcImg.Width, srcImg.Height);
		}

		public static Bitmap NewImage(Bitmap srcImg, int width, int height)
		{
			return NewImage(width, height, srcImg.HorizontalResolution, srcImg.VerticalResolution);
		}

		public static Bitmap NewImage(Bitmap srcImg, int width, int height, Color color)
		{
			return NewImage(width, height, color, srcImg.HorizontalResolution, srcImg.VerticalResolution);
		}

		public static Bitmap FromResource(string name)
		{
			using (System.IO.Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name))
			{
				// The outer Bitmap copies the decoded image, so the result stays usable after the
				// resource stream closes at the end of the using block.
				return new Bitmap(new Bitmap(stream));
			}
		}

		public static string OpenDialogFilter()
		{
			// Name and pattern pairs for a file dialog: the image extensions first, then all
			// files.
			return "Images|*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.tif;*.tiff|*.*|*.*";
		}
	}
}
