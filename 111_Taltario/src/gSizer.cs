using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;

namespace Taltario
{
    /// <summary>
    /// Represents a gSizer
    /// </summary>
    [ToolboxBitmap(typeof(TrackBar))]
    [DefaultEvent("ValueChanged")]
    public class gSizer : Control
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="gSizer"/> class.
        /// </summary>
        public gSizer()
        {
            // The handlers are attached first because setting Width later raises Resize, and
            // gSizer_Resize must already be listening to run Resizeit.
            Resize += new EventHandler(gSizer_Resize);
            MouseDown += new MouseEventHandler(gTSSizer_MouseDown);
            MouseEnter += new EventHandler(gTSSizer_MouseEnter);
            MouseLeave += new EventHandler(gTSSizer_MouseLeave);
            MouseMove += new MouseEventHandler(gTSSizer_MouseMove);
            Paint += new PaintEventHandler(TSSlider_Paint);

            Timer1 = new Timer();
            sf = new StringFormat();
            _AValuePrecision = eValuePrecision.e1;
            _resetValue = 100;
            _Increment = 1;
            _maximum = 100;
            _valueStrFormat = "{0}";
            _valueBoxWidth = 38;
            _barWidth = 50;
            _animate = true;
            _animateSpeed = 5;
            // -7 is the collapsed offset. With the default 38 px value box, Resizeit makes the
            // control 10 + 38 - 7 + 14 = 55 px wide, and 10 + 38 + 50 + 14 = 112 px once TbarWidth
            // reaches BarWidth.
            TbarWidth = -7;
            // A positive direction grows the bar on the next tick and a negative one shrinks it.
            AnimateDirection = _animateSpeed;
            // Double buffering keeps the per-tick repaints of the animation from flickering.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = SystemColors.Window;
            sf.LineAlignment = StringAlignment.Center;
            AutoSize = false;
            // Going through the property rather than the field runs Resizeit, which builds every
            // layout rectangle and sets the starting Width.
            ValueBoxWidth = 38;
            // A Windows Forms timer ticks on the UI thread through the message loop, so real steps
            // come much less often than every millisecond. That thread is also why Timer1_Tick can
            // change Width directly.
            Timer1.Interval = 1;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="gSizer"/> class.
        /// </summary>
        /// <param name="text">The text.</param>
        public gSizer(string text) : base(text)
        {
            Resize += new EventHandler(gSizer_Resize);
            MouseDown += new MouseEventHandler(gTSSizer_MouseDown);
            MouseEnter += new EventHandler(gTSSizer_MouseEnter);
            MouseLeave += new EventHandler(gTSSizer_MouseLeave);
            MouseMove += new MouseEventHandler(gTSSizer_MouseMove);
            Paint += new PaintEventHandler(TSSlider_Paint);

            Timer1 = new Timer();
            sf = new StringFormat();
            _AValuePrecision = eValuePrecision.e1;
            _resetValue = 100;
            _Increment = 1;
            _maximum = 100;
            _valueStrFormat = "{0}";
            _valueBoxWidth = 38;
            _barWidth = 50;
            _animate = true;
            _animateSpeed = 5;
            TbarWidth = -7;
            AnimateDirection = _animateSpeed;
            ApplyDefaultLayout();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="gSizer"/> class.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="left">The left.</param>
        /// <param name="top">The top.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public gSizer(string text, int left, int top, int width, int height) : base(text, left, top, width, height) 
        {
            Resize += new EventHandler(gSizer_Resize);
            MouseDown += new MouseEventHandler(gTSSizer_MouseDown);
            MouseEnter += new EventHandler(gTSSizer_MouseEnter);
            MouseLeave += new EventHandler(gTSSizer_MouseLeave);
            MouseMove += new MouseEventHandler(gTSSizer_MouseMove);
            Paint += new PaintEventHandler(TSSlider_Paint);

            Timer1 = new Timer();
            sf = new StringFormat();
            _AValuePrecision = eValuePrecision.e1;
            _resetValue = 100;
            _Increment = 1;
            _maximum = 100;
            _valueStrFormat = "{0}";
            _valueBoxWidth = 38;
            _barWidth = 50;
            _animate = true;
            _animateSpeed = 5;
            TbarWidth = -7;
            AnimateDirection = _animateSpeed;
            ApplyDefaultLayout();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="gSizer"/> class.
        /// </summary>
        /// <param name="parent">The parent control.</param>
        /// <param name="text">The text.</param>
        public gSizer(Control parent, string text) : base(parent, text)
        {
            Resize += new EventHandler(gSizer_Resize);
            MouseDown += new MouseEventHandler(gTSSizer_MouseDown);
            MouseEnter += new EventHandler(gTSSizer_MouseEnter);
            MouseLeave += new EventHandler(gTSSizer_MouseLeave);
            MouseMove += new MouseEventHandler(gTSSizer_MouseMove);
            Paint += new PaintEventHandler(TSSlider_Paint);

            Timer1 = new Timer();
            sf = new StringFormat();
            _AValuePrecision = eValuePrecision.e1;
            _resetValue = 100;
            _Increment = 1;
            _maximum = 100;
            _valueStrFormat = "{0}";
            _valueBoxWidth = 38;
            _barWidth = 50;
            _animate = true;
            _animateSpeed = 5;
            TbarWidth = -7;
            AnimateDirection = _animateSpeed;
            ApplyDefaultLayout();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="gSizer"/> class.
        /// </summary>
        /// <param name="parent">The parent control.</param>
        /// <param name="text">The text.</param>
        /// <param name="left">The left.</param>
        /// <param name="top">The top.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public gSizer(Control parent, string text, int left, int top, int width, int height) : base(parent, text, left, top, width, height)
        {

            Resize += new EventHandler(gSizer_Resize);
            MouseDown += new MouseEventHandler(gTSSizer_MouseDown);
            MouseEnter += new EventHandler(gTSSizer_MouseEnter);
            MouseLeave += new EventHandler(gTSSizer_MouseLeave);
            MouseMove += new MouseEventHandler(gTSSizer_MouseMove);
            Paint += new PaintEventHandler(TSSlider_Paint);

            Timer1 = new Timer();
            sf = new StringFormat();
            _AValuePrecision = eValuePrecision.e1;
            _resetValue = 100;
            _Increment = 1;
            _maximum = 100;
            _valueStrFormat = "{0}";
            _valueBoxWidth = 38;
            _barWidth = 50;
            _animate = true;
            _animateSpeed = 5;
            TbarWidth = -7;
            AnimateDirection = _animateSpeed;
            ApplyDefaultLayout();
        }

        /// <summary>
        /// Precision to Return value adjusted.
        /// </summary>
        public enum eValuePrecision
        {
            /// <summary>
            /// Each value is the divisor that ValueAdjusted applies to Value.
            /// </summary>
            e1 = 1,
            e10 = 10,
            e100 = 100,
            e1000 = 1000
        }

        /// <summary>
        /// To Display
        /// </summary>
        public enum eValueToDisplay
        {
            Value,
            /// <summary>
            /// ValueAdjusted shows Value divided by AValuePrecision, for example 250 with e100
            /// shows 2.5.
            /// </summary>
            ValueAdjusted
        }

        #region Event Handling
        /// <summary>
        /// Delegate for the ValueChanged event handler.
        /// </summary>
        public delegate void ValueChangedEventHandler(
            Object sender, 
            int Value, 
            float ValueAdj);

        /// <summary>
        /// Occurs when [value changed event].
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ValueChangedEventHandler ValueChangedEvent;

        /// <summary>
        /// Occurs when the Value property is changed.
        /// </summary>
        public event ValueChangedEventHandler ValueChanged
        {
            // This is a lock-free add. If another thread replaced the delegate between the read
            // and the compare-exchange, the loop retries with the newer list.
            add
            {
                ValueChangedEventHandler ValueChangedEventHandler = ValueChangedEvent;
                ValueChangedEventHandler ValueChangedEventHandler2;
                do
                {
                    ValueChangedEventHandler2 = ValueChangedEventHandler;
                    ValueChangedEventHandler = 
                        System.Threading.Interlocked.CompareExchange(
                        ref ValueChangedEvent,
                        (ValueChangedEventHandler)Delegate.Combine(ValueChangedEventHandler2, value),
                        ValueChangedEventHandler);
                } while ((ValueChangedEventHandler != ValueChangedEventHandler2));
            }
            // Remove uses the same retry loop, so a concurrent add or remove is never lost.
            remove
            {
                ValueChangedEventHandler ValueChangedEventHandler = ValueChangedEvent;
                ValueChangedEventHandler ValueChangedEventHandler2;
                do
                {
                    ValueChangedEventHandler2 = ValueChangedEventHandler;
                    ValueChangedEventHandler =                     
                        System.Threading.Interlocked.CompareExchange(
                        ref ValueChangedEvent,
                        (ValueChangedEventHandler)Delegate.Remove(ValueChangedEventHandler2, value),
                        ValueChangedEventHandler);
                } while ((ValueChangedEventHandler != ValueChangedEventHandler2));
            }
        }
        #endregion
        /////////////////////////////////////////////////

        //// User Definable Values ///////////////
        private eValuePrecision _AValuePrecision;

        /// <summary>
        /// Divisor to adjust the Value by
        /// </summary>
        [Category("Appearance gTSSizer"), Description("Divisor to adjust the Value by")]
        public eValuePrecision AValuePrecision
        {
            get { return _AValuePrecision; }
            // Changing the divisor only redraws. Value stays the same and ValueChanged is not
            // raised.
            set { _AValuePrecision = value; Invalidate(); }
        }

        int _Value;
        /// <summary>
        /// Value
        /// </summary>
        [Category("Appearance gTSSizer"), Description("Value")]
        public int Value
        {
            get { return _Value; }
            set
            {
                // The test uses the incoming number before clamping. Assigning 150 while already
                // at a Maximum of 100 still raises ValueChanged with 100.
                if (_Value != value)
                {
                    // Value is clamped against the bounds in force right now, so set Minimum and
                    // Maximum before Value. Changing the bounds later does not re-clamp Value.
                    if (value < _minimum)  _Value = _minimum;
                    else
                    { if (value > _maximum) _Value = _maximum; else _Value = value; }
                    SetSliderFromValues();
                    Invalidate();
                    // The handler is copied to a local so an unsubscribe between the null test and
                    // the call cannot leave a null delegate to invoke.
                    ValueChangedEventHandler _ValueChangedEvent = ValueChangedEvent; if (_ValueChangedEvent != null) _ValueChangedEvent(this, _Value, ValueAdjusted);
                }
            }
        }

        /// <summary>
        /// Value Adjusted to the Precision
        /// </summary>
        [Category("Appearance gTSSizer"), Description("Value Adjusted to the Precision")]
        [Browsable(false)]
        public float ValueAdjusted
        {
            // For example, 250 with e100 gives 2.5, and 7 with e10 gives 0.7.
            get { return (float)_Value / (int)_AValuePrecision; }
            // Math.Round rounds halves to even, so 0.125 with e100 gives 12.5, which becomes 12.
            // The checked cast throws OverflowException when the product is outside the int range.
            set { Value = checked((int)Math.Round(value * (int)_AValuePrecision)); }
        }

        private int _resetValue;
        /// <summary>
        /// Set Value to this when Right-Clicked
        /// </summary>
        [Category("Appearance gTSSizer"), Description("Set Value to this when Right-Clicked")]
        public int ResetValue
        {
            get { return _resetValue; }
            // The stored number is not clamped. The Value setter clamps it when a right-click
            // assigns it.
            set { _resetValue = value; }
        }

        private int _Increment;
        /// <summary>
        /// Increment Value
        /// </summary>
        [Category("Appearance gTSSizer"), Description("Increment Value")]
        public int Increment
        {
            get { return _Increment; }
            // This is the step for one button click. The result is clamped to Minimum..Maximum by
            // the Value setter.
            set { _Increment = value; Invalidate(); }
        }

        private int _minimum;
        /// <summary>
        /// Minimum Value
        /// </summary>
        [Category("Appearance gTSSizer"), Description("Minimum Value")]
        public int Minimum
        {
            get { return _minimum; }
            // Minimum must differ from Maximum. SetSliderFromValues divides by their difference,
            // and with equal bounds the ratio is NaN and its checked cast throws.
            set { _minimum = value; SetSliderFromValues(); Invalidate(); }
        }

        private int _maximum;
        /// <summary>
        /// Maximum Value
        /// </summary>
        [Category("Appearance gTSSizer"), Description("Maximum Value")]
        public int Maximum
        {
            get { return _maximum; }
            set { _maximum = value; SetSliderFromValues(); Invalidate(); }
        }

        private eValueToDisplay _valueToDisplay;
        /// <summary>
        /// Which Value to Display
        /// </summary>
        [Category("Appearance gTSSizer"), Description("Which Value to Display")]
        public eValueToDisplay ValueToDisplay
        {
            get { return _valueToDisplay; }
            set { _valueToDisplay = value; Invalidate(); }
        }

        private string _valueStrFormat;
        /// <summary>
        /// String Format for Value
        /// </summary>
        [Category("Appearance gTSSizer"), Description("String Format for Value")]
        public string ValueStrFormat
        {
            get { return _valueStrFormat; }
            set { _valueStrFormat = value; Invalidate(); }
        }

        private int _valueBoxWidth;
        /// <summary>
        /// Get or Set the Width of the ValueBox
        /// </summary>
        [Category("Appearance gTSSizer"), Description("Get or Set the Width of the ValueBox")]
        public int ValueBoxWidth
        {
            get { return _valueBoxWidth; }
            // The value box width moves the slider bar and changes the total Width, so the layout
            // is rebuilt.
            set { _valueBoxWidth = value; Resizeit(); }
        }

        private int _barWidth;
        /// <summary>
        /// Get or Set the Width of the SliderBar
        /// </summary>
        [Category("Appearance gTSSizer"), Description("Get or Set the Width of the SliderBar")]
        public int BarWidth
        {
            get { return _barWidth; }
            set { _barWidth = value; Resizeit(); }
        }

        private bool _animate;
        /// <summary>
        /// Get or Set if the Control Shows and Hides the Slider on focus change
        /// </summary>
        [Category("Appearance gTSSizer"), Description("Get or Set if the Control Shows and Hides the Slider on focus change")]
        public bool Animate
        {
            get { return _animate; }
            set
            {
                _animate = value;
                // Assigning Width raises Resize, and Resizeit then recomputes the width from the
                // current Animate setting.
                if (DesignMode)
                { if (_animate) { Width = SliderDNbut.Width + ValueBoxWidth + 4; } else { Width = SliderDNbut.Width + ValueBoxWidth + 106; } }
            }
        }

        private int _animateSpeed;
        /// <summary>
        /// Get or Set the Speed at which the width changes
        /// </summary>
        [Category("Appearance gTSSizer"), Description("Get or Set the Speed at which the width changes")]
        public int AnimateSpeed
        {
            get { return _animateSpeed; }
            // This is the number of pixels per tick and must be positive. With 0 the width never
            // reaches either bound and the timer keeps running.
            set { _animateSpeed = value; }
        }
        /////////////////////////////////////////////////

        private Timer _Timer1;

        /// <summary>
        /// Timer driving the width animation
        /// </summary>
        private Timer Timer1
        {
            get
            {
                return _Timer1;
            }

            // Synchronized locks this instance while the Tick handler moves from the old timer to
            // the new one.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // The handler is detached from the old timer before attaching to the new one, so
                // only the current timer drives Timer1_Tick.
                EventHandler value2 = Timer1_Tick;
                Timer _Timer = _Timer1;
                if (_Timer != null)
                {
                    _Timer.Tick -= value2;
                }

                _Timer1 = value;
                _Timer = _Timer1;
                if (_Timer != null)
                {
                    _Timer.Tick += value2;
                }
            }
        }

        /// <summary>
        /// These hover flags are updated in MouseMove and decide what a MouseDown acts on.
        /// </summary>
        bool IsOverUPbutton, IsOverDNbutton, TOverButton, IsOverSlider;
        Rectangle SliderUPbut, SliderDNbut;
        Rectangle ValueBox;
        PointF[] ptsUPArrow, ptsDNArrow;
        bool blnGotFocus = false;
        private readonly StringFormat sf;
        Rectangle rectSlider;
        Rectangle rectSliderBar;
        float sngSliderPos;
        int TbarWidth;          // Hold TBar width during animation
        int AnimateDirection;   // Hold the Animation direction (wider or smaller)

        private void gSizer_Resize(object sender, EventArgs e) { Resizeit(); }

        /// <summary>
        /// Applies the styles, alignment and layout that the default constructor sets.
        /// </summary>
        private void ApplyDefaultLayout()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = SystemColors.Window;
            sf.LineAlignment = StringAlignment.Center;
            AutoSize = false;
            ValueBoxWidth = _valueBoxWidth;
            Timer1.Interval = 1;
        }

        /// <summary>
        /// To Resize the Control
        /// </summary>
        private void Resizeit()
        {
            // For a Height of 20, each button is 10 px tall, with the up button on top and the
            // down button below it.
            SliderUPbut = new Rectangle(1, 0, 10, Height / 2);
            SliderDNbut = new Rectangle(1, Height / 2, 10, Height / 2);
            ValueBox = new Rectangle(11, 0, _valueBoxWidth, Height);
            // The bar starts 5 px right of the value box, at 11 + 38 + 5 = 54 with defaults. It is
            // inset 4 px at the top and 5 px at the bottom.
            rectSliderBar = new Rectangle(ValueBox.Right + 5, 4, _barWidth, Height - 9);
            // Both arrows are centred 5 px into the button. The up arrow's apex is 2 px above the
            // middle and its base 2 px below; the down arrow is the reverse.
            ptsUPArrow = new PointF[] { new PointF((float)(SliderUPbut.X + 2.5), (float)((SliderUPbut.Height / 2.0) + SliderUPbut.Y) + 2), new PointF((float)(SliderUPbut.X + 7.5), (float)((SliderUPbut.Height / 2.0) + SliderUPbut.Y) + 2), new PointF((float)(SliderUPbut.X + 5), (float)((SliderUPbut.Height / 2.0) + SliderUPbut.Y - 2)) };
            ptsDNArrow = new PointF[] { new PointF((float)(SliderDNbut.X + 2.5), (float)((SliderDNbut.Height / 2.0) + SliderDNbut.Y) - 2), new PointF((float)(SliderDNbut.X + 7.5), (float)((SliderDNbut.Height / 2.0) + SliderDNbut.Y) - 2), new PointF((float)(SliderDNbut.X + 5), (float)((SliderDNbut.Height / 2.0) + SliderDNbut.Y + 2)) };
            // Setting Width raises Resize and calls Resizeit again. The second pass computes the
            // same width, so no further Resize follows.
            if (_animate)
            { Width = SliderDNbut.Width + ValueBoxWidth + TbarWidth + 14; }    // TbarWidth adds or subtracts the width
            else
            { Width = SliderDNbut.Width + ValueBoxWidth + _barWidth + 14; }
            // The bar may have moved, so the thumb position is re-derived from Value.
            SetSliderFromValues();
        }

        /// <summary>
        /// Handles the Animate Tick event of the Timer1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void Timer1_Tick(object sender, EventArgs e)
        {
            // With speed 5, going from -7 to 50 takes 12 ticks: -7 + 60 = 53, which is clamped to
            // 50.
            TbarWidth += AnimateDirection;
            // Clamping to either end stops the timer, so the width settles exactly at BarWidth or
            // at -7.
            if (TbarWidth >= _barWidth) { Timer1.Stop(); TbarWidth = _barWidth; }
            else if (TbarWidth <= -7) { Timer1.Stop(); TbarWidth = -7; }
            Resizeit();
            Invalidate();
        }

        /// <summary>
        /// Update descriptor on the x and/or y axes
        /// </summary>
        ///	<param name="xPos">x coordinate of slider position</param>
        private void UpdateSlider(int xPos)
        {
            Rectangle oldSlider = rectSlider;
            // The old thumb area is widened by 20 px so its outline is fully erased before the
            // thumb moves.
            oldSlider.Inflate(20, 20);

            Invalidate(oldSlider);

            sngSliderPos = xPos;

            // The thumb centre is kept within the bar's x range, even when the pointer is in the 5
            // px margin beside it.
            if (sngSliderPos - rectSliderBar.X < 0) sngSliderPos = rectSliderBar.X;
            if (sngSliderPos > rectSliderBar.X + rectSliderBar.Width) sngSliderPos = rectSliderBar.X + rectSliderBar.Width;

            // The thumb is 10 px wide and centred on the position.
            rectSlider = new Rectangle((int)Math.Round(sngSliderPos - 5), 2, 10, Height - 5);
            Invalidate(rectSlider);
        }

        /// <summary>
        /// Sets the Slider value by the slider bar and update the point.
        /// </summary>
        /// <param name="pt">The point.</param>
        private void SetSliderValue(Point pt)
        {
            // The value is computed from sngSliderPos, not from pt. For a 50 px bar over 0..100, a
            // position 25 px into the bar gives 25 / 0.5 + 0 = 50.
            this.Value = checked((int)Math.Round((((sngSliderPos - rectSliderBar.X)) / ((float)rectSliderBar.Width / (_maximum - _minimum))) + _minimum));
            // The Value setter has already snapped the thumb to the value-derived spot, so this
            // call moves it to the pointer x.
            UpdateSlider(pt.X);
        }

        /// <summary>
        /// Sets the slider values from x & y values as a percentage of the slider bar... Is used mainly when the slider is set programmatically
        /// </summary>
        private void SetSliderFromValues()
        {
            // For Value 50 over 0..100 with the bar at X 54 and 50 px wide, the thumb goes to 54 +
            // 25 = 79. Minimum must differ from Maximum.
            UpdateSlider(checked((int)Math.Round(rectSliderBar.X + (rectSliderBar.Width * ((float)(this.Value - _minimum) / (_maximum - _minimum))))));
        }

        /// <summary>
        /// Handles the MouseDown event to check for increment / decrement buttons or slider
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        private void gTSSizer_MouseDown(object sender, MouseEventArgs e)
        {
            // A left click on the bar sets the value and a left click on a button steps it. A
            // right click assigns ResetValue, which the Value setter clamps.
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (IsOverSlider) 
                { 
                    // SetSliderValue reads sngSliderPos, so the click position must be stored
                    // before it runs.
                    sngSliderPos = e.X; 
                    SetSliderValue(new Point(e.X, e.Y));
                }
                // Stepping beyond either bound is clamped by the Value setter.
                if (IsOverUPbutton) this.Value += _Increment; 
                else if (IsOverDNbutton) this.Value -= _Increment;

            }
            else if (e.Button == System.Windows.Forms.MouseButtons.Right)
            { this.Value = this.ResetValue; }
        }

        /// <summary>
        /// Handles the MouseEnter event by setting focus and starting the animation
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void gTSSizer_MouseEnter(object sender, EventArgs e)
        {
            // blnGotFocus means the pointer is over the control, not keyboard focus. Paint uses it
            // for the highlight colours and for showing the thumb.
            blnGotFocus = true;
            // Restarting the timer while it is already animating simply reverses it from the
            // current width.
            if (_animate)
            { AnimateDirection = _animateSpeed; Timer1.Start(); }
        }

        /// <summary>
        /// Handles the MouseLeave event call focus lost and begins the animation to shrink the control
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void gTSSizer_MouseLeave(object sender, EventArgs e)
        {
            blnGotFocus = false;
            // The hover flags are cleared so nothing counts as under the pointer once it has left.
            IsOverUPbutton = false;
            IsOverDNbutton = false;
            IsOverSlider = false;
            if (_animate)
            { AnimateDirection = 0 - _animateSpeed; Timer1.Start(); }
            else { Invalidate(); }
        }

        /// <summary>
        /// Handles the MouseMove event of the TSSlider control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseEventArgs" /> instance containing the event data.</param>
        private void gTSSizer_MouseMove(object sender, MouseEventArgs e)
        {
            // The hit area extends 5 px past each end of the bar, so the 10 px thumb can still be
            // grabbed at Minimum or Maximum.
            if ((new Rectangle(rectSliderBar.X - 5, rectSliderBar.Y, rectSliderBar.Width + 10, rectSliderBar.Height)).Contains(e.Location) != IsOverSlider)
            { IsOverSlider = !IsOverSlider; Invalidate(); }
            // if mouse button is held down, then check to see if mouse x position was over the slider bar control
            if ((e.Button == System.Windows.Forms.MouseButtons.Left) & IsOverSlider)
            {
                // set the slider value based on x position
                sngSliderPos = e.X;
                SetSliderValue(new Point(e.X, e.Y));   
            }
            // The down button is tested only when the up-button state did not change on this move.
            TOverButton = SliderUPbut.Contains(e.Location);
            if (TOverButton != IsOverUPbutton)
            { IsOverUPbutton = TOverButton; Invalidate(); }
            else
            {
                TOverButton = SliderDNbut.Contains(e.Location);
                if (TOverButton != IsOverDNbutton)
                { IsOverDNbutton = TOverButton; Invalidate(); }
            }
        }

        /// <summary>
        /// Draws the Sizer
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PaintEventArgs" /> instance containing the event data.</param>
        private void TSSlider_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(this.BackColor);
            // The filled part runs from the bar's left edge to the thumb centre.
            Rectangle pr = new Rectangle(rectSliderBar.X, rectSliderBar.Y, (int)Math.Round(sngSliderPos - rectSliderBar.X), rectSliderBar.Height);

            Color gradientBegin = blnGotFocus ? ProfessionalColors.ButtonSelectedGradientBegin : ProfessionalColors.ToolStripGradientBegin;
            Color gradientEnd = blnGotFocus ? ProfessionalColors.ButtonSelectedGradientEnd : ProfessionalColors.ToolStripGradientEnd;

            // An empty or null format falls back to "{0}". A malformed composite format makes
            // string.Format throw a FormatException during paint.
            string myStr = Interaction.IIf(string.IsNullOrEmpty(_valueStrFormat), "{0}", _valueStrFormat).ToString();
            string myValue;
            // The same format is applied to either an int or a float, so specifiers such as "0.00"
            // only matter for ValueAdjusted.
            if (_valueToDisplay == eValueToDisplay.Value)
            { myValue = string.Format(myStr, _Value); }
            else
            { myValue = string.Format(myStr, ValueAdjusted); }

            g.DrawString(myValue, Font, new SolidBrush(SystemColors.ControlText), new Rectangle(ValueBox.X + 3, ValueBox.Y, ValueBox.Width - 3, ValueBox.Height), sf);

            // This gradient is laid out over the up-button rectangle and is also used for the
            // filled part of the bar.
            LinearGradientBrush lgUP = new LinearGradientBrush(SliderUPbut, gradientBegin, gradientEnd, LinearGradientMode.Vertical);
            // A brush rectangle with zero width or height makes the constructor throw. The thumb
            // is Height - 5 px tall, so the control needs a Height of at least 6.
            using (LinearGradientBrush lgSlider = new LinearGradientBrush(rectSlider, System.Drawing.Color.AliceBlue, System.Drawing.Color.CornflowerBlue, LinearGradientMode.Horizontal))
            {
                // In design mode the bar is shown only when the control does not animate
                if (DesignMode)
                {
                    if (!_animate)
                    {
                        g.FillRectangle(lgUP, pr);
                        g.DrawRectangle(System.Drawing.Pens.Blue, rectSliderBar);
                    }
                }
                else
                {
                    g.FillRectangle(lgUP, pr);
                    g.DrawRectangle(System.Drawing.Pens.Blue, rectSliderBar);
                    // At run time the bar is always drawn, but the thumb appears only while the
                    // pointer is over the control.
                    if (blnGotFocus)
                    {
                        g.FillRectangle(lgSlider, rectSlider);
                        g.DrawRectangle(System.Drawing.Pens.RoyalBlue, rectSlider);
                    }
                }
            }
            g.FillRectangle(lgUP, SliderUPbut);
            g.FillPolygon(System.Drawing.Brushes.Black, ptsUPArrow);

            // A second brush is built over the down-button rectangle so its gradient spans that
            // button and not the one above.
            lgUP = new LinearGradientBrush(SliderDNbut, gradientBegin, gradientEnd, LinearGradientMode.Vertical);
            g.FillRectangle(lgUP, SliderDNbut);
            g.FillPolygon(System.Drawing.Brushes.Black, ptsDNArrow);

            // The border is black while hovered and the separator colour otherwise.
            g.DrawRectangle(blnGotFocus ? System.Drawing.Pens.Black : new Pen(ProfessionalColors.SeparatorDark), new Rectangle(0, 0, Width - 1, Height - 1));
            if (blnGotFocus)
            {
                // While hovered, these lines separate the buttons from the value box and the up
                // button from the down button.
                g.DrawLine(System.Drawing.Pens.Black, ValueBox.X, ValueBox.Y, ValueBox.X, ValueBox.Y + ValueBox.Height);
                g.DrawLine(System.Drawing.Pens.Black, SliderDNbut.X, SliderDNbut.Y, SliderDNbut.X + SliderDNbut.Width, SliderDNbut.Y);
            }
            lgUP.Dispose();
        }
    }
}
