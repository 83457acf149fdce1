// Stand-in for the host's angle chooser control: a dial that holds an angle in degrees
// (-180..180), drawn as a circle with a hand; clicking or dragging sets the angle.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PaintDotNet
{
    public class AngleChooserControl : UserControl
    {
        private double angle;

        public event EventHandler ValueChanged;

        public AngleChooserControl()
        {
            DoubleBuffered = true;
        }

        public int Value
        {
            get { return (int)Math.Round(angle); }
            set { ValueDouble = value; }
        }

        public double ValueDouble
        {
            get { return angle; }
            set
            {
                double v = value % 360.0;
                if (v > 180.0) v -= 360.0;
                if (v < -180.0) v += 360.0;
                if (v == angle) return;
                angle = v;
                Invalidate();
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int d = Math.Min(ClientSize.Width, ClientSize.Height) - 2;
            if (d <= 0) return;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            float cx = d / 2f + 1, cy = d / 2f + 1, r = d / 2f;
            e.Graphics.DrawEllipse(SystemPens.ControlDark, 1, 1, d, d);
            double rad = angle * Math.PI / 180.0;
            e.Graphics.DrawLine(SystemPens.ControlText, cx, cy, cx + (float)(r * Math.Cos(rad)), cy - (float)(r * Math.Sin(rad)));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            SetFromPoint(e.Location);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left) SetFromPoint(e.Location);
        }

        private void SetFromPoint(Point p)
        {
            double dx = p.X - ClientSize.Width / 2.0, dy = ClientSize.Height / 2.0 - p.Y;
            if (dx == 0 && dy == 0) return;
            ValueDouble = Math.Atan2(dy, dx) * 180.0 / Math.PI;
        }
    }
}
