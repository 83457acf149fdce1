using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Effects.Properties;

namespace ControlExtensions
{
    /// <summary>
    /// Ruler strip along one edge of a document view; it draws labelled tick marks in the view's
    /// document unit, highlights the pointer position, and lets the user drag guide lines out of
    /// it, or add and remove them from the context menu.
    /// </summary>
    class ControlDocRuler : UserControl
    {
        /// <summary>
        /// Multipliers cycled to grow the label step through 1, 2, 5, 10, 20, 50, 100... so labels
        /// keep a round spacing.
        /// </summary>
        private static readonly float[] MajorDivisors = { 2f, 2.5f, 2f };
        // pen width to use in rendering
        private float _penWidth;
        // parent document window
        private ControlDocView _viewer;
        // bounds of document in our client coordinates
        private Rectangle _rulerDocBounds;
        // origin of ruler in our client coordinates; computed from _rulerDocBounds
        private Point _rulerOrigin;
        // scale for rendering document units in our client coordinates;
        // computed from _rulerDocBounds
        private double _rulerScale;
        // document position of ruler; if invalid, the position is not within
        // visible portion of canvas
        private PointF _docPosition;
        private Boolean _docPositionValid;
        // scale from document units to document position units
        private double _rulerDpu;
        // guide being created or changed
        private ControlDocView.GuideLine guideLine;
        // cursors
        private Cursor CursorVSplit;
        private Cursor CursorHSplit;

        // document ruler bounds change event handler
        public void AdaptDocBounds()
        {
            Size docSize = _viewer.DocSize;
            // The view bounds are mapped through screen coordinates so that they land in this
            // ruler's client space, whatever the two controls' relative placement.
            _rulerDocBounds = this.RectangleToClient(
                _viewer.RectangleToScreen(_viewer.ViewDocBounds));
            _rulerOrigin = new Point(_rulerDocBounds.Left, _rulerDocBounds.Top);
            // A zero-width document falls back to a scale of 1 to avoid dividing by zero.
            _rulerScale = (docSize.Width == 0)
                ? 1 : (((double)_rulerDocBounds.Width)/docSize.Width);
            // compute scale between doc position units {px, %, mm...}
            // & our client coords, which are always in pixels.
            switch (_viewer.DocUnit)
            {
                case DocUnitEnum.Pixel:
                    _rulerDpu = _rulerScale;
                    break;
                case DocUnitEnum.Percent:
                    // Percent is measured along this ruler's own axis, so 100% spans the full
                    // document width or height; for a 400 px wide document at scale 1 this gives 4
                    // client pixels per percent.
                    _rulerDpu = _rulerScale *
                        ((Orientation == Orientation.Horizontal) ? docSize.Width : docSize.Height) / 100;
                    break;
                case DocUnitEnum.Inch:
                    _rulerDpu = _rulerScale * _viewer.DocDpi;
                    break;
                case DocUnitEnum.Centimeter:
                    // 2.54 cm per inch; at 300 dpi and scale 1 this gives about 118 client pixels
                    // per centimetre.
                    _rulerDpu = _rulerScale * _viewer.DocDpi / 2.54;
                    break;
                case DocUnitEnum.Millimeter:
                    _rulerDpu = _rulerScale * _viewer.DocDpi / 25.4;
                    break;
            }
            // always update display
            Invalidate();
            // Update forces the repaint now rather than waiting for the next paint message, so the
            // ruler stays in step with the view while it scrolls or zooms.
            Update();
        }

        private int DocPosition(Point p)
        {
            // Ruler client point -> screen -> view client -> document, so the position matches
            // what the view shows under the same screen point.
            PointF x = _viewer.ViewPointToDoc(_viewer.PointToClient(PointToScreen(p)));
            double z = (Orientation == Orientation.Horizontal) ? x.X : x.Y;
            // Floor rather than truncation, so points left of or above the document origin map to
            // -1, not 0.
            return (int)Math.Floor(z);
        }

