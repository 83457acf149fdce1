/*
 * Pairs a two-dimensional position gadget with an OptionDoubleVectorSlider, which holds the actual
 * X and Y values, their limits, formatting and sync state. Nearly every public property simply
 * forwards to the slider. Values travel in both directions. A slider change pushes X and Y into
 * the gadget's Position and then raises this control's change notification. A gadget move passes
 * the position and the slider's limits through Ui.Clamp, writes the result back to the gadget and
 * hands it to SetValues. OnLayout sizes the square gadget from a base side and GadgetScale and
 * places the slider to its right. Values persist under two keys, Id plus ".X" and Id plus ".Y".
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using ControlExtensions;

namespace OptionControls
{
    public sealed class OptionDoubleVectorZoom
        : OptionControl
    {
        /// <summary>
        /// The gadget is created with a start position of (0.5, 0.5). The two event handlers below
        /// keep its float Position in step with the slider's double values.
        /// </summary>
        private readonly PelbeBexoom _zoomControl;

        /// <summary>
        /// This slider is the single owner of the values; the X and Y getters here read straight
        /// from it.
        /// </summary>
        private readonly OptionDoubleVectorSlider _vectorSliderOption;

        /// <summary>
        /// Defaults are kept locally because OptionDefaultToValues and ValuesToOption fall back to
        /// them without asking the slider.
        /// </summary>
        private double _defaultValueX;
        private double _defaultValueY;

        public bool SetValues(double valueX, double valueY)
        {
            return _vectorSliderOption.SetValues(valueX, valueY);
        }

        public double ValueX { 
            get { return _vectorSliderOption.ValueX; } 
            set { _vectorSliderOption.ValueX = value; }
        }
        public double ValueY { 
            get { return _vectorSliderOption.ValueY; }
            set { _vectorSliderOption.ValueY = value; }
        }

        public double ViewFactor
        {
            set { _vectorSliderOption.ViewFactor = value;} 
        }

        public NumericUnit NumericUnitX
        {
            get { return _vectorSliderOption.NumericUnitX; }
            set { _vectorSliderOption.NumericUnitX = value; }
        }
        public NumericUnit NumericUnitY
        {
            get { return _vectorSliderOption.NumericUnitY; }
            set { _vectorSliderOption.NumericUnitY = value; }
        }
        public NumericUnit NumericUnit
        {
            set { _vectorSliderOption.NumericUnit = value; }
        }

        public string Format
        {
            set { _vectorSliderOption.Format = value;}
        }

        public int DecimalPlaces
        {
            get { return _vectorSliderOption.DecimalPlaces; }
            set { _vectorSliderOption.DecimalPlaces = value; }
        }


        public double UpDownIncrementX
        {
            get { return _vectorSliderOption.UpDownIncrementX; } 
            set { _vectorSliderOption.UpDownIncrementX = value;}
        }
        public double UpDownIncrementY
        {
            get { return _vectorSliderOption.UpDownIncrementY; } 
            set { _vectorSliderOption.UpDownIncrementY = value;}
        }
        public double UpDownIncrement
        {
            set { _vectorSliderOption.UpDownIncrement = value;} 
        }

        public bool SliderShow
        {
            get { return _vectorSliderOption.SliderShow; }
            set
            {
                // The slider's visibility changes where OnLayout puts the gadget, because a hidden
                // slider means the gadget is centred. So layout reruns only on an actual change.
                if (value != _vectorSliderOption.SliderShow)
                {
                    _vectorSliderOption.SliderShow = value;
                    PerformLayout();
                }
            }
        }
        public bool SliderScaleExponential
        {
            get { return _vectorSliderOption.SliderScaleExponential; }
            set { _vectorSliderOption.SliderScaleExponential = value; }
        }


        public double SliderSmallChangeX
        {
            get { return _vectorSliderOption.SliderSmallChangeX; } 
            set { _vectorSliderOption.SliderSmallChangeX = value;}
        }
        public double SliderSmallChangeY
        {
            get { return _vectorSliderOption.SliderSmallChangeY; } 
            set { _vectorSliderOption.SliderSmallChangeY = value;}
        }
        public double SliderSmallChange
        {
            set { _vectorSliderOption.SliderSmallChange = value;} 
        }

        public double SliderLargeChangeX
        {
            get { return _vectorSliderOption.SliderLargeChangeX; } 
            set { _vectorSliderOption.SliderLargeChangeX = value;}
        }
        public double SliderLargeChangeY
        {
            get { return _vectorSliderOption.SliderLargeChangeY; } 
            set { _vectorSliderOption.SliderLargeChangeY = value;}
        }
        public double SliderLargeChange
        {
            set { _vectorSliderOption.SliderLargeChange = value;} 
        }

        public bool SliderShowTickMarksX
        {
            get { return _vectorSliderOption.SliderShowTickMarksX; } 
            set { _vectorSliderOption.SliderShowTickMarksX = value;}
        }
        public bool SliderShowTickMarksY
        {
            get { return _vectorSliderOption.SliderShowTickMarksY; } 
            set { _vectorSliderOption.SliderShowTickMarksY = value;}
        }
        public bool SliderShowTickMarks
        {
            set { _vectorSliderOption.SliderShowTickMarks = value;} 
        }

        /// <summary>
        /// _gadgetBaseSize is the unscaled square side used under the property-based look.
        /// _gadgetAppliedSize is the side OnLayout last gave the gadget; comparing the two tells
        /// whether something else resized it.
        /// </summary>
        private double _gadgetScale = 1;
        private int _gadgetBaseSize;
        private int _gadgetAppliedSize;
        public double GadgetScale 
        { 
            get
            {
                return _gadgetScale;
            }
            set
            {
                // Values outside 1.0 to 2.0 throw ArgumentException. An equal value skips the
                // relayout.
                if (value < 1 || 2 < value)
                {
                    throw new ArgumentException("GadgetScale range: [1.0, 2.0]");
                }
                if (_gadgetScale != value)
                {
                    _gadgetScale = value;
                    PerformLayout();
                }
            }
        }

        public bool KeepValuesInSync
        {
            get { return _vectorSliderOption.KeepValuesInSync; } 
            set { _vectorSliderOption.KeepValuesInSync = value;}
        }
        

        public OptionDoubleVectorZoom(Enum optId, OptionContext optContext)
            : this(optId, optContext, 0)
        {
        }

        /// <summary>
        /// One default serves both axes, and each axis gets the full double range as its limits.
        /// </summary>
        public OptionDoubleVectorZoom(Enum optId, OptionContext optContext, double defaultValue)
            : this(optId, optContext, defaultValue, double.MinValue, double.MaxValue, defaultValue, double.MinValue, double.MaxValue)
        {
        }
        public OptionDoubleVectorZoom(Enum optId, OptionContext optContext, double defaultValueX, double defaultValueY)
            : this(optId, optContext, defaultValueX, double.MinValue, double.MaxValue, defaultValueY, double.MinValue, double.MaxValue)
        {
        }
        public OptionDoubleVectorZoom(Enum optId, OptionContext optContext, double defaultValueX, double minValueX, double maxValueX, double defaultValueY, double minValueY, double maxValueY, bool readOnly)
            : this(optId, optContext, defaultValueX, minValueX, maxValueX, defaultValueY, minValueY, maxValueY)
        {
            ReadOnly = readOnly;
        }

        public OptionDoubleVectorZoom(Enum optId, OptionContext optContext, double defaultValueX, double minValueX, double maxValueX, double defaultValueY, double minValueY, double maxValueY)
            : base(optId, optContext)
        {
            _defaultValueX = defaultValueX;
            _defaultValueY = defaultValueY;

            SuspendLayout();

            // The gadget starts at 1×1. At the first layout that side differs from the applied
            // side of 0, so under the property-based look it becomes the first base size.
            _zoomControl = new PelbeBexoom(new PointF(0.5f, 0.5f)) { Name = "zoomControl" , KeepValuesInSync = true};
            _zoomControl.PositionChanged += new EventHandler(ZoomAreaPositionChanged);
            _zoomControl.Size = new Size(1, 1);

            // The slider gets the same id and context but an empty display name and description,
            // because the outer control shows its own labels through _displayNameControl and
            // _descriptionControl.
            _vectorSliderOption = new OptionDoubleVectorSlider(optId, optContext, defaultValueX, minValueX, maxValueX, defaultValueY, minValueY, maxValueY) 
                                        { Name = "vectorControl" , DisplayName="", Description="", ShowSyncButton=true, KeepValuesInSync = true, SliderScaleZoom=true};
            _vectorSliderOption.ValueChanged += new OptionValueEventHandler(ChildOptionControl_ValueChanged);
            _vectorSliderOption.KeepValuesInSyncChanged += new EventHandler(_slider2dOption_KeepValuesInSyncChanged);

            Controls.AddRange(new Control[]
                              {
                                  _displayNameControl,
                                  _labelControl,
                                  _zoomControl,
                                  _vectorSliderOption,
                                  _descriptionControl
                              });

            // These setters go through this class's forwarding properties into the slider.
            // SetValues then applies the stored defaults to both axes.
            DecimalPlaces = 2;
            UpDownIncrement = 1;
            SliderSmallChange = 1;
            SliderLargeChange = 5;
            SliderShowTickMarks = false;
            SetValues(_defaultValueX, _defaultValueY);

            // Passing false resumes layout without forcing a layout pass inside the constructor.
            ResumeLayout(false);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            int top = LayoutBegin();

            int left;

            // Do Labels

            Rectangle labelRect;
            left = LayoutLabel(top, out labelRect);

            // With the property-based look the gadget keeps its own unscaled square side; otherwise the
            // side comes from the base gadget size.
            int currentSize = Math.Min(_zoomControl.Width, _zoomControl.Height);
            // A side that differs from the last applied one means the gadget was resized
            // elsewhere, so that side becomes the new base. Otherwise the old base is kept, so
            // scaling does not compound. Example: base 100 at scale 1.5 applies 150; the next
            // layout sees 150 equal to the applied side, so the base stays 100 instead of becoming
            // 150.
            if (currentSize != _gadgetAppliedSize)
                _gadgetBaseSize = currentSize;
            int gSize = Ui.propertyBasedLook 
                    ? _gadgetBaseSize 
                    : Math.Min(Ui.baseGadgetWidth, Ui.baseGadgetHeight);

            // Example: side 101 at scale 1.5 gives (int)151.5 = 151, and rounding up to even gives
            // (151 + 1) / 2 * 2 = 152.
            gSize = (int)(gSize * _gadgetScale);
            gSize = ((gSize + 1) / 2) * 2; // make it even for correct kGizmoViewFactor calculation

            // With the slider hidden, the gadget is centred in the width left of the numeric box
            // and the optional reset button. Example: left 100, right 400 and side 100 shift left
            // by (400 − 100 − 100) / 2 = 100, to 200.
            if (!_vectorSliderOption.SliderShow)
            {
                int right = ClientSize.Width
                            - (OptionShowResetButton() ? Ui.baseIconButtonWidth + Ui.hMargin : 0)
                            - Ui.baseNudWidth - Ui.hMargin;
                left += (right - left - gSize) / 2;
            }

            // The bounds come from OptimizeSize's result rather than the requested square. The
            // side recorded in _gadgetAppliedSize is read back from the gadget so that the
            // comparison at the top of the next layout sees the real size.
            Size sz = _zoomControl.OptimizeSize(new Size(gSize, gSize));
            _zoomControl.Bounds = new Rectangle(left, top, sz.Width, sz.Height);
            _gadgetAppliedSize = Math.Min(_zoomControl.Width, _zoomControl.Height);

            left = _zoomControl.Right + Ui.hMargin;

            // The slider keeps its own height and takes all the width from the gadget's right
            // margin to the client edge.
            _vectorSliderOption.Bounds = 
                new Rectangle(left, top, ClientSize.Width - left, _vectorSliderOption.Height);

             _labelControl.Bounds = labelRect;

            LayoutEnd(new[] { _zoomControl.Bottom, _vectorSliderOption.Bottom });

            base.OnLayout(levent);
        }

        /// <summary>
        /// Mirrors the slider's sync toggle onto the gadget, so both keep the same linked or
        /// unlinked state.
        /// </summary>
        void _slider2dOption_KeepValuesInSyncChanged(object sender, EventArgs e)
        {
            _zoomControl.KeepValuesInSync = _vectorSliderOption.KeepValuesInSync;
        }

        /// <summary>
        /// Slider-to-gadget direction: the double values are narrowed to float only for the
        /// gadget's Position, while the slider keeps full precision.
        /// </summary>
        private void ChildOptionControl_ValueChanged(object sender, EventArgs e)
        {
            var pos = new PointF((float)ValueX, (float)ValueY);
            _zoomControl.Position = pos;
            OnValueChanged();
        }

        /// <summary>
        /// Gadget-to-slider direction: each axis is run through Ui.Clamp with the slider's own min
        /// and max. The result is written back into the gadget before SetValues stores it in the
        /// slider.
        /// </summary>
        private void ZoomAreaPositionChanged(object sender, EventArgs e)
        {
            PointF pos = _zoomControl.Position;
            double val = Ui.Clamp(pos.X, _vectorSliderOption.MinValueX, _vectorSliderOption.MaxValueX);
            double valY = Ui.Clamp(pos.Y, _vectorSliderOption.MinValueY, _vectorSliderOption.MaxValueY);
            _zoomControl.Position = new PointF((float)val, (float)valY);
            SetValues(val, valY);
        }

        protected override void OnReset()
        {
            // Reset is delegated to the slider, and the values flow back here through
            // ChildOptionControl_ValueChanged.
            _vectorSliderOption.Reset();
        }

        public override void OptionDefaultToValues(OptionDictionary values)
        {
            values[Id + ".X"] = _defaultValueX;
            values[Id + ".Y"] = _defaultValueY;
        }

        public override void OptionToValues(OptionDictionary values)
        {
            values[Id + ".X"] = ValueX;
            values[Id + ".Y"] = ValueY;
        }

        public override void ValuesToOption(OptionDictionary values)
        {
            object outvObj;
            // A missing key falls back to the matching default; a present key must hold a boxed
            // double, or the cast throws.
            double valX = values.TryGetValue(Id + ".X", out outvObj) ?
                              (double)outvObj : _defaultValueX;
            double valY = values.TryGetValue(Id + ".Y", out outvObj) ? (double)outvObj : _defaultValueY;

            SetValues(valX, valY);
        }

        public static double GetOptionValueX(Enum optId, OptionDictionary values)
        {
            // Builds the key from optId.ToString() plus ".X"; the stored entry must be a boxed
            // double.
            return ((double)values[optId.ToString() + ".X"]);
        }

        public static double GetOptionValueY(Enum optId, OptionDictionary values)
        {
            return ((double)values[optId.ToString() + ".Y"]);
        }

        public static Vector<double> GetOptionValue(Enum optId, OptionDictionary values)
        {
            // Combines both per-axis reads, so both keys must be present.
            return new Vector<double>(GetOptionValueX(optId, values), GetOptionValueY(optId, values));
        }
    }
}
