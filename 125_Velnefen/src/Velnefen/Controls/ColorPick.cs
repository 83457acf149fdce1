using System.Drawing;
using System.Windows.Forms;

namespace Velnefen.Controls
{
	/// <summary>
	/// The swatch that follows the mouse while a colour is picked from the screen: the colour and
	/// its R, G, B values.
	/// </summary>
	public class ColorPick : UserControl
	{
		private int pixel;

		/// <summary>
		/// The picked colour as a Windows COLORREF, 0x00BBGGRR.
		/// </summary>
		public int color
		{
			get { return pixel; }
			set { pixel = value; Invalidate(); }
		}

		public ColorPick()
		{
			DoubleBuffered = true;
			BorderStyle = BorderStyle.FixedSingle;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Color c = Color.FromArgb(pixel & 255, (pixel >> 8) & 255, (pixel >> 16) & 255);
			using (Brush brush = new SolidBrush(c))
				e.Graphics.FillRectangle(brush, 4, 4, Height - 8, Height - 8);
			e.Graphics.DrawString("R " + c.R + "\nG " + c.G + "\nB " + c.B, Font, Brushes.Black, Height, 4);
		}
	}
}
