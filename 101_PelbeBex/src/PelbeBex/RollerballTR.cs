/*
 * Draws a ball with tilt and rotation, plus an outer ring angle, in a 100 by 100 area, and mirrors
 * the three values in numeric controls to its right. The values change through the public
 * properties, by dragging on panel1, or by editing the controls. The ignore flag keeps control
 * updates made by code from being read back. Ring is stored negated: the field holds the screen
 * rotation used for drawing, while the property and ringCtrl show its negative.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PelbeBex
{
	public partial class RollerBallTR : UserControl
	{
		private Point curpoint;
		private Bitmap bmp = new Bitmap(100, 100);
        /// <summary>
        /// DrawGraphics reads indexes 1 to 7 for the ball's bands, from dark to light.
        /// </summary>
        private Color[] CArray = new Color[] {Color.Red, Color.DimGray, Color.Gray, Color.DarkGray, Color.Silver, Color.LightGray, Color.WhiteSmoke, Color.White };

		private bool startflag;
		private float tilt;
		private float rotate;
		private float ring;
		private bool ringtrue;

		private bool ignore;

		public RollerBallTR()
		{
			InitializeComponent();
		}

		public float Tilt
		{
			get { return tilt; }
			set
			{
				tilt = value;
				tilt = tilt > 90 ? 90 : tilt < 0 ? 0 : tilt;

				ignore = true;
				tiltCtrl.Value = (int)tilt;
				ignore = false;

				OnValueChanged();
				Refresh();
			}
		}
		public float Rotation
		{
			get { return rotate; }
			set
			{
				rotate = value;
				// Wraps by one turn, so 200 becomes -160.
				rotate = rotate > 180 ? rotate - 360 : rotate < -180 ? rotate + 360 : rotate;

				ignore = true;
				spinCtrl.Value = (int)rotate;
				ignore = false;

				OnValueChanged();
				Refresh();
			}
		}
		public float Ring
		{
			get { return -ring; }
			set
			{
                ring = -value;
                ring = ring > 180 ? ring - 360 : ring < -180 ? ring + 360 : ring;

                ignore = true;
                ringCtrl.Value = -(int)ring;
                ignore = false;

				OnValueChanged();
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
		/// Rotates by rotate + 90 about the centre. Band i spans ±cos(10i°)·40 horizontally and
		/// runs vertically from -sin(10i° + tilt - 90°)·40 to -sin(10i° - tilt + 90°)·40. At tilt
		/// 90, band 1 is 78 px wide and 1 px tall.
		/// </summary>
		private void DrawGraphics()
		{
			float tilt2 = tilt - 90;
			float rotate2 = rotate + 90;
			float ring2 = ring;

			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.CompositingMode = CompositingMode.SourceOver;
				g.SmoothingMode = SmoothingMode.AntiAlias;
				g.CompositingQuality = CompositingQuality.HighQuality;

				g.ResetTransform();

				g.FillRectangle(new SolidBrush(BackColor), 0, 0, 100, 100);
				g.FillEllipse(new SolidBrush(Color.Black), 10, 10, 80, 80);

				g.TranslateTransform(50, 50);
				g.RotateTransform(rotate2);

				for (float i = 1; i < 8; i++)
				{
					int currad1 = (int)((float)Math.Cos(i * 10 / 180 * Math.PI) * 40);
					int y1 = -currad1;
					int y2 = currad1;
					int top1 = (int)(-Math.Sin((i * 10 + tilt2) / 180 * Math.PI) * 40);
					int btm1 = (int)(-Math.Sin((i * 10 - tilt2) / 180 * Math.PI) * 40);

					g.FillEllipse(new SolidBrush(CArray[(int)i]), y1, top1, y2 - y1, btm1 - top1 + 1);
				}

				g.ResetTransform();

				// The white band covers radii 40 to 50, and the grey marker is drawn across it at
				// angle ring.
				g.DrawEllipse(new Pen(Color.White, 10), 5, 5, 90, 90);
				g.TranslateTransform(50, 50);
				g.RotateTransform(ring2);
				g.DrawLine(new Pen(Color.Gray, 5), 40, 0, 49, 0);
			}
		}



		/// <summary>
		/// A press more than 40 px from the centre (50, 50) drags the ring; a nearer press drags
		/// the ball.
		/// </summary>
		private void panel1_MouseDown(object sender, MouseEventArgs e)
		{
			startflag = true;

			Point mpos = e.Location;
			float dist = (float)Math.Sqrt((mpos.Y - 50) * (mpos.Y - 50) + (mpos.X - 50) * (mpos.X - 50));
			ringtrue = dist > 40 ? true : false;

			Refresh();
		}
		private void panel1_MouseUp(object sender, MouseEventArgs e)
		{
			startflag = false;
			ringtrue = false;
			Refresh();
			OnValueChanged();
		}
		private void panel1_MouseMove(object sender, MouseEventArgs e)
		{
			if (!startflag)
				return;

			curpoint = e.Location;
			float angle = (float)Math.Atan2(curpoint.Y - 50, curpoint.X - 50) * 180 / (float)Math.PI;
			angle = angle > 180 ? angle - 360 : angle < -180 ? angle + 360 : angle;

			if (ringtrue)
			{
				ring = angle;
			}
			else
			{
				double dist1 = curpoint.X - 50;
				double dist2 = curpoint.Y - 50;

				// Distance is scaled so that 50 px means 90 degrees, then smoothed: from tilt 0, a
				// cursor 40 px out gives 72, and tilt becomes 18.
				float ndist = (float)Math.Sqrt(dist1 * dist1 + dist2 * dist2) * 90 / 50;
				tilt = tilt * 0.75f + ndist * 0.25f;
				tilt = tilt > 90 ? 90 : tilt < 0 ? 0 : tilt;
				rotate = angle;
			}

			// Refresh runs before ignore is cleared, so these control updates are not read back;
			// ValueChanged waits until release.
			ignore = true;
			tiltCtrl.Value = (int)tilt;
			spinCtrl.Value = (int)(rotate > 180 ? rotate - 360 : rotate < -180 ? rotate + 360 : rotate);
			ringCtrl.Value = -(int)(ring > 180 ? ring - 360 : ring < -180 ? ring + 360 : ring);

			Refresh();
			ignore = false;
		}



		/// <summary>
		/// Reads all three controls back, negating the ring, then repaints and raises ValueChanged.
		/// </summary>
		private void AllCtrl_ValueChanged(object sender, EventArgs e)
		{
			if (ignore)
				return;

			tilt = (float)tiltCtrl.Value;
			rotate = (float)spinCtrl.Value;
			ring = -(float)ringCtrl.Value;

			Refresh();
			OnValueChanged();
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			e.Graphics.FillRectangle(new SolidBrush(this.BackColor), 100, 0, 70, 100);
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			DrawGraphics();

			e.Graphics.DrawImage(bmp, 0, 0);
		}
	}
}
