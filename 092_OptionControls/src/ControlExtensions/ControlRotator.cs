/*
 * A round dial that maps an angle, kept in degrees within [-180, 180], to a Value in either [0,
 * max] or [-max, max]. Presses and drags on the dial turn the pointer position into Angle through
 * MousePosToAngle. Each real change raises ValueChanged and repaints. DrawToGraphics draws the
 * face, an optional zero marker and the pointer, honouring the clockwise, zero-on-top and
 * half-circle (semi) options. ObjectInfo gives drawing and hit-testing the same geometry. With
 * DoubleClickSetsToDefault on, a timer tells a single press from a double one, and a double press
 * resets to the default value.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;

namespace ControlExtensions
{
    public sealed class ControlRotator
        : UserControl
    {
        /// <summary>
        /// Geometry rebuilt from the client rectangle whenever it is needed: a 1-pixel inset, the
        /// largest circle that fits, and its centre. In semi mode the height only has to hold a
        /// radius. Example: a 50x30 client in semi mode gives a 48x28 ourRect, a diameter of
        /// min(48, 56) = 48, a radius of 24 and a centre at (25, 25).
        /// </summary>
        private struct ObjectInfo
        {
            public Rectangle ourRect;
            public int diameter;
            public Point center;
            public int radius;
            public int borderSpace;
            
            public ObjectInfo(Rectangle clientRect, bool showSemiRotator)
            {
                borderSpace = 1;
                ourRect = Rectangle.Inflate(clientRect, -borderSpace, -borderSpace);
                diameter = Math.Min(ourRect.Width, showSemiRotator ? 2 * ourRect.Height : ourRect.Height);
                radius = diameter / 2;
                center = new Point(ourRect.X + radius, ourRect.Y + radius);
            }
        }
        
        /// <summary>
        /// True while the mouse is over the dial. It thickens the outline and decides whether a
        /// press starts tracking.
        /// </summary>
        private bool _onRadius = false;
        
        private EventHandler _ValueChanged;

        public event System.EventHandler ValueChanged
        {
            add { _ValueChanged += value; }
            remove { _ValueChanged -= value; }
        }
        
        private void OnValueChanged()
        {
            if (_ValueChanged != null) {
                _ValueChanged(this, EventArgs.Empty);
            }
        }
        
        private double _angleValue = 0.0;
        
        private double _minValue;
        private double _maxValue;
        private double _defaultValue;
        
        private double Angle
        {
            get
            {
                return _angleValue;
            }
            
            set
            {
                // IEEERemainder folds the angle into [-180, 180], so 270 becomes -90 and 450
                // becomes 90. Rounding to five decimals stops tiny floating-point differences from
                // counting as changes.
                value = Math.IEEERemainder(value, 360.0);
                value = Math.Round(value, 5);
                
                if (_angleValue == value) {
                    return;
                }
                
                Ui.Debug("Rotator: set angle=" + value + " old angle=" + _angleValue);
                _angleValue = value;
                OnValueChanged();
                Invalidate();
            }
        }
        
        public double Value
        {
            get
            {
                double result;
                // Range [0, max]: a full turn maps to max, and negative angles are first moved
                // into [0, 360). Example: with max 100, Angle -90 gives 270 / 360 * 100 = 75.
                // Range [-max, max]: half a turn maps to max, so Angle 90 with max 90 gives 45.
                if (_minValue == 0)
                {
                    result = (360 + Angle) % 360;
                    result /= 360;
                    result *= _maxValue;
                }
                else
                {
                    result = Angle / 180;
                    result *= _maxValue;
                }
                Ui.Debug("Rotator: Get Value="+result);
                return result;
            }
            set
            {
                Ui.Debug("Rotator: Set Value=" + value);
                // The inverse of the getter. Example: with range [0, 100], Value 75 uses max 50
                // and gives angle 270. Angle folds that to -90, and the getter returns 75 again.
                double max = (_minValue == 0) ? _maxValue / 2 : _maxValue;
                Angle = value / max * 180;
            }
        }
        
        private bool _doubleClickSetsToDefault = false;
        public bool DoubleClickSetsToDefault { get { return _doubleClickSetsToDefault; } set { _doubleClickSetsToDefault = value; } }
        
        private bool _angleDirectionClockwise = false;
        public bool AngleDirectionClockwise { get { return _angleDirectionClockwise; } set { if (value != _angleDirectionClockwise) { _angleDirectionClockwise = value; Invalidate(); } } }
        
        private bool _showAngleZeroOnTop = false;
        public bool ShowAngleZeroOnTop { get { return _showAngleZeroOnTop; } set { if (value != _showAngleZeroOnTop) { _showAngleZeroOnTop = value; Invalidate(); } } }
        
        private bool _showZeroMarker = true;
        public bool ShowZeroMarker { get { return _showZeroMarker; } set { if (value != _showZeroMarker) { _showZeroMarker = value; Invalidate(); } } }
        
        private bool _showSemiRotator = false;
        public bool ShowSemiRotator { get { return _showSemiRotator; } set { if (value != _showSemiRotator) { _showSemiRotator = value; Invalidate(); } } }

        private static double Deg2Rad(double deg)
        {
            return deg * Math.PI / 180.0;
        }
        
        private static double Rad2Deg(double rad)
        {
            return rad * 180.0 / Math.PI;
        }

        public ControlRotator(double defaultValue, double minValue, double maxValue)
        {
            // Only [0, max] and [-max, max] are accepted. For example (0, 100) and (-50, 50) pass,
            // while (-10, 50) and (5, 0) throw. The default value is not checked.
            if (minValue >= maxValue || (minValue != 0 && -minValue != maxValue))
            {
                throw new ArgumentException("Rotator control allows the following ranges only: [0..maxValue] and [-maxValue maxValue]");
            }
            
            _minValue = minValue;
            _maxValue = maxValue;
            
            _defaultValue = defaultValue;
            
            DoubleBuffered = true;
            
            BorderStyle = BorderStyle.None;
            
            TabStop = false;
            // Keeps the dial out of the tab order and out of focus selection.
            SetStyle(ControlStyles.Selectable, false);
            
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint, true);

            // Set through Value so the default is turned into an angle. No handler can be
            // subscribed yet, so the ValueChanged raised here reaches nobody.
            Value = defaultValue;
        }
        
        private void DrawToGraphics(Graphics g)
        {
            g.Clear(BackColor);
            
            SmoothingMode origSM = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            
            ObjectInfo oi = new ObjectInfo(ClientRectangle, ShowSemiRotator);
            RectangleF innerRect = new RectangleF(oi.ourRect.Location, new SizeF(oi.diameter, oi.diameter));
            // The face is filled two pixels inside the outline, in a lighter colour while enabled.
            g.FillEllipse(Enabled ? SystemBrushes.ControlLightLight : SystemBrushes.Control,
                          RectangleF.Inflate(innerRect, -2, -2));
            
            // On hover the pen is two pixels wide and the rectangle shrinks by one, keeping the
            // thicker stroke inside the control.
            RectangleF onRadiusRect = _onRadius ? RectangleF.Inflate(innerRect, -1, -1) : innerRect;
            using (Pen pen = new Pen(SystemColors.ControlDark)) {
                pen.Width = _onRadius ? 2 : 1;
                // Semi mode draws a half circle closed by its diameter: the upper half when zero
                // is on top, otherwise the right half.
                if (_showSemiRotator) {
                    if (_showAngleZeroOnTop) {
                        g.DrawArc(pen, onRadiusRect, -180, 180);
                        g.DrawLine(pen,
                                   new PointF(onRadiusRect.X, onRadiusRect.Y + onRadiusRect.Height / 2),
                                   new PointF(onRadiusRect.X + onRadiusRect.Width, onRadiusRect.Y + onRadiusRect.Height / 2));                        
                    } else {
                        g.DrawArc(pen, onRadiusRect, -90, 180);
                        g.DrawLine(pen,
                                   new PointF(onRadiusRect.X + onRadiusRect.Width / 2, onRadiusRect.Y),
                                   new PointF(onRadiusRect.X + onRadiusRect.Width / 2, onRadiusRect.Y + onRadiusRect.Height));
                    }
                } else {
                    g.DrawEllipse(pen, onRadiusRect);                    
                }
            }
            
            RectangleF centerDiam = new RectangleF(oi.center.X - 2.5f, oi.center.Y - 2.5f, 5, 5);
            g.FillEllipse(SystemBrushes.ControlDark, centerDiam);
            
            if (ShowZeroMarker)
            {
                // Zero sits at 0 degrees (right) or at 90 degrees (top). The marker runs from six
                // scaled units to two pixels inside the rim. y is subtracted because screen y
                // grows downward.
                double zeroRad = Deg2Rad(ShowAngleZeroOnTop ? 90 : 0);
                double r2 = oi.radius - Ui.ScaleWidth(6);
                double r1 = oi.radius - 2;
                PointF p2 = new PointF((float)(oi.center.X + r2 * Math.Cos(zeroRad)), (float)(oi.center.Y - r2 * Math.Sin(zeroRad)));
                PointF p1 = new PointF((float)(oi.center.X + r1 * Math.Cos(zeroRad)), (float)(oi.center.Y - r1 * Math.Sin(zeroRad)));

                using (Pen piece = (Pen)SystemPens.ControlDark.Clone())
                {
                    piece.Width = 1;
                    piece.Alignment = PenAlignment.Center;
                    g.DrawLine(piece, p2, p1);
                }
            }
            
            // Maps the stored angle to the screen: semi mode halves it so [-180, 180] fills a half
            // turn, clockwise mode mirrors it, and zero on top adds 90. Example: Angle 90 in semi
            // mode, counter-clockwise, with zero on top, gives 45 + 90 = 135 degrees, up and to
            // the left.
            double angle = Angle;
            if (ShowSemiRotator) {
                angle /= 2;
            }
            if (AngleDirectionClockwise)
            {
                angle = -angle;
            }
            
            double angleRad = Deg2Rad(ShowAngleZeroOnTop ? angle + 90 : angle);
            
            double diamLen = oi.radius - 2;
            PointF diamEnd = new PointF((float)(oi.center.X + diamLen * Math.Cos(angleRad)), (float)(oi.center.Y - diamLen * Math.Sin(angleRad)));

            using (Pen p = (Pen)SystemPens.ControlDark.Clone())
            {
                p.Width = 2;
                p.Alignment = PenAlignment.Center;
                g.DrawLine(p, oi.center, diamEnd);
            }

            // Restores the caller's smoothing mode, since the Graphics belongs to the paint event.
            g.SmoothingMode = origSM;
        }
        
        protected override void OnEnabledChanged(EventArgs e)
        {
            // Repaints so the face switches between its enabled and disabled fill.
            Invalidate(true);
            base.OnEnabledChanged(e);
        }
        
        protected override void OnPaint(PaintEventArgs e)
        {
            DrawToGraphics(e.Graphics);
        }

        private double RoundAngle(double angle, double constraintAngle)
        {
            // Rounds to the nearest multiple of constraintAngle, and an exact tie goes to the
            // lower multiple. Example: 37 with 15 gives 2.47. The lower multiple 2 is 0.47 away
            // and the upper 3 is 0.53 away, so the result is 30.
            double dAngle = angle / constraintAngle;
            double lower = Math.Floor(dAngle);
            double lowerDiff = Math.Abs(lower - dAngle);            
            double upper = Math.Ceiling(dAngle);
            double upperDiff = Math.Abs(upper - dAngle);
            double rounded = (upperDiff < lowerDiff) ? upper : lower;
            return rounded * constraintAngle;
        }        

        private void MousePosToAngle(Point mouseClientPos)
        {
            ObjectInfo oi = new ObjectInfo(ClientRectangle, ShowSemiRotator);
            int x;
            int y;
            // Turns the mouse offset into the dial's own frame so that atan2 gives 0 at the zero
            // position. With zero on top, a point straight above the centre gives x > 0 and y = 0,
            // and a point to the left gives 90.
            if (ShowAngleZeroOnTop)
            {
                x = -(mouseClientPos.Y - oi.center.Y);
                y = -(mouseClientPos.X - oi.center.X);
            }
            else
            {
                x = mouseClientPos.X - oi.center.X;
                y = -(mouseClientPos.Y - oi.center.Y);
            }

            double angleRad = Math.Atan2(y, x);
            double angle = Rad2Deg(angleRad);
            
            // Undoes the drawing steps in reverse: first removes the mirroring, then doubles in
            // semi mode so the half circle covers the whole angle range.
            if (AngleDirectionClockwise)
            {
                angle = -angle;
            }
            if (ShowSemiRotator) {
                angle *= 2;
            }

            // Shift or a held right button snaps the angle to 15-degree steps.
            if ((ModifierKeys & Keys.Shift) != 0 || (MouseButtons & MouseButtons.Right) != 0)
            {
                angle = RoundAngle(angle, 15);
            }
            
            if (Angle != angle)
            {
                Angle = angle;
                // Update repaints right away, so the pointer keeps up with the drag.
                Update();
            }
        }

        private int _clickCount = 0;
        private Timer _clickTimer = new Timer();
        private bool _tracking = false;

        private void HandleClicks(int clickCount, Point mouseClientPos)
        {
            Ui.Debug("HandleClicks=" + clickCount);
            switch (clickCount)
            {
                case 1:
                    MousePosToAngle(mouseClientPos);
                    break;
                    
                case 2:
                    // Tracking is switched off so that moving the still-pressed mouse does not
                    // turn the dial away from the default.
                    _tracking = false;
                    Value = _defaultValue;
                    break;
                    
                default:
                    break;
            }
        }
        
        private void SetOnRadiusState(Point mouseLocation) {
            // While dragging, the hover state stays fixed, so the highlight remains even after the
            // pointer leaves the circle.
            if (_tracking) return;
            
            ObjectInfo oi = new ObjectInfo(ClientRectangle, ShowSemiRotator);
            Point pt = new Point(mouseLocation.X - oi.center.X, mouseLocation.Y - oi.center.Y);
            // Hit test: a point counts when it lies inside or on the circle of the current radius.
            bool onRadius = Math.Sqrt(pt.X*pt.X + pt.Y*pt.Y) <= oi.radius;
            // In semi mode, points outside the drawn half (below the center with zero on top,
            // left of it otherwise) do not count as part of the dial.
            if (ShowSemiRotator)
                onRadius &= ShowAngleZeroOnTop ? !(mouseLocation.Y > oi.center.Y) : !(mouseLocation.X < oi.center.X);

            if (onRadius != _onRadius) {
                _onRadius = onRadius;
                Invalidate(true);
            }
        }
        
        protected override void OnMouseEnter(EventArgs e)
        {
            SetOnRadiusState(PointToClient(MousePosition));
            base.OnMouseEnter(e);
        }
        
        protected override void OnMouseLeave(EventArgs e)
        {
            SetOnRadiusState(PointToClient(MousePosition));
            base.OnMouseLeave(e);
        }

        private void ClickTimer_Tick(object sender, System.EventArgs e)
        {
            Ui.Debug("ClickTimer_Tick");
            // No second press came within the double-click time, so the pending press is handled
            // as a single click. It uses the mouse position at tick time, not where the button was
            // pressed.
            _clickTimer.Stop();
            
            _clickCount = 0;
            HandleClicks(1, PointToClient(MousePosition));
        }

        private bool _clickTimerTickSet = false;
        private Rectangle _clickArea;

        protected override void OnMouseDown(MouseEventArgs me)
        {
            SetOnRadiusState(PointToClient(MousePosition));
            // Presses outside the dial are ignored. A press on it starts tracking, which
            // OnMouseMove uses to follow the drag.
            _tracking = _onRadius;
            
            if (!_tracking) return;
            
            if (!DoubleClickSetsToDefault)
            {
                HandleClicks(1, me.Location);
            }
            else if (_clickCount == 0)
            {
                Ui.Debug("_clickCount=0");
                // This is the first press of a possible double. It is counted and held for one
                // system double-click time before being treated as a single press. Tracking is
                // already on, so a drag during the wait still turns the dial.
                ++_clickCount;
                _clickArea = new Rectangle(me.X - SystemInformation.DoubleClickSize.Width / 2, 
                                           me.Y - SystemInformation.DoubleClickSize.Height / 2, 
                                           SystemInformation.DoubleClickSize.Width,
                                           SystemInformation.DoubleClickSize.Height);

                // The tick handler is attached only on the first press, because the same timer is
                // reused.
                if (!_clickTimerTickSet)
                {
                    _clickTimerTickSet = true;
                    _clickTimer.Tick += new EventHandler(ClickTimer_Tick);
                }

                _clickTimer.Interval = SystemInformation.DoubleClickTime;
                Ui.Debug("DoubleClickTime=" + SystemInformation.DoubleClickTime);
                _clickTimer.Start();
            }
            else
            {
                Ui.Debug("_clickCount=1");
                // A second press before the timer fired counts as a double press.
                _clickTimer.Stop();
                _clickCount = 0;
                HandleClicks(2, me.Location);
            }
        }
        
        protected override void OnMouseUp(MouseEventArgs me)
        {
            // Releasing any button ends the drag.
            _tracking = false;
        }
        
        protected override void OnMouseMove(MouseEventArgs me)
        {
            base.OnMouseMove(me);
            SetOnRadiusState(me.Location);
                
            if (_tracking)
            {
                Ui.Debug("OnMouseMove set angle");
                MousePosToAngle(me.Location);
            }
        }

        protected override void OnMouseClick(MouseEventArgs me)
        {
            Ui.Debug("Rotator: OnMouseClick should not happen");
            base.OnMouseClick(me);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs me)
        {
            Ui.Debug("Rotator: OnMouseDoubleClick should not happen");
            base.OnMouseDoubleClick(me);
        }
    }
}
