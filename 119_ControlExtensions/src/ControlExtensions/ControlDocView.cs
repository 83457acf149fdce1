/*
 * Maps a document between document pixels and view pixels inside a WinForms user control. Every
 * state change funnels into UpdateView: size, dpi, unit, zoom, zoom mode, anchor, scroll, rulers,
 * scroll bars, and resizing through OnLayout. UpdateView recomputes the view rectangle left after
 * the rulers and scroll bars, refits the zoom when bound to the view, clamps the scroll and
 * derives _viewDocBounds. ViewPointToDoc and DocPointToView convert through that rectangle, so
 * they reflect the latest state only after UpdateView has run. Mouse, wheel, key and pointer input
 * turn into zoom and scroll calls or events for the owner.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ControlExtensions
{
    /// <summary>
    /// Zoomable, scrollable view of a document of DocSize pixels: it places the document in the
    /// view (ViewDocBounds) by zoom, scroll and alignment, shows rulers, scroll bars, guides, pixel
    /// grid and border, reports the document position under the mouse, and lets the owner paint
    /// the document itself (PaintOnDoc) and anything above it (PaintOnTop).
    /// </summary>
    public class ControlDocView : UserControl
    {
        #region Nested types
        /// <summary>
        /// Used by Command_View_Scroll. A line is 16 units from Ui.ScaleWidth/ScaleHeight, and a
        /// page is the view size less one line.
        /// </summary>
        public enum ScrollType { LineUp, LineDown, LineLeft, LineRight, PageUp, PageDown, PageLeft, PageRight }

        /// <summary>
        /// A guide across the document: a vertical guide stands at the column DocPosition, a
        /// horizontal one at the row DocPosition.
        /// </summary>
        public class GuideLine
        {
            /// <summary>
            /// The orientation is fixed when the guide is made; only the position and visibility
            /// can change later.
            /// </summary>
            public Orientation Orientation { get; private set; }
            public int DocPosition { get; set; }
            public bool Visible { get; set; }

            public GuideLine(Orientation orientation, int docPosition)
            {
                Orientation = orientation;
                DocPosition = docPosition;
                // New guides are visible. OnPaint skips a guide whose Visible is false.
                Visible = true;
            }
        }

        /// <summary>
        /// The document point under the mouse; ValidX/ValidY tell whether it lies within the
        /// document's columns and rows.
        /// </summary>
        public class DocPositionEventArgs : EventArgs
        {
            /// <summary>
            /// The location is in document pixels and can be fractional or lie outside the
            /// document; ValidX means 0 &lt;= X &lt; DocWidth.
            /// </summary>
            public PointF Location { get; private set; }
            public bool ValidX { get; private set; }
            public bool ValidY { get; private set; }

            public DocPositionEventArgs(PointF location, bool validX, bool validY)
            {
                Location = location;
                ValidX = validX;
                ValidY = validY;
            }
        }

        public class RotateEventArgs : EventArgs
        {
            public double Angle { get; private set; }

            public RotateEventArgs(double angle)
            {
                Angle = angle;
            }
        }
        #endregion

        /// <summary>
        /// These Windows pointer messages are turned into the TouchDown, TouchMove and TouchUp
        /// events by WndProc.
        /// </summary>
        private const int WM_POINTERUPDATE = 0x0245;
        private const int WM_POINTERDOWN = 0x0246;
        private const int WM_POINTERUP = 0x0247;

        /// <summary>
        /// Size.Empty means there is no document (HasDoc).
        /// </summary>
        private Size _docSize;
        /// <summary>
        /// This is the zoom before the zoom-mode factor; ViewCalibratedZoom derives the actual view
        /// pixels per document pixel from it.
        /// </summary>
        private double _docZoom;
        private double _docDpi = 96;
        private DocUnitEnum _docUnit = DocUnitEnum.Pixel;
        private DocZoomEnum _docZoomMode = DocZoomEnum.Basic;
        /// <summary>
        /// These flags are fixed at construction; Has tests them and they seed the option fields.
        /// </summary>
        private readonly DocViewFeature _features;
        /// <summary>
        /// While true, UpdateView overwrites _docZoom with FitZoom of the whole document.
        /// </summary>
        private bool _bindBoundsToView;
        /// <summary>
        /// The anchor's value modulo 3 gives the column and its value divided by 3 gives the row.
        /// Each is 0, 1 or 2, the number of halves of the free space placed before the document.
        /// </summary>
        private AnchorType _anchor = AnchorType.Middle;
        // Scroll position in view pixels of the zoomed document, used where it is larger than the view.
        private Point _scroll;
        /// <summary>
        /// The client area left after the rulers (top and left) and the scroll bars (bottom and
        /// right); the document is painted and clipped here.
        /// </summary>
        private Rectangle _viewRect;
        /// <summary>
        /// The zoomed document's rectangle in client coordinates. It reaches beyond _viewRect when
        /// the document is larger than the view.
        /// </summary>
        private Rectangle _viewDocBounds;
        private readonly List<GuideLine> _guides = new List<GuideLine>();
        private readonly ControlDocRuler _hRuler;
        private readonly ControlDocRuler _vRuler;
        private readonly HScrollBar _hScrollBar;
        private readonly VScrollBar _vScrollBar;
        private readonly ToolTip _hintToolTip = new ToolTip();
        private bool _showRulers, _showScrollBars, _showGuides, _showPixelGrid, _showDocBorder, _showDocSelection, _showHints;
        /// <summary>
        /// The surround and background colours get their values in the constructor; only the border
        /// starts empty.
        /// </summary>
        private Color _surroundColor, _backgroundColor, _borderColor = Color.Empty;
        private bool _showCheckerboard;
        /// <summary>
        /// Static, so every instance shares the images; ImageFromUnit fills it on first request for
        /// each unit.
        /// </summary>
        private static readonly Dictionary<DocUnitEnum, Image> _unitImages = new Dictionary<DocUnitEnum, Image>();

        public event PaintEventHandler PaintOnDoc;
        public event PaintEventHandler PaintOnTop;
        public event EventHandler DocSizeChanged;
        public event EventHandler DocUnitChanged;
        public event EventHandler ViewDocSizeChanged;
        public event EventHandler BindSizeToWindowChanged;
        public event EventHandler<DocPositionEventArgs> DocMouseLocationChanged;
        public event EventHandler<RotateEventArgs> Rotate;
        public event MouseEventHandler TouchDown;
        public event MouseEventHandler TouchUp;
        public event MouseEventHandler TouchMove;

        /// <summary>
        /// The feature flags give the initial option values. The rulers and scroll bars are created
        /// hidden and are placed and shown by UpdateView.
        /// </summary>
        public ControlDocView(Size docSize, double docZoom, Image emptyImage, DocViewFeature features)
        {
            _features = features;
            _docSize = docSize;
            _docZoom = docZoom;
            EmptyImage = emptyImage;
            _bindBoundsToView = Has(DocViewFeature.BindBoundsToView);
            _showRulers = Has(DocViewFeature.ShowRulers);
            _showScrollBars = Has(DocViewFeature.ShowScrollBars);
            _showGuides = Has(DocViewFeature.ShowGuides);
            _showPixelGrid = Has(DocViewFeature.ShowPixelGrid);
            _showDocBorder = Has(DocViewFeature.ShowDocBorder);
            _showDocSelection = Has(DocViewFeature.ShowDocSelection);
            _showHints = Has(DocViewFeature.ShowHints);
            _surroundColor = DefaultSurroundColor;
            _backgroundColor = DefaultBackgroundColor;

            DoubleBuffered = true;
            ResizeRedraw = true;

            _hRuler = new ControlDocRuler(this, Orientation.Horizontal) { Visible = false };
            _vRuler = new ControlDocRuler(this, Orientation.Vertical) { Visible = false };
            _hScrollBar = new HScrollBar() { Visible = false };
            _vScrollBar = new VScrollBar() { Visible = false };
            // Scroll bar values are scroll positions in view pixels, so they go straight to
            // ScrollTo, which clamps them through UpdateView.
            _hScrollBar.Scroll += (s, e) => ScrollTo(new Point(e.NewValue, _scroll.Y));
            _vScrollBar.Scroll += (s, e) => ScrollTo(new Point(_scroll.X, e.NewValue));
            Controls.AddRange(new Control[] { _hRuler, _vRuler, _hScrollBar, _vScrollBar });
        }

        private bool Has(DocViewFeature feature)
        {
            // Every bit of the requested feature must be set, so a combined flag only counts when
            // all its parts are on.
            return (_features & feature) == feature;
        }

        #region Document
        public Size DocSize
        {
            get { return _docSize; }
            set
            {
                if (value != _docSize)
                {
                    _docSize = value;
                    // A new size resets the scroll to the top-left before the layout is
                    // recomputed.
                    _scroll = Point.Empty;
                    UpdateView();
                    if (DocSizeChanged != null) DocSizeChanged(this, EventArgs.Empty);
                }
            }
        }

        public bool HasDoc { get { return _docSize != Size.Empty; } }
        public int DocWidth { get { return _docSize.Width; } }
        public int DocHeight { get { return _docSize.Height; } }
        public Rectangle DocBounds { get { return new Rectangle(Point.Empty, _docSize); } }

        /// <summary>
        /// Dots per inch of the document; an unknown resolution (0 or less) counts as 96.
        /// </summary>
        public double DocDpi
        {
            get { return _docDpi; }
            set
            {
                // For example, a resolution of 0 or -72 becomes 96.
                _docDpi = value > 0 ? value : 96;
                UpdateView();
                if (DocSizeChanged != null) DocSizeChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// For example, 300 pixels at 96 dpi is 3.125 inches.
        /// </summary>
        public double DocWidthInch { get { return DocWidth / _docDpi; } }
        public double DocHeightInch { get { return DocHeight / _docDpi; } }
        // In percent the document always measures 100 by 100.
        public double DocWidthPercent { get { return HasDoc ? 100 : 0; } }
        public double DocHeightPercent { get { return HasDoc ? 100 : 0; } }

        /// <summary>
        /// The part of the document outlined when ShowDocSelection is on and zoomed to by
        /// Command_View_ZoomToSelection; empty means the whole document.
        /// </summary>
        public Rectangle DocSelection { get; set; }

        public DocUnitEnum DocUnit
        {
            get { return _docUnit; }
            set
            {
                if (value != _docUnit)
                {
                    _docUnit = value;
                    UpdateView();
                    if (DocUnitChanged != null) DocUnitChanged(this, EventArgs.Empty);
                }
            }
        }

        public static DocUnitEnum Next(DocUnitEnum unit)
        {
            // Steps through the units by integer value modulo 5, so value 4 wraps to 0.
            return (DocUnitEnum)(((int)unit + 1) % 5);
        }

        /// <summary>
        /// A 16x16 image with the unit's short name, drawn once per unit.
        /// </summary>
        public static Image ImageFromUnit(DocUnitEnum unit)
        {
            Image image;
            if (!_unitImages.TryGetValue(unit, out image))
            {
                // Indexed by (int)unit, so this order must match the unit values.
                string[] texts = { "px", "in", "cm", "mm", "%" };
                // The font height scales with the bitmap: 6.5 pixels at 16 high, 13 pixels at 32
                // high.
                image = new Bitmap(Ui.ScaleWidth(16), Ui.ScaleHeight(16));
                using (Graphics g = Graphics.FromImage(image))
                using (Font font = new Font(FontFamily.GenericSansSerif, 6.5f * image.Height / 16, FontStyle.Bold, GraphicsUnit.Pixel))
                using (StringFormat sf = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                {
                    g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                    // Width - 1 and Height - 1 keep the right and bottom edges of the frame inside
                    // the bitmap.
                    g.DrawRectangle(SystemPens.ControlDark, 0, 0, image.Width - 1, image.Height - 1);
                    g.DrawString(texts[(int)unit], font, SystemBrushes.ControlText, new RectangleF(0, 0, image.Width, image.Height), sf);
                }
                _unitImages[unit] = image;
            }
            return image;
        }

        public Image DocUnitImage()
        {
            return ImageFromUnit(_docUnit);
        }

        /// <summary>
        /// Drawn in the middle of the view while there is no document.
        /// </summary>
        public Image EmptyImage { get; set; }
        #endregion

        #region Zoom
        /// <summary>
        /// The zoom runs from 1/32 to 32, that is 3.125% to 3200%.
        /// </summary>
        public double MinZoom { get { return 1.0 / 32; } }
        public double MaxZoom { get { return 32; } }
        public double DefaultZoom { get { return 1; } }

        public double DocZoom { get { return _docZoom; } }

        public DocZoomEnum DocZoomMode { get { return _docZoomMode; } }

        /// <summary>
        /// View pixels per document pixel: Basic shows DocZoom as it is, Scaled follows the display
        /// scaling, Calibrated shows the document at its physical size on a 96 dpi based display.
        /// </summary>
        public double ViewCalibratedZoom
        {
            get
            {
                switch (_docZoomMode)
                {
                    case DocZoomEnum.Scaled: return _docZoom * Ui._dpiScaleX;
                    // For example, with zoom 1, a scale of 1 and a 300 dpi document, one document
                    // pixel takes 96/300 = 0.32 view pixels.
                    case DocZoomEnum.Calibrated: return _docZoom * 96 * Ui._dpiScaleX / _docDpi;
                    default: return _docZoom;
                }
            }
        }

        /// <summary>
        /// The ratio of view zoom to document zoom. FitZoom divides by it so that the fit is
        /// measured in view pixels but returned as a document zoom.
        /// </summary>
        private double ZoomFactor { get { return ViewCalibratedZoom / _docZoom; } }

        /// <summary>
        /// True while the zoom follows the view size, so the whole document fits the view.
        /// </summary>
        public bool BindBoundsToView
        {
            get { return _bindBoundsToView; }
            private set
            {
                if (value != _bindBoundsToView)
                {
                    _bindBoundsToView = value;
                    UpdateView();
                    if (BindSizeToWindowChanged != null) BindSizeToWindowChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Returns the largest zoom at which docRect fits both ways. For example, a 1600x600
        /// rectangle in an 800x600 view with factor 1 gives min(0.5, 1) = 0.5. An empty rectangle
        /// or view returns the current zoom unchanged.
        /// </summary>
        private double FitZoom(Rectangle docRect)
        {
            if (docRect.Width <= 0 || docRect.Height <= 0 || _viewRect.Width <= 0 || _viewRect.Height <= 0)
                return _docZoom;
            double zoom = Math.Min((double)_viewRect.Width / docRect.Width, (double)_viewRect.Height / docRect.Height) / ZoomFactor;
            // A document smaller than the view keeps its square pixels at 100% instead of growing.
            if (Has(DocViewFeature.SmallerThan1EqualSquarePixel) && zoom > 1)
                zoom = 1;
            return Math.Max(MinZoom, Math.Min(MaxZoom, zoom));
        }

        /// <summary>
        /// Sets the zoom and keeps the document point under viewPoint where it is.
        /// </summary>
        private void ZoomAt(double zoom, Point viewPoint)
        {
            zoom = Math.Max(MinZoom, Math.Min(MaxZoom, zoom));
            // The document point is taken from the old bounds before the zoom changes; after
            // UpdateView its new view position shows how far it moved.
            PointF docPoint = ViewPointToDoc(viewPoint);
            // The field is set directly, not through the property, so UpdateView does not refit
            // the zoom; the event below is raised even if binding was already off.
            _bindBoundsToView = false;
            _docZoom = zoom;
            UpdateView();
            PointF newViewPoint = DocPointToView(docPoint);
            // Scrolls by the drift so the point returns under viewPoint. For example, if the point
            // moved from x 100 to 180, the scroll grows by 80.
            ScrollTo(new Point(_scroll.X + (int)Math.Round(newViewPoint.X - viewPoint.X), _scroll.Y + (int)Math.Round(newViewPoint.Y - viewPoint.Y)));
            if (BindSizeToWindowChanged != null) BindSizeToWindowChanged(this, EventArgs.Empty);
        }

        private Point ViewCenter
        {
            get { return new Point(_viewRect.X + _viewRect.Width / 2, _viewRect.Y + _viewRect.Height / 2); }
        }

        // Zoom steps are the powers of the square root of 2: 100%, 141%, 200% ...
        public void Command_View_ZoomIn(bool centered = true)
        {
            // Moves to the next half-power step strictly above the zoom. At zoom 1, floor(0 +
            // 1e-6) + 1 = 1 gives 2^0.5 = 1.414; at 1.5, floor(1.17) + 1 = 2 gives 2. The epsilon
            // stops an exact step from being read as just below it.
            ZoomAt(Math.Pow(2, (Math.Floor(Math.Log(_docZoom, 2) * 2 + 1e-6) + 1) / 2), centered ? ViewCenter : PointToClient(MousePosition));
        }

        public void Command_View_ZoomOut(bool centered = true)
        {
            // Moves to the next step strictly below the zoom. At zoom 2, ceil(2 - 1e-6) - 1 = 1
            // gives 2^0.5 = 1.414.
            ZoomAt(Math.Pow(2, (Math.Ceiling(Math.Log(_docZoom, 2) * 2 - 1e-6) - 1) / 2), centered ? ViewCenter : PointToClient(MousePosition));
        }

        public void Command_View_ZoomToPercent(double percent, bool centered = true)
        {
            ZoomAt(percent / 100, centered ? ViewCenter : PointToClient(MousePosition));
        }

        public void Command_View_SetBindSizeToView(bool bind)
        {
            BindBoundsToView = bind;
        }

        public void Command_View_ZoomToSelection()
        {
            Rectangle selection = DocSelection.IsEmpty ? DocBounds : DocSelection;
            // ZoomAt also turns off binding to the view.
            ZoomAt(FitZoom(selection), ViewCenter);
            // Puts the selection in the middle of the view.
            PointF center = DocPointToView(new PointF(selection.X + selection.Width / 2f, selection.Y + selection.Height / 2f));
            // On an axis where the zoomed document fits the view, UpdateView forces that scroll
            // back to 0 and the anchor decides the place, so centring takes effect only on axes
            // larger than the view.
            ScrollTo(new Point(_scroll.X + (int)(center.X - ViewCenter.X), _scroll.Y + (int)(center.Y - ViewCenter.Y)));
        }

        /// <summary>
        /// Toggle switches between Basic and Scaled.
        /// </summary>
        public void Command_ViewZoomMode(DocZoomEnum mode)
        {
            // Any other mode is used as given.
            if (mode == DocZoomEnum.Toggle)
                mode = (_docZoomMode == DocZoomEnum.Basic) ? DocZoomEnum.Scaled : DocZoomEnum.Basic;
            _docZoomMode = mode;
            UpdateView();
        }
        #endregion

        #region Scroll and align
        /// <summary>
        /// Moves the document while it starts scrolling a drag beyond the view's edges.
        /// </summary>
        public bool AutoBorderScroll { get; set; }

        public bool SuppressContextMenu { get; set; }

        private void ScrollTo(Point scroll)
        {
            Point old = _scroll;
            // The new scroll is stored unclamped; UpdateView clamps it to 0 through zoomed size
            // minus view size, or to 0 when the document fits.
            _scroll = scroll;
            UpdateView();
            if (_scroll != old)
                Invalidate();
        }

        public void Command_View_Scroll(ScrollType scrollType)
        {
            int lineX = Ui.ScaleWidth(16), lineY = Ui.ScaleHeight(16);
            // A page is at least one line. For example, a view 500 high with a line of 16 pages by
            // 484, and a view 10 high pages by 16.
            int pageX = Math.Max(lineX, _viewRect.Width - lineX), pageY = Math.Max(lineY, _viewRect.Height - lineY);
            switch (scrollType)
            {
                case ScrollType.LineUp: ScrollTo(new Point(_scroll.X, _scroll.Y - lineY)); break;
                case ScrollType.LineDown: ScrollTo(new Point(_scroll.X, _scroll.Y + lineY)); break;
                case ScrollType.LineLeft: ScrollTo(new Point(_scroll.X - lineX, _scroll.Y)); break;
                case ScrollType.LineRight: ScrollTo(new Point(_scroll.X + lineX, _scroll.Y)); break;
                case ScrollType.PageUp: ScrollTo(new Point(_scroll.X, _scroll.Y - pageY)); break;
                case ScrollType.PageDown: ScrollTo(new Point(_scroll.X, _scroll.Y + pageY)); break;
                case ScrollType.PageLeft: ScrollTo(new Point(_scroll.X - pageX, _scroll.Y)); break;
                case ScrollType.PageRight: ScrollTo(new Point(_scroll.X + pageX, _scroll.Y)); break;
            }
        }

        /// <summary>
        /// Places a document smaller than the view at the anchor, and scrolls a larger one to the
        /// anchor's edge or middle.
        /// </summary>
        public void Command_View_Align(AnchorType anchor)
        {
            _anchor = anchor;
            // Run first so the zoomed size and view rectangle are current, and so a smaller
            // document is placed at the new anchor.
            UpdateView();
            int col = (int)anchor % 3, row = (int)anchor / 3;
            Size zoomed = ZoomedDocSize;
            // The scroll takes 0, one half or all of the excess. For example, a zoomed width of
            // 2000 in an 800 view gives 0, 600 or 1200; a negative result for a fitting document
            // is clamped to 0.
            ScrollTo(new Point(col * (zoomed.Width - _viewRect.Width) / 2, row * (zoomed.Height - _viewRect.Height) / 2));
        }

        /// <summary>
        /// The view handles the keys that scroll it while it has the focus.
        /// </summary>
        public bool HandleProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Returning false lets the caller go on handling the key, as for other keys.
            if (!Focused || !HasDoc)
                return false;
            switch (keyData)
            {
                case Keys.Up: Command_View_Scroll(ScrollType.LineUp); return true;
                case Keys.Down: Command_View_Scroll(ScrollType.LineDown); return true;
                case Keys.Left: Command_View_Scroll(ScrollType.LineLeft); return true;
                case Keys.Right: Command_View_Scroll(ScrollType.LineRight); return true;
                case Keys.PageUp: Command_View_Scroll(ScrollType.PageUp); return true;
                case Keys.PageDown: Command_View_Scroll(ScrollType.PageDown); return true;
            }
            return false;
        }
        #endregion

        #region Layout and coordinates
        private Size ZoomedDocSize
        {
            // Rounded to whole pixels, so ScaleX and ScaleY come from these rounded sizes rather
            // than from the zoom itself.
            get { return new Size((int)Math.Round(DocWidth * ViewCalibratedZoom), (int)Math.Round(DocHeight * ViewCalibratedZoom)); }
        }

        public Rectangle ViewDocBounds { get { return _viewDocBounds; } }

        public PointF ViewDocCenter
        {
            get { return new PointF(_viewDocBounds.X + _viewDocBounds.Width / 2f, _viewDocBounds.Y + _viewDocBounds.Height / 2f); }
        }

        /// <summary>
        /// Uses the rounded bounds, so conversions match what is drawn. The scale is 1 without a
        /// document to avoid dividing by zero.
        /// </summary>
        private float ScaleX { get { return DocWidth == 0 ? 1 : (float)_viewDocBounds.Width / DocWidth; } }
        private float ScaleY { get { return DocHeight == 0 ? 1 : (float)_viewDocBounds.Height / DocHeight; } }

        public PointF ViewPointToDoc(Point viewPoint)
        {
            // For example, with bounds X 50 and a scale of 2, view x 150 maps to document x 50.
            return new PointF((viewPoint.X - _viewDocBounds.X) / ScaleX, (viewPoint.Y - _viewDocBounds.Y) / ScaleY);
        }

        public PointF DocPointToView(PointF docPoint)
        {
            return new PointF(_viewDocBounds.X + docPoint.X * ScaleX, _viewDocBounds.Y + docPoint.Y * ScaleY);
        }

        /// <summary>
        /// Lays out rulers and scroll bars, computes the zoom (when bound to the view) and the
        /// document's place, and tells the rulers and listeners.
        /// </summary>
        private void UpdateView()
        {
            int ruler = _showRulers ? Ui.ScaleHeight(20) : 0;
            int sbw = _showScrollBars ? SystemInformation.VerticalScrollBarWidth : 0;
            int sbh = _showScrollBars ? SystemInformation.HorizontalScrollBarHeight : 0;
            Rectangle rc = ClientRectangle;
            // Math.Max keeps the size from going negative when the client area is smaller than the
            // rulers and bars.
            _viewRect = new Rectangle(rc.X + ruler, rc.Y + ruler, Math.Max(0, rc.Width - ruler - sbw), Math.Max(0, rc.Height - ruler - sbh));

            // The zoom is refitted before ZoomedDocSize is read, which depends on it.
            if (_bindBoundsToView && HasDoc)
                _docZoom = FitZoom(DocBounds);

            Size oldSize = _viewDocBounds.Size;
            Size zoomed = ZoomedDocSize;
            int col = (int)_anchor % 3, row = (int)_anchor / 3;
            int x, y;
            if (zoomed.Width <= _viewRect.Width)
            {
                _scroll.X = 0;
                // For example, a 400-wide document in an 800-wide view at X 20 with column 1 lands
                // at 20 + 200 = 220.
                x = _viewRect.X + col * (_viewRect.Width - zoomed.Width) / 2;
            }
            else
            {
                // For example, a zoomed width of 2000 in an 800 view allows a scroll of 0 to 1200.
                _scroll.X = Math.Max(0, Math.Min(zoomed.Width - _viewRect.Width, _scroll.X));
                x = _viewRect.X - _scroll.X;
            }
            if (zoomed.Height <= _viewRect.Height)
            {
                _scroll.Y = 0;
                y = _viewRect.Y + row * (_viewRect.Height - zoomed.Height) / 2;
            }
            else
            {
                _scroll.Y = Math.Max(0, Math.Min(zoomed.Height - _viewRect.Height, _scroll.Y));
                y = _viewRect.Y - _scroll.Y;
            }
            _viewDocBounds = new Rectangle(x, y, zoomed.Width, zoomed.Height);

            _hRuler.Visible = _vRuler.Visible = _showRulers;
            _hRuler.Bounds = new Rectangle(_viewRect.X, rc.Y, _viewRect.Width, ruler);
            _vRuler.Bounds = new Rectangle(rc.X, _viewRect.Y, ruler, _viewRect.Height);
            _hScrollBar.Visible = _vScrollBar.Visible = _showScrollBars;
            _hScrollBar.Bounds = new Rectangle(_viewRect.X, _viewRect.Bottom, _viewRect.Width, sbh);
            _vScrollBar.Bounds = new Rectangle(_viewRect.Right, _viewRect.Y, sbw, _viewRect.Height);
            // The scroll bars mirror the clamped scroll, so they agree with keyboard, wheel and
            // drag scrolling.
            SetScrollBar(_hScrollBar, zoomed.Width, _viewRect.Width, _scroll.X);
            SetScrollBar(_vScrollBar, zoomed.Height, _viewRect.Height, _scroll.Y);
            if (_showRulers)
            {
                _hRuler.AdaptDocBounds();
                _vRuler.AdaptDocBounds();
            }

            Invalidate();
            // Raised only when the zoomed size changes, not on a scroll alone.
            if (_viewDocBounds.Size != oldSize && ViewDocSizeChanged != null)
                ViewDocSizeChanged(this, EventArgs.Empty);
        }

        private static void SetScrollBar(ScrollBar bar, int total, int page, int value)
        {
            bar.Enabled = total > page;
            bar.Minimum = 0;
            // With Maximum at total - 1 and LargeChange at the page, the highest value a user can
            // reach is total - page, the same limit that UpdateView uses.
            bar.Maximum = Math.Max(0, total - 1);
            bar.LargeChange = Math.Max(1, page);
            bar.SmallChange = Ui.ScaleWidth(16);
            bar.Value = Math.Max(0, Math.Min(bar.Maximum, value));
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            // Resizing the control lands here, so the layout and any fitted zoom follow the new
            // size.
            UpdateView();
            base.OnLayout(e);
        }

        public void DocInvalidate()
        {
            // Only the view area is repainted, not the rulers or scroll bars.
            Invalidate(_viewRect);
        }
        #endregion

        #region Options
        /// <summary>
        /// Rulers and scroll bars change the layout and so go through UpdateView; the other options
        /// only need a repaint.
        /// </summary>
        public bool ShowRulers { get { return _showRulers; } set { _showRulers = value; UpdateView(); } }
        public bool ShowScrollBars { get { return _showScrollBars; } set { _showScrollBars = value; UpdateView(); } }
        public bool ShowGuides { get { return _showGuides; } set { _showGuides = value; Invalidate(); } }
        public bool ShowPixelGrid { get { return _showPixelGrid; } set { _showPixelGrid = value; Invalidate(); } }
        public bool ShowDocBorder { get { return _showDocBorder; } set { _showDocBorder = value; Invalidate(); } }
        public bool ShowDocSelection { get { return _showDocSelection; } set { _showDocSelection = value; Invalidate(); } }
        /// <summary>
        /// Clears the current hint text; OnMouseMove sets new text only while hints are on.
        /// </summary>
        public bool ShowHints { get { return _showHints; } set { _showHints = value; _hintToolTip.SetToolTip(this, null); } }
        public bool ShowCheckerboard { get { return _showCheckerboard; } set { _showCheckerboard = value; Invalidate(); } }

        public Color DefaultSurroundColor { get { return SystemColors.AppWorkspace; } }
        public Color DefaultBackgroundColor { get { return Color.White; } }
        public Color SurroundColor { get { return _surroundColor; } set { _surroundColor = value; Invalidate(); } }
        public Color BackgroundColor { get { return _backgroundColor; } set { _backgroundColor = value; Invalidate(); } }
        // Color.Empty means no border.
        public Color BorderColor { get { return _borderColor; } set { _borderColor = value; Invalidate(); } }
        #endregion

        #region Guides
        public void GuidesAdd(GuideLine guide)
        {
            _guides.Add(guide);
            Invalidate();
        }

        public void GuidesRemove(GuideLine guide)
        {
            _guides.Remove(guide);
            Invalidate();
        }

        /// <summary>
        /// The first guide of the orientation whose position lies in [docFrom, docTo], or null.
        /// </summary>
        public GuideLine GuidesFind(Orientation orientation, int docFrom, int docTo)
        {
            // Returns the first match in insertion order; both ends of the range are inclusive.
            return _guides.Find(g => g.Orientation == orientation && g.DocPosition >= docFrom && g.DocPosition <= docTo);
        }
        #endregion

        #region Painting
        public void FillRectangleWithCheckerboard(Graphics g, Rectangle rect)
        {
            // Fills white, then draws grey cells on alternate squares, with each row of cells
            // shifted by one cell. With a cell of 8, the first row has grey at x 0, 16, 32, and
            // the next at 8, 24, 40.
            int cell = Ui.ScaleWidth(8);
            using (Brush dark = new SolidBrush(Color.FromArgb(255, 191, 191, 191)))
            {
                g.FillRectangle(Brushes.White, rect);
                Region clip = g.Clip;
                // Cells at the right and bottom may overrun rect, so the clip is narrowed for the
                // loop and restored afterwards.
                g.IntersectClip(rect);
                for (int y = rect.Top; y < rect.Bottom; y += cell)
                    for (int x = rect.Left + (((y - rect.Top) / cell) % 2) * cell; x < rect.Right; x += 2 * cell)
                        g.FillRectangle(dark, x, y, cell, cell);
                g.Clip = clip;
            }
        }

        protected virtual void PaintDocBorder(Graphics g, Rectangle docViewBounds)
        {
            if (BorderColor != Color.Empty)
                using (Pen pen = new Pen(BorderColor))
                    g.DrawRectangle(pen, docViewBounds.X - 1, docViewBounds.Y - 1, docViewBounds.Width + 1, docViewBounds.Height + 1);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            using (Brush surround = new SolidBrush(_surroundColor))
                g.FillRectangle(surround, ClientRectangle);
            // Everything after this point, including PaintOnTop, is clipped to the view rectangle.
            g.SetClip(_viewRect);

            if (!HasDoc)
            {
                if (EmptyImage != null)
                    g.DrawImage(EmptyImage, ViewCenter.X - EmptyImage.Width / 2, ViewCenter.Y - EmptyImage.Height / 2, EmptyImage.Width, EmptyImage.Height);
            }
            else
            {
                // High-quality interpolation is used only when the document is shown smaller than
                // one view pixel per document pixel.
                if (Has(DocViewFeature.HighQualityWhenScaleDown) && ViewCalibratedZoom < 1)
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                // The graphics state is saved and restored so that transforms or clips set by
                // PaintOnDoc handlers do not affect the overlays drawn after them.
                GraphicsState state = g.Save();
                if (PaintOnDoc != null) PaintOnDoc(this, e);
                g.Restore(state);

                // The grid is drawn only when a document pixel is at least 4 view pixels wide;
                // lines fall on the inner pixel edges 1 to Width - 1.
                if (_showPixelGrid && ScaleX >= 4)
                {
                    for (int x = 1; x < DocWidth; x++)
                        g.DrawLine(Pens.Gray, DocPointToView(new PointF(x, 0)), DocPointToView(new PointF(x, DocHeight)));
                    for (int y = 1; y < DocHeight; y++)
                        g.DrawLine(Pens.Gray, DocPointToView(new PointF(0, y)), DocPointToView(new PointF(DocWidth, y)));
                }
                if (_showDocSelection && !DocSelection.IsEmpty)
                {
                    using (Pen pen = new Pen(Color.Black) { DashStyle = DashStyle.Dash })
                    {
                        // The selection corners are converted separately, so the outline follows
                        // the rounded document bounds.
                        PointF p0 = DocPointToView(DocSelection.Location), p1 = DocPointToView(new PointF(DocSelection.Right, DocSelection.Bottom));
                        g.DrawRectangle(pen, p0.X, p0.Y, p1.X - p0.X, p1.Y - p0.Y);
                    }
                }
                if (_showDocBorder)
                    PaintDocBorder(g, _viewDocBounds);
                if (_showGuides)
                {
                    foreach (GuideLine guide in _guides)
                    {
                        if (!guide.Visible) continue;
                        // A guide spans the full view rectangle, not only the document area.
                        if (guide.Orientation == Orientation.Vertical)
                            g.DrawLine(Pens.DeepSkyBlue, DocPointToView(new PointF(guide.DocPosition, 0)).X, _viewRect.Top, DocPointToView(new PointF(guide.DocPosition, 0)).X, _viewRect.Bottom);
                        else
                            g.DrawLine(Pens.DeepSkyBlue, _viewRect.Left, DocPointToView(new PointF(0, guide.DocPosition)).Y, _viewRect.Right, DocPointToView(new PointF(0, guide.DocPosition)).Y);
                    }
                }
            }
            if (PaintOnTop != null) PaintOnTop(this, e);
            base.OnPaint(e);
        }
        #endregion

        #region Mouse and touch
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (AutoBorderScroll && e.Button != MouseButtons.None && !_viewRect.Contains(e.Location))
            {
                // The scroll moves by the distance past the edge on each move event. For example,
                // a pointer 30 pixels left of the view scrolls 30 pixels left.
                int dx = e.X < _viewRect.Left ? e.X - _viewRect.Left : (e.X > _viewRect.Right ? e.X - _viewRect.Right : 0);
                int dy = e.Y < _viewRect.Top ? e.Y - _viewRect.Top : (e.Y > _viewRect.Bottom ? e.Y - _viewRect.Bottom : 0);
                ScrollTo(new Point(_scroll.X + dx, _scroll.Y + dy));
            }
            PointF docPoint = ViewPointToDoc(e.Location);
            // Valid means inside the half-open range [0, DocWidth), so the right edge itself is
            // invalid.
            bool validX = HasDoc && docPoint.X >= 0 && docPoint.X < DocWidth;
            bool validY = HasDoc && docPoint.Y >= 0 && docPoint.Y < DocHeight;
            if (DocMouseLocationChanged != null)
                DocMouseLocationChanged(this, new DocPositionEventArgs(docPoint, validX, validY));
            if (_showHints && validX && validY)
                _hintToolTip.SetToolTip(this, (int)Math.Floor(docPoint.X) + ", " + (int)Math.Floor(docPoint.Y));
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (DocMouseLocationChanged != null)
                DocMouseLocationChanged(this, new DocPositionEventArgs(PointF.Empty, false, false));
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Taking focus here lets HandleProcessCmdKey, which needs Focused, handle arrow keys
            // after a click.
            Focus();
            base.OnMouseDown(e);
        }

        /// <summary>
        /// The wheel zooms about the mouse with Ctrl held (or always with
        /// WheelZoomWithoutControlKey), scrolls sideways with Shift, and scrolls up and down
        /// otherwise.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (HasDoc)
            {
                if ((ModifierKeys & Keys.Control) != 0 || Has(DocViewFeature.WheelZoomWithoutControlKey))
                    ZoomAt(_docZoom * Math.Pow(2, e.Delta / 240.0), e.Location);
                else if ((ModifierKeys & Keys.Shift) != 0)
                    ScrollTo(new Point(_scroll.X - e.Delta * Ui.ScaleWidth(16) / 40, _scroll.Y));
                else
                    ScrollTo(new Point(_scroll.X, _scroll.Y - e.Delta * Ui.ScaleHeight(16) / 40));
            }
            base.OnMouseWheel(e);
        }

        /// <summary>
        /// Touch input arrives as pointer messages, with the screen position in lParam; it is
        /// handed on as TouchDown, TouchMove and TouchUp in client coordinates.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            MouseEventHandler handler = null;
            switch (m.Msg)
            {
                case WM_POINTERDOWN: handler = TouchDown; break;
                case WM_POINTERUPDATE: handler = TouchMove; break;
                case WM_POINTERUP: handler = TouchUp; break;
            }
            if (handler != null)
            {
                int lp = m.LParam.ToInt32();
                // The low word holds x and the high word holds y; both are cast to signed 16-bit
                // screen coordinates before being converted to client coordinates.
                Point p = PointToClient(new Point((short)(lp & 0xFFFF), (short)(lp >> 16)));
                // Each pointer event is reported as a single left-button click with no wheel
                // movement.
                handler(this, new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
            }
            // The base always processes the message too, whether or not a touch event was raised.
            base.WndProc(ref m);
        }
        #endregion
    }
}
