using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Velnefen.Controls
{
	/// <summary>
	/// The preview of the dialog: the picture fitted into the control, the filter drawn into Rect
	/// (in picture pixels) and the watermark over the picture when Watermark is set. Dragging
	/// moves Rect (with Shift held, sizes it) and then asks for the controls to be refreshed; the
	/// context menu asks for default or random values.
	/// </summary>
	public class PreviewControl : UserControl
	{
		private Bitmap picture;
		private IFilter filter;
		private RectangleF rect;
		private bool watermark;
		private int language;
		private Point mouseDown;
		private RectangleF rectDown;
		private ContextMenuStrip menu = new ContextMenuStrip();

		public event EventHandler RefreshControls;
		public event EventHandler DefaultValues;
		public event EventHandler RandomValues;

		public PreviewControl()
		{
			DoubleBuffered = true;
			BackColor = SystemColors.AppWorkspace;
			menu.Items.Add("", null, delegate { Util.RaiseEvent(this, DefaultValues); });
			menu.Items.Add("", null, delegate { Util.RaiseEvent(this, RandomValues); });
			ContextMenuStrip = menu;
			Language = 0;
		}

		/// <summary>
		/// Only raises the events, without drawing a filter of its own.
		/// </summary>
		public bool EventsOnly { get; set; }

		public IFilter Filter
		{
			get { return filter; }
			set { filter = value; Invalidate(); }
		}

		public RectangleF Rect
		{
			get { return rect; }
			set { rect = value; Invalidate(); }
		}

		public bool Watermark
		{
			get { return watermark; }
			set { watermark = value; Invalidate(); }
		}

		public PictureBoxSizeMode SizeMode { get; set; }

		public int Language
		{
			get { return language; }
			set
			{
				language = value;
				menu.Items[0].Text = LP.Text(value, LanguageItem.DefaultValues);
				menu.Items[1].Text = LP.Text(value, LanguageItem.Random);
			}
		}

		public void FitPicture(Bitmap bm, bool refresh)
		{
			picture = bm;
			if (refresh)
				RefreshFilter();
			else
				Invalidate();
		}

		public void RefreshFilter()
		{
			Invalidate();
		}

		/// <summary>
		/// Where the picture lies in the control: fitted with an 8 pixel margin.
		/// </summary>
		private RectangleF PictureRect()
		{
			return Util.FitPicture(ClientRectangle, picture.Width, picture.Height, 8);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (picture == null) return;
			try
			{
				Graphics g = e.Graphics;
				RectangleF pr = PictureRect();
				float scale = pr.Width / picture.Width;
				g.DrawImage(picture, pr);
				GraphicsState state = g.Save();
				g.SetClip(pr);
				g.TranslateTransform(pr.X, pr.Y);
				g.ScaleTransform(scale, scale);
				if (filter != null && !EventsOnly)
					filter.Draw(g, rect, null, 0f);
				using (Pen pen = new Pen(Color.Gray, 1f / scale))
				{
					pen.DashStyle = DashStyle.Dash;
					g.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
				}
				g.Restore(state);
				if (watermark)
					Util.DrawWaterMark(g, Rectangle.Round(pr), 25);
			}
			catch (Exception ex)
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			mouseDown = e.Location;
			rectDown = rect;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (picture == null || e.Button != MouseButtons.Left) return;
			float scale = PictureRect().Width / picture.Width;
			float dx = (e.X - mouseDown.X) / scale, dy = (e.Y - mouseDown.Y) / scale;
			if ((ModifierKeys & Keys.Shift) == 0)
				Rect = new RectangleF(rectDown.X + dx, rectDown.Y + dy, rectDown.Width, rectDown.Height);
			else
				Rect = new RectangleF(rectDown.X, rectDown.Y, Math.Max(1, rectDown.Width + dx), Math.Max(1, rectDown.Height + dy));
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button == MouseButtons.Left && rect != rectDown)
				Util.RaiseEvent(this, RefreshControls);
		}
	}
}
