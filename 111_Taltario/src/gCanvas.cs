/*
 * Shows an image scaled by ZoomFactor with text annotations drawn over it, and lets the mouse
 * select and drag them. Mouse positions are divided by the zoom into image coordinates, where
 * annotations live. A press hit-tests from the topmost annotation down and records the grab
 * offset, a left-button move shifts the current annotation, and a release ends the drag. Every
 * property setter and each annotation's Changed event invalidate the control, so OnPaint redraws
 * it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Taltario
{
    /// <summary>
    /// The preview canvas: shows Image at ZoomFactor with the text annotations over it. A click
    /// selects the annotation under the mouse (raising IsSelected) and a drag moves it.
    /// AnnotatedImage is the image with every annotation drawn on it at full size.
    /// </summary>
    public class gCanvas : UserControl
    {
        public delegate void IsSelectedEventHandler(object sender);

        public event IsSelectedEventHandler IsSelected;

        /// <summary>
        /// List order is paint order: later entries are drawn on top and are hit-tested first.
        /// </summary>
        private readonly List<gAnnotater> annotations = new List<gAnnotater>();
        private gAnnotater _CurrgAnnotater;
        private Image _Image;
        private double _ZoomFactor = 1.0;
        /// <summary>
        /// Grab point minus the annotation's Location, in image coordinates. A press at (50,40) on
        /// an annotation at (30,30) stores (20,10), so a move to (70,60) puts it at (50,50).
        /// </summary>
        private PointF dragOffset;
        private bool dragging;

        public gCanvas()
        {
            this.DoubleBuffered = true;
        }

        public gAnnotater CurrgAnnotater
        {
            get { return _CurrgAnnotater; }
            set { _CurrgAnnotater = value; this.Invalidate(); }
        }

        public Image Image
        {
            get { return _Image; }
            set { _Image = value; this.Invalidate(); }
        }

        /// <summary>
        /// ToImage divides by this value and OnPaint scales by it, so it must be non-zero.
        /// </summary>
        public double ZoomFactor
        {
            get { return _ZoomFactor; }
            set { _ZoomFactor = value; this.Invalidate(); }
        }

        /// <summary>
        /// A new picture each time it is read; a value set is not kept, the picture always comes
        /// from Image and the annotations.
        /// </summary>
        public Image AnnotatedImage
        {
            get
            {
                Size size = _Image != null ? _Image.Size : this.ClientSize;
                // Bitmap refuses a zero width or height, so each side is at least 1. The caller
                // owns the new bitmap and should dispose it.
                Bitmap bmp = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    if (_Image != null)
                        g.DrawImage(_Image, 0, 0, size.Width, size.Height);
                    foreach (gAnnotater a in annotations)
                        a.Draw(g);
                }
                return bmp;
            }
            set { }
        }

        public void AddAnotation(string text)
        {
            gAnnotater a = new gAnnotater();
            a.Text = text;
            a.Changed += (s, e) => this.Invalidate();
            annotations.Add(a);
            this.CurrgAnnotater = a;
            IsSelected?.Invoke(this);
        }

        public void DeleteAnnotation()
        {
            if (_CurrgAnnotater == null)
                return;
            annotations.Remove(_CurrgAnnotater);
            this.CurrgAnnotater = null;
        }

        private PointF ToImage(Point p)
        {
            // At zoom 2, a click at (100,60) maps to image point (50,30).
            return new PointF((float)(p.X / _ZoomFactor), (float)(p.Y / _ZoomFactor));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            PointF p = ToImage(e.Location);
            for (int i = annotations.Count - 1; i >= 0; i--)
            {
                using (GraphicsPath path = annotations[i].GetPath())
                {
                    // Only the path's bounding rectangle is tested, so a click in a gap between
                    // glyphs still hits. On continue, the using block still disposes the path.
                    if (!path.GetBounds().Contains(p))
                        continue;
                }
                this.CurrgAnnotater = annotations[i];
                dragOffset = new PointF(p.X - _CurrgAnnotater.Location.X, p.Y - _CurrgAnnotater.Location.Y);
                dragging = true;
                IsSelected?.Invoke(this);
                return;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // A press with any button selects an annotation and sets dragging, but only a move
            // with the left button held shifts the annotation.
            if (!dragging || _CurrgAnnotater == null || e.Button != MouseButtons.Left)
                return;
            PointF p = ToImage(e.Location);
            _CurrgAnnotater.Location = new PointF(p.X - dragOffset.X, p.Y - dragOffset.Y);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            dragging = false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.ScaleTransform((float)_ZoomFactor, (float)_ZoomFactor);
            if (_Image != null)
                g.DrawImage(_Image, 0, 0, _Image.Width, _Image.Height);
            foreach (gAnnotater a in annotations)
                a.Draw(g);
            if (_CurrgAnnotater != null)
                using (GraphicsPath path = _CurrgAnnotater.GetPath())
                using (Pen pen = new Pen(Color.Blue, 1f / (float)_ZoomFactor) { DashStyle = DashStyle.Dash })
                {
                    RectangleF r = path.GetBounds();
                    g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
                }
        }
    }
}
