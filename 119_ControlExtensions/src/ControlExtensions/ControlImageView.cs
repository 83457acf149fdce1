/*
 * Shows an Image inside a ControlDocView and adds its own scale factor and rotation, both pivoting
 * on ViewDocCenter, on top of the base view's zoom. Setting Image sets DocSize. Angle and
 * ScaleFactor redraw only when their values change. The PaintOnDoc handler fills the background,
 * lets a PaintPadding subscriber paint the corners a rotated image leaves bare, then transforms
 * and draws the image. ViewPointToDoc and DocPointToView apply the same scale and rotation, in
 * reverse and forward, so mouse positions match what is painted.
 */
namespace ControlExtensions
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using PaintDotNet;

    public class ControlImageView : ControlDocView
    {
        private Image _Image;
        private double _Angle;
        private double _ScaleFactor = 1;

        /// <summary>
        /// Starts with an empty document size; the image setter supplies the real size later.
        /// Drawing is wired through PaintOnDoc.
        /// </summary>
        public ControlImageView(DocViewFeature features)
            : base(Size.Empty, 1, null, features)
        {
            this.PaintOnDoc += ControlFrameView_PaintOnDoc;
        }

        /// <summary>
        /// Default feature set used by the parameterless constructor.
        /// </summary>
        public ControlImageView()
            : this(DocViewFeature.BindBoundsToView | DocViewFeature.HighQualityWhenScaleDown | DocViewFeature.SmallerThan1EqualSquarePixel)
        { }

        #region Properties
        /// <summary>
        /// 画像
        /// </summary>
        public Image Image
        {
            get { return _Image; }
            set
            {
                // A null image only clears DocSize; a non-null one sets DocSize to the image's
                // pixel size and then requests a redraw.
                _Image = value;
                if (_Image == null)
                {
                    DocSize = Size.Empty;
                }
                else
                {
                    DocSize = _Image.Size;
                    DocInvalidate();
                }
            }
        }

        /// <summary>
        /// 回転角度
        /// </summary>
        public double Angle
        {
            get { return _Angle; }
            set
            {
                // Skipping equal values avoids redraws when a caller sets the same angle again.
                if (value != _Angle)
                {
                    _Angle = value;
                    DocInvalidate();
                }
            }
        }

        /// <summary>
        /// 拡大率
        /// </summary>
        public double ScaleFactor
        {
            get { return _ScaleFactor; }
            set
            {
                if (value != _ScaleFactor)
                {
                    _ScaleFactor = value;
                    DocInvalidate();
                }
            }
        }
        #endregion

        #region Translate Rotate
        /// <summary>
        /// 中心からScaleを適用したときのの位置を返す
        /// </summary>
        private PointF ScaleAt(PointF p, PointF o, double scale)
        {
            // Moves p away from or toward o by scale; with o = (0,0) and scale 2, (10,0) goes to
            // (20,0).
            return new PointF((float)((p.X - o.X) * scale + o.X), (float)((p.Y - o.Y) * scale + o.Y));
        }

        /// <summary>
        /// 中心からAngle角だけ回転したときの位置を返す
        /// </summary>
        public static PointF RotateAt(PointF p, PointF o, double angleDeg)
        {
            // A standard 2D rotation about o. With y pointing down on screen, a positive angle
            // turns clockwise; (1,0) about the origin by 90 degrees lands on about (0,1).
            double angle = angleDeg * Math.PI / 180; // Degree→Radian
            double cosA = Math.Cos(angle);
            double sinA = Math.Sin(angle);
            return new PointF(
                (float)((p.X - o.X) * cosA - (p.Y - o.Y) * sinA + o.X),
                (float)((p.X - o.X) * sinA + (p.Y - o.Y) * cosA + o.Y));
        }

        /// <summary>
        /// ViewをDocの座標系における位置に変換する
        /// </summary>
        public PointF ViewPointToDoc(Point viewPoint)
        {
            // 回転の影響を戻す
            if (this.Angle != 0)
            {
                // Rotating by +Angle undoes the -Angle rotation used when painting. Both steps are
                // uniform and share one centre, so their order only affects rounding, since each
                // step rounds to whole pixels.
                PointF p = RotateAt(viewPoint, this.ViewDocCenter, this.Angle);
                viewPoint = new Point((int)Math.Round(p.X), (int)Math.Round(p.Y));
            }

            if (this.ScaleFactor != 1)
            {
                // Dividing by the factor undoes the painted scale; with a factor of 2, a point 40
                // px from centre maps back to 20 px.
                PointF p = ScaleAt(viewPoint, this.ViewDocCenter, 1 / ScaleFactor); // / で戻す
                viewPoint = new Point((int)Math.Round(p.X), (int)Math.Round(p.Y));
            }

            return base.ViewPointToDoc(viewPoint);
        }

        /// <summary>
        /// DocがViewにおける位置に変換する
        /// </summary>
        public PointF DocPointToView(PointF docPoint)
        {
            // The base zoom and offset come first; then the same scale and -Angle rotation used in
            // SetTransformation place the point where it is drawn.
            PointF pf = base.DocPointToView(docPoint);

            if (this.ScaleFactor != 1)
            {
                pf = ScaleAt(pf, this.ViewDocCenter, this.ScaleFactor);
            }

            if (this.Angle != 0)
            {
                pf = RotateAt(pf, this.ViewDocCenter, -this.Angle);
            }

            return pf;
        }
        #endregion

        /// <summary>
        /// Each transform is wrapped in a translate to ViewDocCenter and back, so scaling and
        /// rotating pivot on the document centre rather than the control origin.
        /// </summary>
        private void SetTransformation(Graphics g)
        {
            if (this.ScaleFactor != 1)
            {
                var center = this.ViewDocCenter;
                g.TranslateTransform(center.X, center.Y);
                g.ScaleTransform((float)this.ScaleFactor, (float)this.ScaleFactor);
                g.TranslateTransform(-center.X, -center.Y);
            }

            if (this.Angle != 0)
            {
                var center = this.ViewDocCenter;
                g.TranslateTransform(center.X, center.Y);
                g.RotateTransform((float)-this.Angle);
                g.TranslateTransform(-center.X, -center.Y);
            }
        }

        private void ControlFrameView_PaintOnDoc(object sender, PaintEventArgs e)
        {
            var g = e.Graphics;

            if (this.ShowCheckerboard)
            {
                FillRectangleWithCheckerboard(g, this.ViewDocBounds);
            }
            else
            {
                using (Brush bg = new SolidBrush(this.BackgroundColor))
                {
                    g.FillRectangle(bg, this.ViewDocBounds);
                }
            }

            // Runs only when rotated and a PaintPadding handler exists. The clip becomes the
            // document bounds minus the transformed image rectangle, which leaves the corners
            // around the tilted image. The transform is reset so the handler draws in plain view
            // coordinates, then the old clip is restored.
            if (PaintPadding != null && this.Angle != 0)
            {
                var clip = g.Clip;
                g.IntersectClip(this.ViewDocBounds);
                SetTransformation(g);
                g.ExcludeClip(new Rectangle(ViewDocBounds.X, ViewDocBounds.Y, ViewDocBounds.Width - 1, ViewDocBounds.Height - 1));
                g.ResetTransform();
                PaintPadding(this, e);
                g.Clip = clip;
            }

            SetTransformation(g);

            // Image
            g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;

            // Magnified views draw each source pixel as a sharp square aligned to the pixel grid,
            // not as a blended one.
            if (this.ViewCalibratedZoom > 1)
            {
                g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
            }

            // Effect 適用後の Image は Smooth が効かないので NearestNeighbor
            g.DrawImage(_Image, ViewDocBounds, new Rectangle(Point.Empty, _Image.Size), GraphicsUnit.Pixel);

            // Resets the transform so painting after this handler is not scaled or rotated.
            g.ResetTransform();
        }

        /// <summary>
        /// Raised only while rotated, with the clip limited to the uncovered corners of the
        /// document bounds.
        /// </summary>
        public event PaintEventHandler PaintPadding;

        #region DocBorder
        /// <summary>
        /// An empty BorderColor is replaced with black before drawing. The first ring sits one pen
        /// width outside the bounds, with width and height reduced by 1 because DrawRectangle
        /// includes its right and bottom edges. The second ring sits two pen widths further out,
        /// which leaves a gap between the rings.
        /// </summary>
        protected override void PaintDocBorder(Graphics g, Rectangle docViewBounds)
        {
            if (BorderColor == Color.Empty)
            {
                BorderColor = Color.Black;
            }

            if (BorderColor != Color.Empty)
            {
                float penWidth = Ui.ScaleWidth(1);

                using (Pen pen = new Pen(BorderColor, penWidth))
                {
                    var rect = docViewBounds;

                    rect.Inflate((int)pen.Width, (int)pen.Width);
                    rect.Width -= 1;
                    rect.Height -= 1;
                    g.DrawRectangle(pen, rect);

                    rect.Inflate((int)pen.Width, (int)pen.Width);
                    rect.Inflate((int)pen.Width, (int)pen.Width);
                    g.DrawRectangle(pen, rect);
                }
            }
        }
        #endregion
    }
}
