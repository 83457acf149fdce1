/*
 * A two-row slider. It holds a top value and a bottom value, each with its own minimum, maximum
 * and default. They are drawn as triangular handles above and below a shared tick track inside
 * panel1, and the numbers are mirrored in the text boxes tVal and bVal. Values arrive through the
 * public properties, by dragging a handle, or by typing in a text box; each route clamps, updates
 * both the integer and the 0..1 fraction, and repaints. ValueChanged fires after property sets,
 * text edits and mouse release, not during a drag.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PelbeBex
{
	public partial class DoubleTrack : UserControl
	{
		/// <summary>
		/// Set when a mouse-down lands on a handle and cleared on release; MouseMove does nothing
		/// while it is false.
		/// </summary>
		private bool startflag;
		/// <summary>
		/// Names which handle is being dragged; MouseDown sets at most one of tophit and bothit.
		/// </summary>
		private bool tophit;
		private bool bothit;

		/// <summary>
		/// Lower bounds start at 0 by default field initialisation.
		/// </summary>
		private int topMin;
		private int bottomMin;

		/// <summary>
		/// While true, AllCtrl_ValueChanged returns at once, so text written by the code itself is
		/// not parsed back.
		/// </summary>
		private bool ignore;

		/// <summary>
		/// Rebuilt at panel size by DrawGraphics on every paint and then drawn in OnPaint.
		/// </summary>
		private Bitmap bmp;

		/// <summary>
		/// Handle positions as fractions of the track, 0 at the left tick and 1 at the right;
		/// SynchControl and MouseMove keep them in step with topValue and bottomValue.
		/// </summary>
		private float CurrentTop = 0.5f;
		private float CurrentBot = 0.5f;

		private int topValue = 5000;
		private int bottomValue = 5000;
		private int defaultTop = 5000;
		private int defaultBot = 5000;

		private int topMax = 10000;
		private int bottomMax = 10000;

		public DoubleTrack()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clamped into [topMin, topMax]; it only moves the white default marker and the text the
		/// Reset button writes, and does not repaint.
		/// </summary>
		public int TopDefault
		{
			get { return defaultTop; }
			set
			{
				defaultTop = value;
				defaultTop = defaultTop > topMax ? topMax : defaultTop < topMin ? topMin : defaultTop;
			}
		}
		public int BottomDefault
		{
			get { return defaultBot; }
			set
			{
				defaultBot = value;
				defaultBot = defaultBot > bottomMax ? bottomMax : defaultBot < bottomMin ? bottomMin : defaultBot;
			}
		}

		/// <summary>
		/// Clamps to the range, writes the text under ignore, recomputes the fraction and raises
		/// ValueChanged; it does not call Refresh itself.
		/// </summary>
		public int TopValue
		{
			get { return topValue; }
			set
			{
				topValue = value;
				topValue = topValue > topMax ? topMax : topValue < topMin ? topMin : topValue;

				ignore = true;
				tVal.Text = topValue.ToString();
				ignore = false;

				SynchControl();
				OnValueChanged();
			}
		}
		public int BottomValue
		{
			get { return bottomValue; }
			set
			{
				bottomValue = value;
				bottomValue = bottomValue > bottomMax ? bottomMax : bottomValue < bottomMin ? bottomMin : bottomValue;

				ignore = true;
				bVal.Text = bottomValue.ToString();
				ignore = false;

				SynchControl();
				OnValueChanged();
			}
		}

		/// <summary>
		/// A minimum above topMax falls back to 0; the default is re-clamped and the current value
		/// is reassigned through TopValue, so text, fraction and event all follow.
		/// </summary>
		public int TopMin
		{
			get { return topMin; }
			set
			{
				topMin = value;
				topMin = topMin > topMax ? 0 : topMin;

				defaultTop = defaultTop > topMax ? topMax : defaultTop < topMin ? topMin : defaultTop;
				TopValue = topValue;
				Refresh();
			}
		}
		public int BottomMin
		{
			get { return bottomMin; }
			set
			{
				bottomMin = value;
				bottomMin = bottomMin > bottomMax ? 0 : bottomMin;

				defaultBot = defaultBot > bottomMax ? bottomMax : defaultBot < bottomMin ? bottomMin : defaultBot;
				BottomValue = bottomValue;
				Refresh();
			}
		}

		/// <summary>
		/// A maximum below topMin falls back to 10000, then the same re-clamping as in TopMin runs.
		/// </summary>
		public int TopMax
		{
			get { return topMax; }
			set
			{
				topMax = value;
				topMax = topMax < topMin ? 10000 : topMax;

				defaultTop = defaultTop > topMax ? topMax : defaultTop < topMin ? topMin : defaultTop;
				TopValue = topValue;
				Refresh();
			}
		}
		public int BottomMax
		{
			get { return bottomMax; }
			set
			{
				bottomMax = value;
				bottomMax = bottomMax < bottomMin ? 10000 : bottomMax;

				defaultBot = defaultBot > bottomMax ? bottomMax : defaultBot < bottomMin ? bottomMin : defaultBot;
				BottomValue = bottomValue;
				Refresh();
			}
		}

		public delegate void ValueChangedEventHandler(object sender);
		public event ValueChangedEventHandler ValueChanged;
		protected void OnValueChanged()
		{
			if (ValueChanged != null)
			{
				ValueChanged(this);
			}
		}



		/// <summary>
		/// Layout uses integer division: for the 250 by 50 panel, sp = 20, ep = 220, th = 5 and cy
		/// = 25, giving a line from x 20 to 220 with 11 ticks every 20 px.
		/// </summary>
		private void DrawGraphics()
		{
			Rectangle prect = panel1.Bounds;
			bmp = new Bitmap(prect.Width, prect.Height);
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.CompositingMode = CompositingMode.SourceOver;
				g.SmoothingMode = SmoothingMode.AntiAlias;
				g.CompositingQuality = CompositingQuality.HighQuality;

				g.FillRectangle(new SolidBrush(BackColor), prect);

                float cy = prect.Height / 2;
                float sp = prect.Width / 12;
                float ep = sp * 11;

                float th = sp / 4;

				g.DrawLine(new Pen(Color.Black, 1), sp, cy, ep, cy);
				for (float i = sp; i <= ep; i += sp)
				{
					g.DrawLine(new Pen(Color.Black, 1), i, cy - 2, i, cy + 2);
				}

				// Defaults use the same mapping as the handles, position = sp + (ep - sp) *
				// fraction, so a fraction of 0.5 lands at x 120.
				float deftop = (float)(defaultTop - topMin) / (topMax - topMin);
				float defbot = (float)(defaultBot - bottomMin) / (bottomMax - bottomMin);

				float defx = (ep * deftop + sp - sp * deftop);
				float defy = (ep * defbot + sp - sp * defbot);

				g.DrawLine(new Pen(Color.White, 2), defx, cy - 8, defx, cy - 1);
				g.DrawLine(new Pen(Color.White, 2), defy, cy + 1, defy, cy + 8);

				float pttop = (ep * CurrentTop + sp - sp * CurrentTop);
				float ptbot = (ep * CurrentBot + sp - sp * CurrentBot);

				PointF[] toptri = MakeTop(pttop, cy, th);
				g.FillPolygon(new SolidBrush(Color.LightGray), toptri);
				g.DrawPolygon(new Pen(Color.Black, 1), toptri);

				PointF[] bottri = MakeBot(ptbot, cy, th);
				g.FillPolygon(new SolidBrush(Color.LightGray), bottri);
				g.DrawPolygon(new Pen(Color.Black, 1), bottri);
			}
		}
		/// <summary>
		/// Five points: a tip 1 px above (x, y) and a box 2hg wide spanning y - 3hg to y - hg, so
		/// the handle points down onto the line.
		/// </summary>
		private PointF[] MakeTop(float x, float y, float hg)
		{
			var outP = new PointF(x, y - 1);
			var inSp = new PointF(x + hg * -1, y + hg * -1);
			var inSt = new PointF(x + hg * -1, y + hg * -3);
			var inFn = new PointF(x + hg * 1, y + hg * -3);
			var inFe = new PointF(x + hg * 1, y + hg * -1);

			return new PointF[] { outP, inSp, inSt, inFn, inFe };
		}
		/// <summary>
		/// Mirror of MakeTop below the line, pointing up.
		/// </summary>
		private PointF[] MakeBot(float x, float y, float hg)
		{
			var outP = new PointF(x, y + 1);
			var inSp = new PointF(x + hg * -1, y + hg * 1);
			var inSt = new PointF(x + hg * -1, y + hg * 3);
			var inFn = new PointF(x + hg * 1, y + hg * 3);
			var inFe = new PointF(x + hg * 1, y + hg * 1);

			return new PointF[] { outP, inSp, inSt, inFn, inFe };
		}



		/// <summary>
		/// Hit boxes match the drawn handles: 2th wide and 3th tall, above cy for the top handle
		/// and below it for the bottom. The top box is tested first, so where the two overlap the
		/// top handle wins.
		/// </summary>
		private void panel1_MouseDown(object sender, MouseEventArgs e)
		{
			Rectangle prect = panel1.ClientRectangle;

			float cy = prect.Height / 2;
            float sp = prect.Width / 12;
			float ep = sp * 11;
			float th = sp / 4;

			float pttop = (ep * CurrentTop + sp - sp * CurrentTop);
			float ptbot = (ep * CurrentBot + sp - sp * CurrentBot);

			RectangleF trect = new RectangleF(pttop - th, cy - th * 3, th * 2, th * 3);
			RectangleF brect = new RectangleF(ptbot - th, cy, th * 2, th * 3);

			if (trect.Contains(e.Location))
			{
				tophit = true;
				bothit = false;
				startflag = true;
			}
			else if (brect.Contains(e.Location))
			{
				tophit = false;
				bothit = true;
				startflag = true;
			}
			else
			{
				bothit = false;
				tophit = false;
				startflag = false;
			}

			Refresh();
		}
		/// <summary>
		/// Raises ValueChanged on every release over the panel, whether or not anything was
		/// dragged.
		/// </summary>
		private void panel1_MouseUp(object sender, MouseEventArgs e)
		{
			startflag = false;
			Refresh();
			OnValueChanged();
		}
		/// <summary>
		/// Clamps the cursor to [sp, ep] and converts it to a fraction: with sp 20 and ep 220, X =
		/// 170 gives 0.75, which in a 0..10000 range sets the value to 7500 (the cast truncates).
		/// </summary>
		private void panel1_MouseMove(object sender, MouseEventArgs e)
		{
			if (!startflag)
				return;

			Rectangle prect = panel1.ClientRectangle;

            float sp = prect.Width / 12;
			float ep = sp * 11;

			float newpt = e.X < sp ? sp : e.X > ep ? ep : e.X;

			if (tophit)
			{
				CurrentTop = (newpt - sp) / (ep - sp);
			}
			else if (bothit)
			{
				CurrentBot = (newpt - sp) / (ep - sp);
			}

			ignore = true;

			// Both values are recomputed from their fractions, not only the one being dragged.
			topValue = (int)(topMax * CurrentTop + topMin - topMin * CurrentTop);
			tVal.Text = topValue.ToString();

			bottomValue = (int)(bottomMax * CurrentBot + bottomMin - bottomMin * CurrentBot);
			bVal.Text = bottomValue.ToString();

			ignore = false;

			Refresh();
		}



		/// <summary>
		/// Shared TextChanged handler for both boxes. Text that is not an integer is replaced by
		/// that box's maximum. Then both boxes are reparsed, clamped and written back under ignore
		/// before the fractions are synchronised, the control repaints and ValueChanged is raised.
		/// </summary>
		private void AllCtrl_ValueChanged(object sender, EventArgs e)
		{
			if (ignore)
				return;

			TextBox ctrl = ( TextBox )sender;
			int vval;
			if (!Int32.TryParse(ctrl.Text, out vval))
			{
				ignore = true;

				if (ctrl.Name == tVal.Name)
				{
					tVal.Text = topMax.ToString();
				}
				if (ctrl.Name == bVal.Name)
				{
					bVal.Text = bottomMax.ToString();
				}

				ignore = false;
			}

			topValue = Convert.ToInt32(tVal.Text);
			topValue = topValue > topMax ? topMax : topValue < topMin ? topMin : topValue;

			bottomValue = Convert.ToInt32(bVal.Text);
			bottomValue = bottomValue > bottomMax ? bottomMax : bottomValue < bottomMin ? bottomMin : bottomValue;

			ignore = true;
			bVal.Text = bottomValue.ToString();
			tVal.Text = topValue.ToString();
			ignore = false;

			SynchControl();
			Refresh();
			OnValueChanged();
		}

		/// <summary>
		/// Paints only the strip right of panel1 and a border in the back colour; the panel region
		/// is covered by the bitmap in OnPaint.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			e.Graphics.FillRectangle(new SolidBrush(BackColor), panel1.Bounds.Width, 0, Bounds.Width - panel1.Bounds.Width, 50);
			e.Graphics.DrawRectangle(new Pen(BackColor), 0, 0, Bounds.Width, Bounds.Height);
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			DrawGraphics();

			e.Graphics.DrawImage(bmp, 0, 0);
		}



		/// <summary>
		/// Inverse of the drag mapping: value 2500 in 0..10000 gives 0.25.
		/// </summary>
		private void SynchControl()
		{
			CurrentTop = (float)(topValue - topMin) / (topMax - topMin);
			CurrentBot = (float)(bottomValue - bottomMin) / (bottomMax - bottomMin);
		}

		/// <summary>
		/// Writes the default without setting ignore, so the TextChanged handler clamps it, syncs
		/// the fraction and raises ValueChanged.
		/// </summary>
		private void resettop_Click(object sender, EventArgs e)
		{
			tVal.Text = defaultTop.ToString();
		}

		private void resetbot_Click(object sender, EventArgs e)
		{
			bVal.Text = defaultBot.ToString();
		}
	}
}
