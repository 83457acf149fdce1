/*
 * Draws a gradient strip with two triangular markers and lets the mouse drag them, acting as a
 * two-ended range picker. Every value write goes through SetValue, which clamps to
 * 0..MaximumValue, ignores writes that change nothing, repaints and raises ValueChanged; changing
 * MaximumValue re-clamps both values the same way. Painting and hit-testing share BarBounds, an
 * inset of NubSize on every side that leaves room for the markers. ValueToPos and PosToValue map
 * between values and pixels along it. A drag remembers in tracking which mouse button started it
 * until a button is released.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace CondEffect
{
    /// <summary>
    /// A colour bar with two values on it: ValueFrom (the near nub) and ValueTo (the far nub),
    /// each from 0 to MaximumValue. The left mouse button moves ValueFrom and the right one
    /// ValueTo. ValueChanged carries 0 for ValueFrom and 1 for ValueTo.
    /// </summary>
    public class ColorBar : UserControl
    {
        /// <summary>
        /// Margin of the bar from each control edge and the depth of a nub triangle; the margin
        /// lets nubs drawn outside the bar still fit in the control.
        /// </summary>
        private const int NubSize = 6;

        private Color[] customGradient;
        private Color minColor = Color.Black;
        private Color maxColor = Color.White;
        private bool drawNearNub = true;
        private bool drawFarNub = true;
        private int maximumValue = 255;
        private int valueFrom;
        private int valueTo;
        private Orientation orientation = Orientation.Horizontal;
        /// <summary>
        /// Button that began the current drag, or None between drags; Track moves ValueFrom for
        /// Left and ValueTo for anything else.
        /// </summary>
        private MouseButtons tracking = MouseButtons.None;

        public event PaintDotNet.IndexEventHandler ValueChanged;

        public ColorBar()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        /// <summary>The bar's colours, spread evenly from 0 to MaximumValue; null draws MinColor to MaxColor.</summary>
        public Color[] CustomGradient
        {
            // Copies in both directions, so a caller can only change the colours through the
            // setter, which also repaints.
            get { return customGradient == null ? null : (Color[])customGradient.Clone(); }
            set { customGradient = value == null ? null : (Color[])value.Clone(); Invalidate(); }
        }

        public Color MinColor
        {
            get { return minColor; }
            set { minColor = value; Invalidate(); }
        }

        public Color MaxColor
        {
            get { return maxColor; }
            set { maxColor = value; Invalidate(); }
        }

        public bool DrawNearNub
        {
            get { return drawNearNub; }
            set { drawNearNub = value; Invalidate(); }
        }

        public bool DrawFarNub
        {
            get { return drawFarNub; }
            set { drawFarNub = value; Invalidate(); }
        }

        public Orientation Orientation
        {
            get { return orientation; }
            set { orientation = value; Invalidate(); }
        }

        public int MaximumValue
        {
            get { return maximumValue; }
            set
            {
                // Negative maximums become 0; reassigning both values runs them through SetValue's
                // clamp, e.g. dropping the maximum from 255 to 100 with ValueTo 200 sets ValueTo
                // to 100 and raises ValueChanged(1).
                maximumValue = Math.Max(0, value);
                ValueFrom = valueFrom;
                ValueTo = valueTo;
                Invalidate();
            }
        }

        public int ValueFrom
        {
            get { return valueFrom; }
            set { SetValue(0, value); }
        }

        public int ValueTo
        {
            get { return valueTo; }
            set { SetValue(1, value); }
        }

        private void SetValue(int index, int value)
        {
            value = Math.Max(0, Math.Min(maximumValue, value));
            // Returning on an unchanged value skips the repaint and keeps ValueChanged from firing
            // on each mouse move that stays on the same value.
            if ((index == 0 ? valueFrom : valueTo) == value)
            {
                return;
            }
            if (index == 0)
            {
                valueFrom = value;
            }
            else
            {
                valueTo = value;
            }
            Invalidate();
            OnValueChanged(index);
        }

        protected virtual void OnValueChanged(int index)
        {
            ValueChanged?.Invoke(this, new PaintDotNet.IndexEventArgs(index));
        }

        /// <summary>
        /// Width and height are kept at least 1 so a control smaller than two nub margins still
        /// yields a drawable rectangle and a positive Length.
        /// </summary>
        private Rectangle BarBounds => new Rectangle(NubSize, NubSize, Math.Max(1, Width - 2 * NubSize), Math.Max(1, Height - 2 * NubSize));

        private int Length => orientation == Orientation.Horizontal ? BarBounds.Width : BarBounds.Height;

        private int ValueToPos(int value)
        {
            // Maps 0..MaximumValue onto Length - 1 pixels so the maximum lands on the bar's last
            // pixel; e.g. control width 100 gives Length 88, and with max 255 value 128 gives
            // round(128*87/255) = 44, plus Left 6 is x 50.
            int pos = maximumValue == 0 ? 0 : (int)Math.Round((double)value * (Length - 1) / maximumValue);
            return (orientation == Orientation.Horizontal ? BarBounds.Left : BarBounds.Top) + pos;
        }

        private int PosToValue(Point p)
        {
            int pos = orientation == Orientation.Horizontal ? p.X - BarBounds.Left : p.Y - BarBounds.Top;
            // Inverse of ValueToPos, though rounding means it is not always exact; points beyond
            // the bar give values below 0 or above the maximum, which SetValue clamps, and a bar
            // one pixel long always yields 0.
            return Length <= 1 ? 0 : (int)Math.Round((double)pos * maximumValue / (Length - 1));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle bar = BarBounds;
            Color[] colors = customGradient != null && customGradient.Length > 0 ? customGradient : new[] { minColor, maxColor };
            // A single colour is doubled so the blend has two stops and the position division
            // below never divides by zero; an empty custom gradient already fell back to MinColor
            // and MaxColor.
            if (colors.Length == 1)
            {
                colors = new[] { colors[0], colors[0] };
            }
            float angle = orientation == Orientation.Horizontal ? 0f : 90f;
            using (LinearGradientBrush brush = new LinearGradientBrush(bar, colors[0], colors[colors.Length - 1], angle))
            {
                ColorBlend blend = new ColorBlend(colors.Length);
                for (int i = 0; i < colors.Length; ++i)
                {
                    blend.Colors[i] = colors[i];
                    // Stops are spread evenly from 0 to 1, e.g. three colours sit at 0, 0.5 and 1.
                    blend.Positions[i] = (float)i / (colors.Length - 1);
                }
                brush.InterpolationColors = blend;
                e.Graphics.FillRectangle(brush, bar);
            }
            // Width and height are reduced by one so the outline lies inside the bar rectangle.
            e.Graphics.DrawRectangle(SystemPens.ControlDark, bar.X, bar.Y, bar.Width - 1, bar.Height - 1);

            if (drawNearNub)
            {
                DrawNub(e.Graphics, ValueToPos(valueFrom), true);
            }
            if (drawFarNub)
            {
                DrawNub(e.Graphics, ValueToPos(valueTo), false);
            }
        }

        /// <summary>A triangle pointing at the bar: the near nub above (or left of) it, the far one below (or right).</summary>
        private void DrawNub(Graphics g, int pos, bool near)
        {
            Rectangle bar = BarBounds;
            Point[] pts;
            if (orientation == Orientation.Horizontal)
            {
                // The tip touches the bar edge and the base sits NubSize beyond it, reaching
                // NubSize/2 + 1 = 4 pixels either side of pos.
                int y = near ? bar.Top : bar.Bottom;
                int dy = near ? -NubSize : NubSize;
                pts = new[] { new Point(pos, y), new Point(pos - NubSize / 2 - 1, y + dy), new Point(pos + NubSize / 2 + 1, y + dy) };
            }
            else
            {
                int x = near ? bar.Left : bar.Right;
                int dx = near ? -NubSize : NubSize;
                pts = new[] { new Point(x, pos), new Point(x + dx, pos - NubSize / 2 - 1), new Point(x + dx, pos + NubSize / 2 + 1) };
            }
            // Near nub is black with a white outline and far nub the reverse, so the two stay
            // distinct on any gradient.
            g.FillPolygon(near ? Brushes.Black : Brushes.White, pts);
            g.DrawPolygon(near ? Pens.White : Pens.Black, pts);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Only the left and right buttons start a drag; the press itself moves the value, so a
            // click without movement still sets it.
            if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
            {
                tracking = e.Button;
                Track(e.Location);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (tracking != MouseButtons.None)
            {
                Track(e.Location);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (tracking != MouseButtons.None)
            {
                // The release point is applied before tracking is cleared, so the final value
                // matches where the button came up.
                Track(e.Location);
                tracking = MouseButtons.None;
            }
        }

        private void Track(Point p)
        {
            if (tracking == MouseButtons.Left)
            {
                ValueFrom = PosToValue(p);
            }
            else
            {
                ValueTo = PosToValue(p);
            }
        }
    }
}
