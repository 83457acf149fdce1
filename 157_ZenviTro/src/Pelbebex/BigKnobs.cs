using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Pelbebex
{
    /// <summary>
    /// A turning knob: KnobBase under, KnobDial turned to the value, KnobTop over. The dial stands at
    /// Offset degrees for minValue and turns through Span degrees up to maxValue. Dragging the mouse up
    /// or right turns it up by SpinRate per pixel.
    /// </summary>
    public class BigKnobs : UserControl
    {
        public delegate void ValueChangedEventHandler(object sender, float e);
        public event ValueChangedEventHandler ValueChanged;

        private float value;
        private Point last;

        public BigKnobs()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
        }

        public Image KnobBase { get; set; }
        public Image KnobDial { get; set; }
        public Image KnobTop { get; set; }
        public float minValue { get; set; }
        public float maxValue { get; set; } = 100F;
        public float Offset { get; set; }
        public float Span { get; set; } = 270F;
        public float SpinRate { get; set; } = 1F;

        public float Value
        {
            get { return value; }
            set
            {
                float v = Math.Max(minValue, Math.Min(maxValue, value));
                if (v == this.value) return;
                this.value = v;
                Invalidate();
                ValueChanged?.Invoke(this, v);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            last = e.Location;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button != MouseButtons.Left) return;
            Value += ((e.X - last.X) + (last.Y - e.Y)) * SpinRate;
            last = e.Location;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle r = ClientRectangle;
            if (KnobBase != null) g.DrawImage(KnobBase, r);
            if (KnobDial != null)
            {
                float range = maxValue - minValue;
                float angle = Offset + (range == 0 ? 0 : (value - minValue) / range * Span);
                GraphicsState state = g.Save();
                g.TranslateTransform(r.Width / 2f, r.Height / 2f);
                g.RotateTransform(angle);
                g.DrawImage(KnobDial, -r.Width / 2f, -r.Height / 2f, r.Width, r.Height);
                g.Restore(state);
            }
            if (KnobTop != null) g.DrawImage(KnobTop, r);
        }
    }
}
