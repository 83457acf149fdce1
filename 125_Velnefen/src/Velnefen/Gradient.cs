using System;
using System.Drawing;

namespace Velnefen
{
	public static class Gradient
	{
		/// <summary>
		/// The circle through the corners of rect, with the same centre, so a radial gradient on
		/// it covers the whole rectangle.
		/// </summary>
		public static RectangleF GetCircleRect(RectangleF rect)
		{
			float r = (float)Math.Sqrt(rect.Width * rect.Width + rect.Height * rect.Height) / 2f;
			float cx = rect.X + rect.Width / 2f, cy = rect.Y + rect.Height / 2f;
			return new RectangleF(cx - r, cy - r, 2 * r, 2 * r);
		}
	}
}
