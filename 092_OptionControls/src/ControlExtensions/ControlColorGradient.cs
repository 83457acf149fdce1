/*
 * A WinForms control that paints a gradient bar with triangle markers and turns clicks and drags
 * into a value from 0 to 255. The bar is inset on every side by four scaled pixels to leave room
 * for the markers. ValueFromPoint and OnPaint map between value and position across that same
 * inset rectangle, so they must change together. A left press starts tracking, and moves keep
 * setting Value until any button is released. The colour and orientation setters only repaint.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ControlExtensions
{
    /// <summary>
    /// A gradient bar from MinColor to MaxColor with a marker at Value (0 to 255). Vertical bars run
    /// from MinColor at the bottom to MaxColor at the top. Clicking or dragging sets Value.
    /// </summary>
    public sealed class ControlColorGradient : Control
    {
        private const int MaxValue = 255;

        private int _value;
        private Color _minColor = Color.Black;
        private Color _maxColor = Color.White;
        private Orientation _orientation = Orientation.Horizontal;
        /// <summary>
        /// True from a left press until the next button release; while it is set, every mouse move
        /// updates Value.
        /// </summary>
        private bool _tracking;

        public event Ui.IndexEventHandler ValueChanged;

        public ControlColorGradient()
        {
            // Double buffering avoids flicker during repeated repaints while dragging.
            // ResizeRedraw repaints the whole control on resize, because the bar's rectangle
            // depends on the control size.
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        public int Value
        {
            get { return _value; }
            set
            {
                // Out-of-range input is clamped, not rejected: -5 becomes 0 and 300 becomes 255.
                int v = value.Clamp(0, MaxValue);
                // Setting the current value does nothing, so neither a repaint nor ValueChanged
                // happens.
                if (v != _value)
                {
                    _value = v;
                    Invalidate();
                    // The event carries the clamped value, not the one assigned.
                    ValueChanged?.Invoke(this, new Ui.IndexEventArgs(v));
                }
            }
        }

        public Color MinColor
        {
            get { return _minColor; }
            set
            {
                if (value != _minColor)
                {
                    _minColor = value;
                    Invalidate();
                }
            }
        }

        public Color MaxColor
        {
            get { return _maxColor; }
            set
            {
                if (value != _maxColor)
                {
                    _maxColor = value;
                    Invalidate();
                }
            }
        }

        public Orientation Orientation
        {
            get { return _orientation; }
            set
            {
                if (value != _orientation)
                {
                    _orientation = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// The bar inside the room the markers need at both ends.
        /// </summary>
        private Rectangle GradientRectangle
        {
            get
            {
                int m = Ui.ScaleWidth(4);
                // Width and height stay at least 1, so a control smaller than both margins still
                // yields a usable rectangle.
                return new Rectangle(m, m, Math.Max(1, Width - 2 * m), Math.Max(1, Height - 2 * m));
            }
        }

        /// <summary>
        /// The marker's position along the bar: 0 at MinColor's end, MaxValue at MaxColor's.
        /// </summary>
        private int ValueFromPoint(Point p)
        {
            Rectangle r = GradientRectangle;
            // Vertical bars count up from the bottom row. For example, horizontally with margin 4
            // and Width 263, r.Left is 4 and r.Width is 255. A click at x = 131 then gives f = 127
            // / 254 = 0.5, and 127.5 rounds to the even value 128.
            double f = _orientation == Orientation.Vertical
                ? (double)(r.Bottom - 1 - p.Y) / Math.Max(1, r.Height - 1)
                : (double)(p.X - r.Left) / Math.Max(1, r.Width - 1);
            // Clicks in the margins, or drags past the control, give f below 0 or above 1, which
            // the clamp pins to 0 or 255.
            return ((int)Math.Round(f * MaxValue)).Clamp(0, MaxValue);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                _tracking = true;
                Value = ValueFromPoint(e.Location);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_tracking)
            {
                Value = ValueFromPoint(e.Location);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Any button release ends tracking, even a button that didn't start it.
            _tracking = false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle r = GradientRectangle;
            // When the control is disabled, both ends of the gradient are lightened.
            Color min = Enabled ? _minColor : ControlPaint.Light(_minColor);
            Color max = Enabled ? _maxColor : ControlPaint.Light(_maxColor);

            // A checkerboard under the bar shows the colors' transparency.
            using (HatchBrush checker = new HatchBrush(HatchStyle.LargeCheckerBoard, Color.LightGray, Color.White))
            {
                e.Graphics.FillRectangle(checker, r);
            }
            // Vertical bars run from max at the top to min at the bottom, and horizontal bars from
            // min at the left to max at the right, matching ValueFromPoint. The brush rectangle is
            // one pixel larger than the bar at each end of its axis, so the gradient's wrap-around
            // doesn't show at the bar's ends.
            using (LinearGradientBrush brush = _orientation == Orientation.Vertical
                ? new LinearGradientBrush(new Rectangle(r.X, r.Y - 1, r.Width, r.Height + 2), max, min, LinearGradientMode.Vertical)
                : new LinearGradientBrush(new Rectangle(r.X - 1, r.Y, r.Width + 2, r.Height), min, max, LinearGradientMode.Horizontal))
            {
                e.Graphics.FillRectangle(brush, r);
            }
            // The frame lies one pixel outside the bar, in the margin.
            e.Graphics.DrawRectangle(SystemPens.ControlDark, r.X - 1, r.Y - 1, r.Width + 1, r.Height + 1);

            // Two small triangles point at the value from both sides of the bar.
            int m = Ui.ScaleWidth(4);
            Brush markerBrush = Enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText;
            if (_orientation == Orientation.Vertical)
            {
                // This is the inverse of ValueFromPoint: value 0 is the bottom row and 255 the
                // top. For example, with Height 263, r.Bottom is 259 and r.Height is 255, so value
                // 255 gives y = 259 - 1 - 254 = 4, the top row.
                int y = r.Bottom - 1 - (int)Math.Round((double)_value * (r.Height - 1) / MaxValue);
                // The markers sit at the control's outer edges, in the margin, each pointing
                // inward at the value.
                e.Graphics.FillPolygon(markerBrush, new[] { new Point(0, y - m), new Point(m, y), new Point(0, y + m) });
                e.Graphics.FillPolygon(markerBrush, new[] { new Point(Width - 1, y - m), new Point(Width - 1 - m, y), new Point(Width - 1, y + m) });
            }
            else
            {
                int x = r.Left + (int)Math.Round((double)_value * (r.Width - 1) / MaxValue);
                e.Graphics.FillPolygon(markerBrush, new[] { new Point(x - m, 0), new Point(x, m), new Point(x + m, 0) });
                e.Graphics.FillPolygon(markerBrush, new[] { new Point(x - m, Height - 1), new Point(x, Height - 1 - m), new Point(x + m, Height - 1) });
            }
            base.OnPaint(e);
        }
    }
}
