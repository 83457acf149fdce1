/*
 * Paints a color swatch through Ui.DrawColorRectangle, passing the stored color, selection and
 * enabled state. Changing either property triggers a repaint. The control also repaints on resize,
 * is double buffered and takes no focus.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.VisualStyles;

namespace ControlExtensions
{
    public sealed class ControlColorRectangle : Control
    {
        private Color _rectangleColor;
        public Color RectangleColor
        {
            get { return _rectangleColor; }
            set
            {
                _rectangleColor = value;
                Invalidate(true);
            }
        }

        private bool _Selected = true;
        public bool Selected
        {
            get { return _Selected; }
            set
            {
                // Repaints only when the selection state actually changes.
                if (value != _Selected)
                {
                    _Selected = value;
                    Invalidate();
                }
            }
        }
        
        protected override void OnPaint(PaintEventArgs e)
        {
            Ui.DrawColorRectangle(e.Graphics, ClientRectangle, _rectangleColor, true, Selected, Enabled, Orientation.Vertical);
            base.OnPaint(e);
        }
        
        /// <summary>
        /// Empty overrides that skip the base calls keep the MouseDown and MouseUp events from
        /// being raised to subscribers.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
        }
        
        protected override void OnMouseUp(MouseEventArgs e)
        {
        }


        public ControlColorRectangle() : base()
        {
            ResizeRedraw = true;
            DoubleBuffered = true;
            TabStop = false;

            // Clearing Selectable, together with TabStop false, keeps the swatch out of focus
            // handling.
            SetStyle(ControlStyles.Selectable, false);
        }
    }
}
