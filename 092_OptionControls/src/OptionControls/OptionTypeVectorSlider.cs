/*
 * Holds an X/Y pair and keeps two sliders and two numeric boxes showing it, with each axis bounded
 * by its own range. A user edit in a slider or box reaches the matching handler, passes through
 * UserSetX or UserSetY (where the sync rule applies) and then SetValues, whose OnValueChanged
 * writes the result back into all four controls. The handlers compare each control with the stored
 * value turned into control units, which ends that round trip. Subclasses supply the four
 * conversions between TValue, slider positions and box decimals, and every range, step and limit
 * comes from them. The values are read from and written to an OptionDictionary under the option's
 * keys.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ControlExtensions;

namespace OptionControls
{
    /// <summary>
    /// Base for an option that edits an X/Y pair, each axis with a slider and a numeric box, plus a
    /// join button that keeps both values in sync and a reset button. Each axis keeps its own
    /// default, minimum and maximum; subclasses map values to slider positions and box decimals.
    /// The values are stored under "&lt;Id&gt;.X" and "&lt;Id&gt;.Y".
    /// </summary>
    public abstract class OptionTypeVectorSlider<TValue> : OptionControl
        where TValue : struct, IComparable<TValue>
    {
        private readonly ControlLabel _xLabel;
        private readonly ControlTrackBar _xSlider;
        /// <summary>
        /// Protected, unlike the sliders, so subclasses can reach the two boxes directly.
        /// </summary>
        protected readonly ControlNumericUpDown _xBox;
        private readonly ControlLabel _yLabel;
        private readonly ControlTrackBar _ySlider;
        protected readonly ControlNumericUpDown _yBox;
        private readonly ControlJoinBox _joinBox;
        private readonly Button _resetButton;

        /// <summary>
        /// Stored values are not range-checked when set, so they can lie outside min..max; only
        /// what the controls display is clamped.
        /// </summary>
        protected TValue _valueX;
        protected TValue _defaultValueX;
        protected TValue _minValueX;
        protected TValue _maxValueX;

        protected TValue _valueY;
        protected TValue _defaultValueY;
        protected TValue _minValueY;
        protected TValue _maxValueY;

        /// <summary>
        /// Step sizes in value units; until set they stay at default(TValue), which SliderStep
        /// turns into a step of 1.
        /// </summary>
        private TValue _sliderSmallChangeX, _sliderSmallChangeY;
        private TValue _sliderLargeChangeX, _sliderLargeChangeY;
        /// <summary>
        /// False at start, so the join box stays hidden until ShowSyncButton is set.
        /// </summary>
        private bool _showSyncButton;
        private bool _sliderShow = true;

        /// <summary>
        /// The change handlers test ToSliderValue(stored) against the slider and ToNudValue(stored)
        /// against the box, so these mappings decide whether a control change counts as a new
        /// value.
        /// </summary>
        protected abstract int ToSliderValue(TValue value);
        protected abstract TValue FromSliderValue(int sliderValue);
        /// <summary>
        /// ValidateMinMaxRanges relies on this throwing for a value the box cannot represent.
        /// </summary>
        protected abstract decimal ToNudValue(TValue value);
        protected abstract TValue FromNudValue(decimal nudValue);

        protected OptionTypeVectorSlider(
            Enum optId,
            OptionContext optContext,
            TValue defaultValueX,
            TValue minValueX,
            TValue maxValueX,
            TValue defaultValueY,
            TValue minValueY,
            TValue maxValueY)
            : base(optId, optContext)
        {
            // Both ends are inclusive: with min 0 and max 10, a default of 10 passes and 11
            // throws.
            if (defaultValueX.CompareTo(minValueX) < 0 || defaultValueX.CompareTo(maxValueX) > 0)
            {
                throw new ArgumentOutOfRangeException("<defaultValueX>=" + defaultValueX + " out of range [" + minValueX + ' ' + maxValueX + ']');
            }
            if (defaultValueY.CompareTo(minValueY) < 0 || defaultValueY.CompareTo(maxValueY) > 0)
            {
                throw new ArgumentOutOfRangeException("<defaultValueY>=" + defaultValueY + " out of range [" + minValueY + ' ' + maxValueY + ']');
            }

            // Layout stays suspended until ResumeLayout(false) at the end, so adding controls does
            // not lay them out one by one.
            SuspendLayout();

            _xLabel = new ControlLabel() { Name = "labelX", Text = optContext.MapKeyToText(Id + ".PrefixX", "X"), AutoSize = true };
            _xSlider = new ControlTrackBar() { Name = "sliderX", AutoSize = false, TickStyle = TickStyle.None };
            _xSlider.ValueChanged += new EventHandler(SliderXValueChanged);
            _xBox = new ControlNumericUpDown() { Name = "numericUpDownX", TextAlign = HorizontalAlignment.Right };
            _xBox.ValueChanged += new EventHandler(NumericUpDownXValueChanged);

            _yLabel = new ControlLabel() { Name = "labelY", Text = optContext.MapKeyToText(Id + ".PrefixY", "Y"), AutoSize = true };
            _ySlider = new ControlTrackBar() { Name = "sliderY", AutoSize = false, TickStyle = TickStyle.None };
            _ySlider.ValueChanged += new EventHandler(SliderYValueChanged);
            _yBox = new ControlNumericUpDown() { Name = "numericUpDownY", TextAlign = HorizontalAlignment.Right };
            _yBox.ValueChanged += new EventHandler(NumericUpDownYValueChanged);

            _joinBox = new ControlJoinBox() { Name = "joinBox", Orientation = Orientation.Vertical, TickStyle = TickStyle.BottomRight, Visible = false };
            _joinBox.CheckedChanged += new EventHandler(JoinBoxCheckedChanged);
            _joinBox.SetToolTip(ToolTip, Ui.MapKeyToText("Vector.KeepValuesInSync"));

            _resetButton = CreateResetButton();

            // These must be set before the next two calls, which read them.
            _defaultValueX = defaultValueX;
            _minValueX = minValueX;
            _maxValueX = maxValueX;
            _defaultValueY = defaultValueY;
            _minValueY = minValueY;
            _maxValueY = maxValueY;

            // Checks the conversion before SetRangesOfEmbeddedControls uses it, so a range the
            // boxes cannot take fails with a message naming the range.
            ValidateMinMaxRanges();
            SetRangesOfEmbeddedControls();

            Controls.AddRange(new Control[] {
                _displayNameControl,
                _labelControl,
                _xLabel, _xSlider, _xBox,
                _yLabel, _ySlider, _yBox,
                _joinBox,
                _resetButton,
                _descriptionControl,
            });

            // The stored values start at default(TValue), so defaults equal to that (for example
            // (0, 0) for int) make SetValues return false and raise nothing; the direct call still
            // pushes the defaults into the controls.
            if (!SetValues(defaultValueX, defaultValueY))
            {
                OnValueChanged();
            }

            ResumeLayout(false);
        }

        /// <summary>
        /// Stores both values and raises OnValueChanged at most once. Returns false when neither
        /// differs. No range check is made here.
        /// </summary>
        public bool SetValues(TValue valueX, TValue valueY)
        {
            bool updated = false;
            // Uses Equals, not CompareTo, to decide whether anything changed.
            if (!_valueX.Equals(valueX))
            {
                _valueX = valueX;
                updated = true;
            }
            if (!_valueY.Equals(valueY))
            {
                _valueY = valueY;
                updated = true;
            }
            if (updated)
            {
                // Raised once even when both axes changed, after both fields hold their new
                // values.
                OnValueChanged();
            }
            return updated;
        }

        public TValue ValueX
        {
            get { return _valueX; }
            // Goes straight to SetValues, so setting X from code never moves Y, even while
            // KeepValuesInSync is set; only user edits apply the sync rule.
            set { SetValues(value, _valueY); }
        }

        public TValue ValueY
        {
            get { return _valueY; }
            set { SetValues(_valueX, value); }
        }

        public TValue MinValueX { get { return _minValueX; } }
        public TValue MaxValueX { get { return _maxValueX; } }
        public TValue MinValueY { get { return _minValueY; } }
        public TValue MaxValueY { get { return _maxValueY; } }

        /// <summary>
        /// While set, a change of one axis by the user moves the other axis to the same value.
        /// </summary>
        public bool KeepValuesInSync
        {
            // The state lives in the join box itself, so it holds and can be set while the box is
            // hidden.
            get { return _joinBox.Checked; }
            set { _joinBox.Checked = value; }
        }

        public event EventHandler KeepValuesInSyncChanged;

        private void JoinBoxCheckedChanged(object sender, EventArgs e)
        {
            KeepValuesInSyncChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool ShowSyncButton
        {
            get { return _showSyncButton; }
            set
            {
                if (value != _showSyncButton)
                {
                    _showSyncButton = value;
                    // Re-runs OnLayout, which shows or hides the join box and narrows the rows to
                    // make room for it.
                    PerformLayout();
                }
            }
        }

        public bool SliderShow
        {
            get { return _sliderShow; }
            set
            {
                if (value != _sliderShow)
                {
                    _sliderShow = value;
                    PerformLayout();
                }
            }
        }

        public int DecimalPlaces
        {
            // Reads only the X box; the setter keeps both boxes equal.
            get { return _xBox.DecimalPlaces; }
            set
            {
                _xBox.DecimalPlaces = value;
                _yBox.DecimalPlaces = value;
                // Box limits and shown values are recomputed through ToNudValue after the decimal
                // places change.
                SetRangesOfEmbeddedControls();
                OnValueChanged();
            }
        }

        public NumericUnit NumericUnitX
        {
            get { return _xBox.NumericUnit; }
            set { _xBox.NumericUnit = value; }
        }

        public NumericUnit NumericUnitY
        {
            get { return _yBox.NumericUnit; }
            set { _yBox.NumericUnit = value; }
        }

        public NumericUnit NumericUnit
        {
            set
            {
                NumericUnitX = value;
                NumericUnitY = value;
            }
        }

        public string Format
        {
            set
            {
                _xBox.Format = value;
                _yBox.Format = value;
            }
        }

        public TValue UpDownIncrementX
        {
            // The increment is kept only in the box, as a decimal, and converted back on each
            // read.
            get { return FromNudValue(_xBox.Increment); }
            set { _xBox.Increment = ToNudValue(value); }
        }

        public TValue UpDownIncrementY
        {
            get { return FromNudValue(_yBox.Increment); }
            set { _yBox.Increment = ToNudValue(value); }
        }

        public TValue UpDownIncrement
        {
            set
            {
                UpDownIncrementX = value;
                UpDownIncrementY = value;
            }
        }

        public TValue SliderSmallChangeX
        {
            get { return _sliderSmallChangeX; }
            // Reapplies every range so the slider's SmallChange is recomputed from the new step.
            set { _sliderSmallChangeX = value; SetRangesOfEmbeddedControls(); }
        }

        public TValue SliderSmallChangeY
        {
            get { return _sliderSmallChangeY; }
            set { _sliderSmallChangeY = value; SetRangesOfEmbeddedControls(); }
        }

        public TValue SliderSmallChange
        {
            set
            {
                SliderSmallChangeX = value;
                SliderSmallChangeY = value;
            }
        }

        public TValue SliderLargeChangeX
        {
            get { return _sliderLargeChangeX; }
            set { _sliderLargeChangeX = value; SetRangesOfEmbeddedControls(); }
        }

        public TValue SliderLargeChangeY
        {
            get { return _sliderLargeChangeY; }
            set { _sliderLargeChangeY = value; SetRangesOfEmbeddedControls(); }
        }

        public TValue SliderLargeChange
        {
            set
            {
                SliderLargeChangeX = value;
                SliderLargeChangeY = value;
            }
        }

        public bool SliderShowTickMarksX
        {
            get { return _xSlider.TickStyle != TickStyle.None; }
            // Re-runs layout because the slider's tick style changed.
            set { _xSlider.TickStyle = value ? TickStyle.BottomRight : TickStyle.None; PerformLayout(); }
        }

        public bool SliderShowTickMarksY
        {
            get { return _ySlider.TickStyle != TickStyle.None; }
            set { _ySlider.TickStyle = value ? TickStyle.BottomRight : TickStyle.None; PerformLayout(); }
        }

        public bool SliderShowTickMarks
        {
            set
            {
                SliderShowTickMarksX = value;
                SliderShowTickMarksY = value;
            }
        }

        private int SliderStep(TValue change, TrackBar slider)
        {
            // Measures the change as a distance from the slider position of default(TValue), so a
            // mapping with an offset still yields a step rather than a position; long keeps the
            // subtraction of two int positions from overflowing.
            long step = Math.Abs((long)ToSliderValue(change) - ToSliderValue(default(TValue)));
            // Held to at least 1 and at most the slider span, with an empty span counted as 1.
            // Example: with ToSliderValue(v) = v * 100, a change of 0.05 gives 5 on a 0..1000
            // slider; an unset change gives 0, raised to 1; on a 0..10 slider a step of 50 is cut
            // to 10.
            return (int)Math.Max(1, Math.Min(step, Math.Max(1, slider.Maximum - slider.Minimum)));
        }

        private void SetSliderRange(TrackBar slider, TValue min, TValue max, TValue smallChange, TValue largeChange)
        {
            int sliderMin = ToSliderValue(min);
            int sliderMax = ToSliderValue(max);
            // Ordering the ends lets a decreasing mapping, where min maps above max, still produce
            // a valid TrackBar range.
            slider.Minimum = Math.Min(sliderMin, sliderMax);
            slider.Maximum = Math.Max(sliderMin, sliderMax);
            // Steps are computed after the range because SliderStep reads the slider's new span.
            slider.SmallChange = SliderStep(smallChange, slider);
            slider.LargeChange = SliderStep(largeChange, slider);
        }

        protected void SetRangesOfEmbeddedControls()
        {
            SetSliderRange(_xSlider, _minValueX, _maxValueX, _sliderSmallChangeX, _sliderLargeChangeX);
            SetSliderRange(_ySlider, _minValueY, _maxValueY, _sliderSmallChangeY, _sliderLargeChangeY);
            _xBox.Minimum = ToNudValue(_minValueX);
            _xBox.Maximum = ToNudValue(_maxValueX);
            _yBox.Minimum = ToNudValue(_minValueY);
            _yBox.Maximum = ToNudValue(_maxValueY);
        }

        /// <summary>
        /// Only tests that each bound converts; the results are discarded, and any exception is
        /// wrapped with the range in its message.
        /// </summary>
        private void ValidateMinMaxRanges()
        {
            try
            {
                ToNudValue(_minValueX);
                ToNudValue(_maxValueX);
                ToNudValue(_minValueY);
                ToNudValue(_maxValueY);
            }
            catch (Exception exc)
            {
                // Lists the minimum pair first, then the maximum pair, each as (X, Y).
                string msg = string.Format("The property's range, [({0},{1}), ({2},{3})], cannot be accomodated. Try a smaller range, or a smaller value for DecimalPlaces.",
                    _minValueX, _minValueY, _maxValueX, _maxValueY);
                throw new Exception(msg, exc);
            }
        }

        /// <summary>
        /// Used by the sync rule. Example: X range 0..100, Y range 0..50, sync on; the user sets X
        /// to 80 and Y becomes 50.
        /// </summary>
        private static TValue Clamp(TValue value, TValue min, TValue max)
        {
            if (value.CompareTo(min) < 0)
                return min;
            if (value.CompareTo(max) > 0)
                return max;
            return value;
        }

        /// <summary>
        /// Pushes both values into the sliders and boxes, writing each only when it shows another
        /// value; this ends the round trip with their ValueChanged handlers.
        /// </summary>
        protected override void OnValueChanged()
        {
            // Clamped because TrackBar.Value throws outside Minimum..Maximum. When clamping
            // changes the position written, the slider's handler sees a mismatch with the stored
            // value and stores the clamped one.
            int sx = ToSliderValue(_valueX).Clamp(_xSlider.Minimum, _xSlider.Maximum);
            // Writing only on a difference avoids raising the slider's ValueChanged when nothing
            // moved.
            if (_xSlider.Value != sx) _xSlider.Value = sx;
            int sy = ToSliderValue(_valueY).Clamp(_ySlider.Minimum, _ySlider.Maximum);
            if (_ySlider.Value != sy) _ySlider.Value = sy;

            // NumericUpDown.Value also throws outside Minimum..Maximum, so the decimal is clamped
            // the same way.
            decimal nx = Math.Min(_xBox.Maximum, Math.Max(_xBox.Minimum, ToNudValue(_valueX)));
            if (_xBox.Value != nx) _xBox.Value = nx;
            decimal ny = Math.Min(_yBox.Maximum, Math.Max(_yBox.Minimum, ToNudValue(_valueY)));
            if (_yBox.Value != ny) _yBox.Value = ny;

            // The base runs only after all four controls show the new values.
            base.OnValueChanged();
        }

        /// <summary>
        /// A user change of X; in sync mode Y follows, held within its own range.
        /// </summary>
        private void UserSetX(TValue valueX)
        {
            // With sync off, Y keeps its current value; with sync on, Y takes X held within Y's
            // own range.
            SetValues(valueX, KeepValuesInSync ? Clamp(valueX, _minValueY, _maxValueY) : _valueY);
        }

        private void UserSetY(TValue valueY)
        {
            SetValues(KeepValuesInSync ? Clamp(valueY, _minValueX, _maxValueX) : _valueX, valueY);
        }

        private void SliderXValueChanged(object sender, EventArgs e)
        {
            // Ignores ValueChanged raised by OnValueChanged's own write, where the slider already
            // matches the stored value.
            if (ToSliderValue(_valueX) != _xSlider.Value)
                UserSetX(FromSliderValue(_xSlider.Value));
        }

        private void SliderYValueChanged(object sender, EventArgs e)
        {
            if (ToSliderValue(_valueY) != _ySlider.Value)
                UserSetY(FromSliderValue(_ySlider.Value));
        }

        private void NumericUpDownXValueChanged(object sender, EventArgs e)
        {
            // Same guard for the box; the comparison is between decimals, so only a change that
            // survives ToNudValue counts.
            if (ToNudValue(_valueX) != _xBox.Value)
                UserSetX(FromNudValue(_xBox.Value));
        }

        private void NumericUpDownYValueChanged(object sender, EventArgs e)
        {
            if (ToNudValue(_valueY) != _yBox.Value)
                UserSetY(FromNudValue(_yBox.Value));
        }

        protected override void OnReadOnlyChanged()
        {
            // Sliders are disabled while the boxes are only made read-only.
            _xSlider.Enabled = !ReadOnly;
            _ySlider.Enabled = !ReadOnly;
            _xBox.ReadOnly = ReadOnly;
            _yBox.ReadOnly = ReadOnly;
            base.OnReadOnlyChanged();
        }

        /// <summary>
        /// Two rows, X above Y: axis label, slider and box; the join box spans both rows between
        /// the boxes and the reset button. Without sliders the boxes follow the axis labels.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            // top is the y at which both rows and the option label start.
            int top = LayoutBegin();
            Rectangle labelBounds;
            int left = LayoutLabel(top, out labelBounds);
            // right is the x the rows must end before; the join box, when shown, takes its width
            // from there.
            int right = LayoutResetButton(_resetButton, top);

            _joinBox.Visible = _showSyncButton;
            if (_showSyncButton)
            {
                int joinWidth = Ui.baseCheckBoxWidth + Ui.hMargin;
                // Spans both box rows and the margin between them.
                _joinBox.Bounds = new Rectangle(right - joinWidth, top, joinWidth, _xBox.Height + Ui.vMargin + _yBox.Height);
                right = _joinBox.Left;
            }

            // Both rows use the wider axis label, so their sliders, or their boxes when sliders
            // are hidden, start at the same x.
            int axisLabelWidth = Math.Max(_xLabel.GetPreferredSize(new Size(1, 1)).Width, _yLabel.GetPreferredSize(new Size(1, 1)).Width);
            int rowTop = top;
            foreach (var row in new[] { new { Label = _xLabel, Slider = _xSlider, Box = _xBox }, new { Label = _yLabel, Slider = _ySlider, Box = _yBox } })
            {
                Size labelSize = row.Label.GetPreferredSize(new Size(1, 1));
                // Centres the axis label on its row's box height.
                row.Label.Bounds = new Rectangle(left, rowTop + (row.Box.Height - labelSize.Height) / 2, labelSize.Width, labelSize.Height);
                int sliderLeft = left + axisLabelWidth + Ui.hMargin;
                row.Slider.Visible = _sliderShow;
                if (_sliderShow)
                {
                    row.Box.Bounds = new Rectangle(right - Ui.baseNudWidth, rowTop, Ui.baseNudWidth, row.Box.Height);
                    // The slider fills the gap between the axis label and the box, at least 1
                    // pixel wide.
                    row.Slider.Bounds = Ui.GetGoodSliderBounds(row.Slider, sliderLeft, rowTop, Math.Max(1, row.Box.Left - Ui.hMargin - sliderLeft));
                }
                else
                {
                    row.Box.Bounds = new Rectangle(sliderLeft, rowTop, Ui.baseNudWidth, row.Box.Height);
                }
                // The next row starts below the taller of the box and the visible slider.
                rowTop = Math.Max(row.Box.Bottom, _sliderShow ? row.Slider.Bottom : 0) + Ui.vMargin;
            }

            // Centres the option label on the X row.
            labelBounds.Y += (_xBox.Height - labelBounds.Height) / 2;
            _labelControl.Bounds = labelBounds;
            // The reset button covers both rows, from the top of the X box to the bottom of the Y
            // box.
            _resetButton.Height = _yBox.Bottom - _xBox.Top;
            // A hidden slider contributes 0, so only visible parts set the bottom.
            LayoutEnd(_labelControl.Bottom, _yBox.Bottom, _sliderShow ? _ySlider.Bottom : 0, _resetButton.Bottom);
            base.OnLayout(levent);
        }

        protected override void OnReset()
        {
            // Goes through SetValues, so the sync rule is not applied and each axis gets its own
            // default.
            SetValues(_defaultValueX, _defaultValueY);
        }

        public override void OptionDefaultToValues(OptionDictionary values)
        {
            // Defaults use the same keys as OptionToValues, so a dictionary filled either way
            // reads back through ValuesToOption.
            values[Id + ".X"] = _defaultValueX;
            values[Id + ".Y"] = _defaultValueY;
        }

        public override void OptionToValues(OptionDictionary values)
        {
            values[Id + ".X"] = ValueX;
            values[Id + ".Y"] = ValueY;
        }

        /// <summary>
        /// A missing key falls back to that axis's default; a value of another type makes the cast
        /// throw.
        /// </summary>
        public override void ValuesToOption(OptionDictionary values)
        {
            object o;
            // The unbox needs exactly TValue, so a null entry throws as well. Values read here are
            // not range-checked.
            TValue valueX = values.TryGetValue(Id + ".X", out o) ? (TValue)o : _defaultValueX;
            TValue valueY = values.TryGetValue(Id + ".Y", out o) ? (TValue)o : _defaultValueY;
            SetValues(valueX, valueY);
        }

        public static TValue GetOptionValueX(Enum optId, OptionDictionary values)
        {
            // The key is built from optId.ToString() plus the axis suffix, and the indexer is used
            // instead of TryGetValue.
            return (TValue)values[optId.ToString() + ".X"];
        }

        public static TValue GetOptionValueY(Enum optId, OptionDictionary values)
        {
            return (TValue)values[optId.ToString() + ".Y"];
        }

        /// <summary>
        /// Throws when a key is absent, unlike ValuesToOption, which falls back to the defaults.
        /// </summary>
        public static Vector<TValue> GetOptionValue(Enum optId, OptionDictionary values)
        {
            return new Vector<TValue>(GetOptionValueX(optId, values), GetOptionValueY(optId, values));
        }
    }
}
