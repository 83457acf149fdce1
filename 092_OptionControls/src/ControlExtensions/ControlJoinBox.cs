/*
 * A small control that shows a centred check box on a line with ticks at its ends, drawn
 * horizontally or vertically. OnLayout works out the tick length from the client size. It also
 * centres the inner JoinCheckBox and tells it where the parent's main line crosses it. OnPaint
 * draws the main line and its end ticks from that stored length, so painting depends on an earlier
 * layout pass. When checked, the inner box draws the main line across itself, so the line looks
 * unbroken.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ControlExtensions
{
    public sealed class ControlJoinBox
        : UserControl
    {
        /// <summary>
        /// A check box that keeps its own checked state instead of the base one. AutoCheck is off,
        /// Checked and CheckedChanged hide the base members, and a click toggles the private flag.
        /// The base checked state is never set here, so the base box paints as unchecked. OnPaint
        /// adds a line across it when the private flag is set.
        /// </summary>
        internal sealed class JoinCheckBox
            : CheckBox
        {
            private Orientation _orientation;
            private int _lineOffset;
            private EventHandler _checkedChanged;
            
            public Orientation Orientation
            {
                get
                {
                    return _orientation;
                }
                set
                {
                    if (_orientation != value)
                    {
                        _orientation = value;
                        PerformLayout();
                    }
                }
            }
            
            public int LineOffset
            {
                get
                {
                    return _lineOffset;
                }
                set
                {
                    if (_lineOffset != value)
                    {
                        _lineOffset = value;
                        PerformLayout();
                    }
                }
            }
            
            /// <summary>
            /// Hides the base CheckedChanged. Subscribers are called only through OnCheckedChanged
            /// below, which the Checked setter raises on real changes.
            /// </summary>
            public event EventHandler CheckedChanged
            {
                add
                {
                    _checkedChanged += value;
                }

                remove
                {
                    _checkedChanged -= value;
                }
            }

            public void OnCheckedChanged(EventArgs ea)
            {
                if (_checkedChanged != null)
                {
                    _checkedChanged(this, ea);
                }
            }

            private bool _checked;
            public new bool Checked
            {
                set
                {
                    // Assigning the current value does nothing, so no event fires.
                    if (_checked != value)
                    {
                        _checked = value;
                        OnCheckedChanged(EventArgs.Empty);
                        Invalidate();
                    }
                }

                get
                {
                    return _checked;
                }
            }

            protected override void OnClick(EventArgs e)
            {
                base.OnClick(e);
                // Toggles after the base click handling. Because AutoCheck is off, the base state
                // stays as it is.
                Checked = !Checked;
            }
            
            public JoinCheckBox()
            {
                AutoCheck = false;
            }
            
            protected override void OnPaint(PaintEventArgs pea)
            {
                base.OnPaint(pea);

                if (_checked)
                {
                    using (Pen checkPen = new Pen(SystemColors.ControlDarkDark))
                    {
                        // The line stops two pixels short of each edge. In vertical mode it runs
                        // at x = LineOffset, from y 2 to Height - 3.
                        int pad = 2;
                        if (Orientation == Orientation.Vertical)
                        {
                            pea.Graphics.DrawLine(checkPen, _lineOffset, pad, _lineOffset, Height - 1 - pad);
                        }
                        else
                        {
                            pea.Graphics.DrawLine(checkPen, pad, _lineOffset, Width - 1 - pad, _lineOffset);
                        }
                    }
                }
            }
        }

        private readonly JoinCheckBox _checkBox;
        /// <summary>
        /// Half the client width in vertical mode, or half the height in horizontal mode, after
        /// subtracting one. It is both the position of the main line and half the span of the full
        /// ticks.
        /// </summary>
        private int _tickLen;
        
        private Orientation _orientation;
        private TickStyle _tickStyle;
        
        /// <summary>
        /// Changes how far the line ends sit from the edges (see OnPaint).
        /// </summary>
        private int _gapWidth;

        public Orientation Orientation
        {
            get
            {
                return _orientation;
            }

            set
            {
                if (_orientation != value)
                {
                    _orientation = value;
                    _checkBox.Orientation = value;
                    PerformLayout();
                }
            }
        }
        
        public TickStyle TickStyle
        {
            get
            {
                return _tickStyle;
            }

            set
            {
                if (_tickStyle != value)
                {
                    _tickStyle = value;
                    PerformLayout();
                }
            }
        }
        
        public int GapWidth
        {
            get
            {
                return _gapWidth;
            }

            set
            {
                if (_gapWidth != value)
                {
                    _gapWidth = value;
                    PerformLayout();
                }
            }
        }

        public bool Checked
        {
            get
            {
                return _checkBox.Checked;
            }

            set
            {
                _checkBox.Checked = value;
            }
        }

        /// <summary>
        /// Handlers are attached to the inner box, so the sender they receive is the JoinCheckBox,
        /// not this control.
        /// </summary>
        public event EventHandler CheckedChanged
        {
            add
            {
                _checkBox.CheckedChanged += value;
            }

            remove
            {
                _checkBox.CheckedChanged -= value;
            }
        }

        internal void SetToolTip(ToolTip toolTip, string caption)
        {
            // The tooltip is attached to the inner check box, the only child control.
            toolTip.SetToolTip(_checkBox, caption);
        }        
        
        public ControlJoinBox()
        {
            _checkBox = new JoinCheckBox();
            Controls.AddRange(new Control[] { _checkBox });
        }
        
        protected override void OnLayout(LayoutEventArgs levent)
        {
            int width = ClientSize.Width - 1;
            int height = ClientSize.Height - 1;

            if (Orientation == Orientation.Vertical)
            {
                // Example: a client width of 21 gives width 20 and a _tickLen of 10.
                _tickLen = width / 2;
            }
            else
            {
                _tickLen = height / 2;
            }
            
            // The box size comes from the shared Ui values, not from the client size.
            _checkBox.Width = Ui.baseCheckBoxWidth;
            _checkBox.Height = Ui.baseCheckBoxHeight;
            _checkBox.Location = new Point((ClientSize.Width - _checkBox.Width) / 2, (ClientSize.Height - _checkBox.Height) / 2);
            
            // Converts the line position from this control's coordinates to the check box's own.
            // Example: with _tickLen 10, a box 13 wide in a control 21 wide gets Left 4 and
            // LineOffset 6.
            _checkBox.LineOffset = _tickLen - (Orientation == Orientation.Vertical ? _checkBox.Left : _checkBox.Top);
        }
        
        protected override void OnPaint(PaintEventArgs pea)
        {
            base.OnPaint(pea);
            
            // With TickStyle.None, neither the main line nor the ticks are drawn.
            if (TickStyle != TickStyle.None)
            {
                int width = ClientSize.Width - 1;
                int height = ClientSize.Height - 1;

                using (Pen p = new Pen(SystemColors.ControlDark))
                {
                    if (Orientation == Orientation.Vertical)
                    {
                        // Each end of the line sits a quarter of (length minus GapWidth) in from
                        // its edge. Example: a height of 100 with GapWidth 20 puts the ends at y
                        // 20 and 80. A gap of 0 puts them at 25 and 75.
                        Point topPoint = new Point(_tickLen, (height - _gapWidth) / 4);
                        Point bottomPoint = new Point(topPoint.X, height - topPoint.Y);
                        pea.Graphics.DrawLine(p, topPoint, bottomPoint);

                        // Both draws full ticks from 0 to 2 * _tickLen. BottomRight draws them
                        // only from the line to the right. TopLeft draws them only from the left
                        // edge to the line.
                        switch (TickStyle) {
                            case TickStyle.Both:
                                pea.Graphics.DrawLine(p, 0, topPoint.Y, _tickLen + _tickLen, topPoint.Y);
                                pea.Graphics.DrawLine(p, 0, bottomPoint.Y, _tickLen + _tickLen, bottomPoint.Y);
                                break;
                            case TickStyle.BottomRight:
                                pea.Graphics.DrawLine(p, topPoint.X, topPoint.Y, _tickLen + _tickLen, topPoint.Y);
                                pea.Graphics.DrawLine(p, topPoint.X, bottomPoint.Y, _tickLen + _tickLen, bottomPoint.Y);
                                break;
                            case TickStyle.TopLeft:
                                pea.Graphics.DrawLine(p, 0, topPoint.Y, topPoint.X, topPoint.Y);
                                pea.Graphics.DrawLine(p, 0, bottomPoint.Y, topPoint.X, bottomPoint.Y);
                                break;
                        }
                    }
                    else
                    {
                        // The same rules turned sideways: the ends are placed along x, the ticks
                        // run vertically, and BottomRight ticks go down from the line.
                        Point leftPoint = new Point((width - _gapWidth) / 4, _tickLen);
                        Point rightPoint = new Point(width - leftPoint.X, leftPoint.Y);
                        pea.Graphics.DrawLine(p, leftPoint, rightPoint);

                        switch (TickStyle)
                        {
                            case TickStyle.Both:
                                pea.Graphics.DrawLine(p, leftPoint.X, 0, leftPoint.X, _tickLen + _tickLen);
                                pea.Graphics.DrawLine(p, rightPoint.X, 0, rightPoint.X, _tickLen + _tickLen);
                                break;
                            case TickStyle.BottomRight:
                                pea.Graphics.DrawLine(p, leftPoint.X, leftPoint.Y, leftPoint.X, _tickLen + _tickLen);
                                pea.Graphics.DrawLine(p, rightPoint.X, leftPoint.Y, rightPoint.X, _tickLen + _tickLen);
                                break;
                            case TickStyle.TopLeft:
                                pea.Graphics.DrawLine(p, leftPoint.X, 0, leftPoint.X, leftPoint.Y);
                                pea.Graphics.DrawLine(p, rightPoint.X, 0, rightPoint.X, leftPoint.Y);
                                break;
                        }
                    }
                }
            }
        }
    }
}