        // find an existing guide that could be moved to the specified
        // point in this ruler's control space.
        // this is used to facilitate moving existing guides
        // rather than moving them by creating a new duplicate guide.
        private ControlDocView.GuideLine FindGuide(Point p)
        {
            switch (Orientation)
            {
                case Orientation.Horizontal:
                    // A horizontal ruler creates and moves vertical guides, so the search is along
                    // X within about 2 scaled pixels either side of the pointer.
                    return _viewer.GuidesFind(
                        System.Windows.Forms.Orientation.Vertical,
                        DocPosition(new Point(p.X - Ui.ScaleWidth(2), 0)),
                        DocPosition(new Point(p.X + Ui.ScaleWidth(2), 0)));
                default:
                    return _viewer.GuidesFind(
                        System.Windows.Forms.Orientation.Horizontal,
                        DocPosition(new Point(0, p.Y - Ui.ScaleHeight(2))),
                        DocPosition(new Point(0, p.Y + Ui.ScaleHeight(2))));
            }
        }

        // handle mouse press actions
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // find guide under mouse pointer
                guideLine = FindGuide(e.Location);
                // No guide near the pointer, so a new one is created at the pointer and added to
                // the view at once, so that it follows the drag from the first move.
                if (guideLine == null)
                {
                    // create new guide
                    guideLine = new ControlDocView.GuideLine(
                        (Orientation == Orientation.Horizontal)
                            ? System.Windows.Forms.Orientation.Vertical
                            : System.Windows.Forms.Orientation.Horizontal,
                            DocPosition(e.Location));
                    _viewer.GuidesAdd(guideLine);
                }
                // make guides visible
                _viewer.ShowGuides = true;

