/*
 * Lets the user pick hue and saturation on a colored disc while keeping the brightness of
 * HsvColor. CreateWheel renders the disc into a bitmap cached in _wheel; the bitmap is dropped on
 * resize and on dispose, and OnPaint rebuilds it at the current Radius. A left mouse press starts
 * tracking, and until a mouse button is released every move goes through SetColorFromPoint. That
 * method maps the point to hue and saturation with the same angle and distance formulas that
 * CreateWheel uses, then assigns HsvColor, which repaints and raises ColorChanged only on a real
 * change. OnPaint places the marker by reversing that mapping.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using PaintDotNet;

namespace ControlExtensions
{
    /// <summary>
    /// Hue and saturation wheel: the angle is the hue (0 at the right, counter-clockwise), the
    /// distance from the centre the saturation. The value (brightness) of HsvColor is kept as it
    /// is; the wheel is drawn at full value. Clicking or dragging picks a color.
    /// </summary>
    public sealed class ControlColorWheel : Control
    {
        /// <summary>
        /// Saturation 0 puts the starting marker at the centre of the wheel.
        /// </summary>
        private HsvColor _hsvColor = new HsvColor(0, 0, 100);
        private Bitmap _wheel;
        private bool _tracking;

        public event EventHandler ColorChanged;

        public ControlColorWheel()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        public HsvColor HsvColor
        {
            get { return _hsvColor; }
            set
            {
                // Drags that stay on the same hue and saturation raise no further ColorChanged
                // events.
                if (value != _hsvColor)
                {
                    _hsvColor = value;
                    Invalidate();
                    ColorChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        private int Radius
        {
            // Half the smaller side less a scaled margin, and never below 1: at 100×80 and no
            // scaling, this is 40 - 3 = 37.
            get { return Math.Max(1, Math.Min(Width, Height) / 2 - Ui.ScaleWidth(3)); }
        }

        private Point Center
        {
            get { return new Point(Width / 2, Height / 2); }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _wheel != null)
            {
                _wheel.Dispose();
                _wheel = null;
            }
            base.Dispose(disposing);
        }

        protected override void OnResize(EventArgs e)
        {
            // The cached bitmap's size depends on Radius, so a resize throws it away; the next
            // paint rebuilds it.
            if (_wheel != null)
            {
                _wheel.Dispose();
                _wheel = null;
            }
            base.OnResize(e);
        }

        /// <summary>
        /// Renders the wheel once per size: each pixel inside the circle gets the hue of its angle
        /// and the saturation of its distance, at full value.
        /// </summary>
        private Bitmap CreateWheel(int radius)
        {
            // An odd size puts the centre on pixel (radius, radius).
            int size = 2 * radius + 1;
            Bitmap bitmap = new Bitmap(size, size, PixelFormat.Format32bppArgb);
            for (int y = 0; y < size; y++)
            {
                for (int x = 0; x < size; x++)
                {
                    // dy is flipped so that up is positive, which makes the hue run
                    // counter-clockwise from the right.
                    double dx = x - radius, dy = radius - y;
                    double dist = Math.Sqrt(dx * dx + dy * dy);
                    // The half-pixel allowance keeps the rim pixels; pixels outside it stay
                    // transparent.
                    if (dist > radius + 0.5)
                    {
                        continue;
                    }
                    // Adding 360 before the modulo turns negative angles positive: straight down
                    // is atan2(-1, 0) = -90°, which gives 270; an angle that rounds to 360 wraps
                    // to 0.
                    int hue = (int)Math.Round(Math.Atan2(dy, dx) * 180 / Math.PI + 360) % 360;
                    int sat = (int)Math.Round(Math.Min(1.0, dist / radius) * 100);
                    bitmap.SetPixel(x, y, new HsvColor(hue, sat, 100).ToColor());
                }
            }
            return bitmap;
        }

        private void SetColorFromPoint(Point p)
        {
            Point c = Center;
            double dx = p.X - c.X, dy = c.Y - p.Y;
            int hue = (int)Math.Round(Math.Atan2(dy, dx) * 180 / Math.PI + 360) % 360;
            // The distance is clamped to the radius, so dragging outside the disc picks the rim
            // color at that angle (saturation 100).
            int sat = (int)Math.Round(Math.Min(1.0, Math.Sqrt(dx * dx + dy * dy) / Radius) * 100);
            HsvColor = new HsvColor(hue, sat, _hsvColor.Value);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                _tracking = true;
                SetColorFromPoint(e.Location);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_tracking)
            {
                SetColorFromPoint(e.Location);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Any released button ends tracking, not just the left one.
            _tracking = false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            int radius = Radius;
            if (_wheel == null)
            {
                _wheel = CreateWheel(radius);
            }
            Point c = Center;
            if (Enabled)
            {
                e.Graphics.DrawImage(_wheel, c.X - radius, c.Y - radius, _wheel.Width, _wheel.Height);
            }
            else
            {
                // When disabled, the same bitmap is drawn greyed against the back color.
                ControlPaint.DrawImageDisabled(e.Graphics, _wheel, c.X - radius, c.Y - radius, BackColor);
            }

            // The marker: a small ring at the picked hue and saturation.
            double angle = _hsvColor.Hue * Math.PI / 180;
            // Reverses the picking formulas; sine is subtracted because screen y grows downward.
            double dist = _hsvColor.Saturation * radius / 100.0;
            int mx = c.X + (int)Math.Round(Math.Cos(angle) * dist);
            int my = c.Y - (int)Math.Round(Math.Sin(angle) * dist);
            int m = Ui.ScaleWidth(3);
            // A black ring 1 pixel outside a white one, so the marker stays visible on both light
            // and dark hues.
            e.Graphics.DrawEllipse(Pens.Black, mx - m - 1, my - m - 1, 2 * m + 2, 2 * m + 2);
            e.Graphics.DrawEllipse(Pens.White, mx - m, my - m, 2 * m, 2 * m);
            base.OnPaint(e);
        }
    }
}