                // change cursor to split cursors
                Cursor = SplitCursor(Orientation);
            }
            base.OnMouseDown(e);
        }

        // handle mouse release actions
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // cancel new guide (or move existing guide) if mouse outside ruler
            if (e.Button == MouseButtons.Left)
            {
                if (guideLine != null)
                {
                    // if still over region, moving guide
                    guideLine.Visible = ClientRectangle.Contains(e.Location);
                    // Releasing outside the ruler, or dragging back into it... the guide is kept
                    // only when released inside the client area, otherwise it is removed, which
                    // covers both new and moved guides.
                    if (!guideLine.Visible)
                    {
                        _viewer.GuidesRemove(guideLine);
                    }
                    // release tracking guide
                    guideLine = null;
                }
                // change cursor to arrow
                Cursor = Cursors.Arrow;
            }
            base.OnMouseUp(e);
        }

        // handle mouse move actions
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // tracking new guide or moving existing guide
            if (guideLine != null)
            {
                // if still over region, moving guide
                guideLine.Visible = ClientRectangle.Contains(e.Location);

                // change guide to new position
                // compute position in source image space
                guideLine.DocPosition = DocPosition(e.Location);

                // mark the viewer needing to redraw
                _viewer.Invalidate();
            }
            // tracking for guides
            else
            {
                // find guide under mouse pointer
                if (FindGuide(e.Location) != null)
                {
                    // change cursor to split ruler
                    Cursor = SplitCursor(Orientation);
                }
                else
                {
                    // don't change cursor; not in guides region
                    Cursor = Cursors.Arrow;
                }
            }
            base.OnMouseMove(e);
        }
        
        // create dynamic context menu
        private void ContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // attach to sender & clear contents
            ContextMenuStrip contextMenuStrip = sender as ContextMenuStrip;
            // clear menu items
            contextMenuStrip.Items.Clear();
            // find guide near point
            ControlDocView.GuideLine guideLine = FindGuide(
                PointToClient(MousePosition));
            // test for removal or creation
            if (guideLine != null)
            {
                // show menu item to delete guide
                contextMenuStrip.Items.Add(new ToolStripMenuItem(
                    Ui.MapKeyToText("Command.View.Guides.Remove"),
                    null, new EventHandler(RemoveGuide))
                { Tag = guideLine });
                // show context menu
                e.Cancel = false;
            }
            else
            {
                // create new guide
                guideLine = new ControlDocView.GuideLine(
                    (Orientation == Orientation.Horizontal) ? Orientation.Vertical : Orientation.Horizontal,
                    DocPosition(PointToClient(MousePosition)));
                // show menu item to add guide
                contextMenuStrip.Items.Add(
                    new ToolStripMenuItem(
                    Ui.MapKeyToText("Command.View.Guides.Add"),
                    null, new EventHandler(AddGuide)) { Tag = guideLine });
                // show context menu
                e.Cancel = false;
            }
        }

        // handle guide menu actions
        private void RemoveGuide(object sender, EventArgs e)
        {
            // remove tagged guide
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            // Tag holds the guide captured when the menu opened, not one found at the current
            // pointer position.
            _viewer.GuidesRemove(menuItem.Tag as ControlDocView.GuideLine);
        }

        private void AddGuide(object sender, EventArgs e)
        {
            // add tagged guide
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            // The guide was only built, not added, while the menu opened; it is added only if the
            // user picks the item.
            _viewer.GuidesAdd(menuItem.Tag as ControlDocView.GuideLine);
            _viewer.ShowGuides = true;
        }

        private Cursor SplitCursor(Orientation orientation)
        {
            switch (orientation)
            {
                // vertical split cursor shows resize horizontally
                case Orientation.Horizontal:
                    if (CursorVSplit == null)
                    {
                        // At scaling under 2x the system split cursors are used; above that a
                        // bitmap cursor is built so that it is not drawn tiny.
                        if (Ui.ScaleWidth(1) < 2)
                            CursorVSplit = Cursors.VSplit;
                        else
                        {
                            CursorVSplit = UiCursor.CursorFromBitmap(
                                Resources.Cursor_Vsplit32_Hot_at_15_15,
                                16, 16);
                        }
                    }
                    return CursorVSplit;
                // horizontal split cursor mirrors to resize vertically
                default:
                    if (CursorHSplit == null)
                    {
                        if (Ui.ScaleWidth(1) < 2)
                            CursorHSplit = Cursors.HSplit;
                        else
                        {
                        // The bitmap is copied before rotating so the shared resource image stays
                        // unrotated for the vertical cursor; the hot spot shifts to 17,16 to
                        // follow the rotation.
                        Bitmap bmp =
                            new Bitmap(Resources.Cursor_Vsplit32_Hot_at_15_15);
                        bmp.RotateFlip(RotateFlipType.Rotate90FlipNone);
                        CursorHSplit = UiCursor.CursorFromBitmap(bmp, 17, 16);
                        // The cursor is built from the bitmap before this point, so the bitmap can
                        // be disposed here.
                        bmp.Dispose();
                        }
                    }
                    return CursorHSplit;
            }
        }

        // handle paint callback - disable background rendering because all
        // of our window space is used for ruler
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // no base call; always opaque
        }

        // handle paint event
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            // fill window background
            using (Brush brush = new SolidBrush(BackColor))
                graphics.FillRectangle(brush, ClientRectangle);
            // draw divider line on external edge
            using (Pen pen = new Pen(ForeColor, _penWidth))
            {
                if (Orientation == Orientation.Horizontal)
                    graphics.DrawLine(pen, ClientRectangle.X, ClientRectangle.Bottom - 1,
                        ClientRectangle.Right, ClientRectangle.Bottom - 1);
                else
                    graphics.DrawLine(pen, ClientRectangle.Right - 1, ClientRectangle.Y,
                        ClientRectangle.Right - 1, ClientRectangle.Bottom);
                // test that document is displayed
                if (_rulerDocBounds.Width > 0 && _rulerDocBounds.Height > 0)
                {
                    // draw document position line if visible
                    if (_docPositionValid)
                    {
                        using (Brush brush = new SolidBrush(SystemColors.Highlight))
                        {
                            RectangleF rectDocPos;
                            // The highlight covers one whole document unit cell, and is at least 1
                            // pixel wide when zoomed out.
                            if (Orientation == Orientation.Horizontal)
                                rectDocPos = new RectangleF(
                                    (float)(_rulerOrigin.X + Math.Floor(_docPosition.X) * _rulerScale), ClientRectangle.Y,
                                    (float)Math.Max(_rulerScale, 1), ClientRectangle.Height - 1);
                            else
                                rectDocPos = new RectangleF(
                                    ClientRectangle.X, (float)(_rulerOrigin.Y + Math.Floor(_docPosition.Y) * _rulerScale),
                                    ClientRectangle.Width - 1, (float)Math.Max(_rulerScale, 1));
                            graphics.FillRectangle(brush, rectDocPos);
                        }
                    }

                    // compute step between labelled major tick marks
                    float majorLabelRenderStep = (float)(1.0 * _rulerDpu);
                    float majorStep = 1;
                    // The label step grows until labels are over about 30 scaled pixels apart; at
                    // 0.5 px per unit this stops at a step of 100 units (50 px).
                    for (int majorBumpCounter = 0; (majorLabelRenderStep * majorStep) <= Ui.ScaleWidth(30); majorBumpCounter++)
                    {
                        majorStep *= MajorDivisors[majorBumpCounter % MajorDivisors.Length];
                    }
                    // bounds
                    double minDocPos, maxDocPos;
                    if (Orientation == Orientation.Horizontal)
                    {
                        // Only the clip region is converted into document units, so a partial
                        // repaint draws just the ticks it needs.
                        minDocPos = (e.ClipRectangle.Left - _rulerOrigin.X) / _rulerDpu;
                        maxDocPos = (e.ClipRectangle.Right - _rulerOrigin.X) / _rulerDpu;
                    }
                    else
                    {
                        minDocPos = (e.ClipRectangle.Top - _rulerOrigin.Y) / _rulerDpu;
                        maxDocPos = (e.ClipRectangle.Bottom - _rulerOrigin.Y) / _rulerDpu;
                    }
                    // Rounded outward to multiples of the step so that ticks partly inside the
                    // clip are still drawn.
                    int minMajorTicMark = (int)(Math.Floor(minDocPos / majorStep) * majorStep);
                    int maxMajorTicMark = (int)(Math.Ceiling(maxDocPos / majorStep) * majorStep);

                    // draw divide positions
                    StringFormat format = new StringFormat();
                    if (Orientation == Orientation.Horizontal)
                    {
                        format.Alignment = StringAlignment.Near;
                        format.LineAlignment = StringAlignment.Near;
                    }
                    else
                    {
                        format.FormatFlags |= StringFormatFlags.DirectionVertical;
                        format.Alignment = StringAlignment.Near;
                        format.LineAlignment = StringAlignment.Near;
                    }
                    using (Pen charPen = new Pen(ForeColor, _penWidth))
                    using (Brush textBrush = new SolidBrush(ForeColor))
                    {
                        graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                        // The step is cast to int, so 2.5 becomes 2 here; the first bump from 2 to
                        // 5 relies on the product being computed as a float.
                        for (int majorCounter = minMajorTicMark; majorCounter < maxMajorTicMark; majorCounter += (int)majorStep)
                        {
                            string textToPrint = majorCounter.ToString();
                            if (Orientation == Orientation.Horizontal)
                            {
                                float xOffset = (float)(_rulerOrigin.X + majorCounter * majorLabelRenderStep);
                                graphics.DrawLine(charPen, xOffset, ClientRectangle.Y,
                                    xOffset, ClientRectangle.Bottom - 1);
                                graphics.DrawString(textToPrint, Font, textBrush,
                                    new PointF(xOffset, 0), format);
                            }
                            else
                            {
                                float yOffset = (float)(_rulerOrigin.Y + majorCounter * majorLabelRenderStep);
                                graphics.DrawLine(charPen, ClientRectangle.X, yOffset,
                                    ClientRectangle.Right - 1, yOffset);
                                graphics.DrawString(textToPrint, Font, textBrush,
                                    new PointF(0, yOffset), format);
                            }
                        }
                    }
                }
            }
        }

        // handle document mouse location change
        void _viewer_DocMouseLocationChanged(object sender, ControlDocView.DocPositionEventArgs e)
        {
            _docPosition = e.Location;
            // The position counts as valid only along this ruler's axis, so one ruler can
            // highlight while the other does not.
            _docPositionValid = (Orientation == Orientation.Horizontal) ? e.ValidX : e.ValidY;
            Invalidate();
        }

        public System.Windows.Forms.Orientation Orientation { get; private set; }

        public ControlDocRuler(ControlDocView viewer, System.Windows.Forms.Orientation orientation)
        {
            // cache arguments
            _viewer = viewer;
            // Subscribed for the control's lifetime; the ruler holds the viewer, and the viewer's
            // event holds the ruler.
            _viewer.DocMouseLocationChanged += new EventHandler<ControlDocView.DocPositionEventArgs>(_viewer_DocMouseLocationChanged);
            Orientation = orientation;
            // initialize control
            ResizeRedraw = true;
            // Double buffering keeps the ruler from flickering, since it is repainted on every
            // pointer move and OnPaintBackground does nothing.
            DoubleBuffered = true;
            Cursor = Cursors.Arrow;
            // setup rendering
            _penWidth = 1;
            // disable tabbing
            TabStop = false;
            // create context menu to add and remove guides
            // dynamically in response to right mouse button
            this.ContextMenuStrip = new ContextMenuStrip();
            // The menu items are rebuilt on each opening so that they reflect the guide under the
            // pointer at that moment.
            this.ContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(ContextMenuStrip_Opening);
        }
    }
}
