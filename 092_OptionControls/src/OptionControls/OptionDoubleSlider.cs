/*
 * Presents a double-valued option through the slider and numeric up-down that the
 * OptionTypeSlider<double> base provides. It converts each double to an integer slider position
 * under one of three scales, and to decimal for the up-down. The constructors chain into the
 * five-argument one, which sets two decimal places, the normal scale and steps of 1 and 5.
 * ToSliderValue and FromSliderValue have to stay inverses of each other for every scale, because
 * the slider only holds integers.
 */
using System;
using ControlExtensions;

namespace OptionControls
{
    public sealed class OptionDoubleSlider : OptionTypeSlider<double>
    {
        /// <summary>
        /// One field holds the scale, and both bool properties write it. Setting either property to
        /// false returns to Normal even when the other mode was active, so turning Zoom off while
        /// Exponential is set also leaves Exponential.
        /// </summary>
        SliderScaleEnum _scaleType;
        /// <summary>
        /// The base value drives the Normal-scale factor of 10^DecimalPlaces and is also passed to
        /// the exponential helpers.
        /// </summary>
        public int DecimalPlaces
        {
            get
            {
                return base.DecimalPlaces;
            }

            set
            {
                base.DecimalPlaces = value;
            }
        }

        public bool SliderScaleExponential
        {
            get
            {
                return (_scaleType == SliderScaleEnum.Exponential);
            }

            set
            {
                SliderScaleEnum scaleType = value ? SliderScaleEnum.Exponential : SliderScaleEnum.Normal;

                if (_scaleType != scaleType)
                {
                    _scaleType = scaleType;

                    // The new scale changes every double-to-position mapping, so the embedded
                    // ranges are recomputed and a change is signalled. Nothing happens when the
                    // scale is unchanged.
                    SetRangesOfEmbeddedControls();
                   OnValueChanged();
                }
            }
        }

        public bool SliderScaleZoom
        {
            get
            {
                return (_scaleType == SliderScaleEnum.Zoom);
            }

            set
            {
                SliderScaleEnum scaleType = value ? SliderScaleEnum.Zoom : SliderScaleEnum.Normal;

                if (_scaleType != scaleType)
                {
                    _scaleType = scaleType;

                    SetRangesOfEmbeddedControls();
                    OnValueChanged();
                }
            }
        }

        /// <summary>
        /// Passes straight through to the embedded up-down control's list.
        /// </summary>
        public double[] UpDownList
        {
            get
            {
                return _valueNud.UpDownList;
            }

            set
            {
                _valueNud.UpDownList = value;
            }

        }

        public double SliderSmallChange
        {
            get
            {
                return base.SliderSmallChange;
            }

            set
            {
                base.SliderSmallChange = value;
            }
        }

        public double SliderLargeChange
        {
            get
            {
                return base.SliderLargeChange;
            }

            set
            {
                base.SliderLargeChange = value;
            }
        }

        public double UpDownIncrement
        {
            get
            {
                return base.UpDownIncrement;
            }

            set
            {
                base.UpDownIncrement = value;
            }
        }

        public OptionDoubleSlider(
            Enum optId,
            OptionContext optContext
            )
            : this(
                optId,
                optContext,
                0.0
            )
        {
        }

        /// <summary>
        /// With no limits given, the range covers the whole double range.
        /// </summary>
        public OptionDoubleSlider(
            Enum optId,
            OptionContext optContext,
            double defaultValue
            )
            : this(
                optId,
                optContext,
                defaultValue,
                double.MinValue,
                double.MaxValue
            )
        {
        }

        public OptionDoubleSlider(
            Enum optId,
            OptionContext optContext,
            double defaultValue,
            double minValue,
            double maxValue,
            bool readOnly
            )
            : this(
                optId,
                optContext,
                defaultValue,
                minValue,
                maxValue
            )
        {
            // Applied after the chained constructor has finished all of its setup.
            ReadOnly = readOnly;
        }

        public OptionDoubleSlider(
            Enum optId,
            OptionContext optContext,
            double defaultValue,
            double minValue,
            double maxValue
            )
            : base(
                optId,
                optContext,
                defaultValue,
                minValue,
                maxValue
            )
        {
            // Layout is suspended so that the property setters below do not each trigger a layout
            // pass.
            SuspendLayout();

            DecimalPlaces = 2;
            SliderScaleExponential = false;
            SliderSmallChange = 1;
            SliderLargeChange = 5;
            UpDownIncrement = 1;

            ResumeLayout(false);
        }

        protected override int ToSliderValue(double doubleValue)
        {
            switch (_scaleType)
            {
                case SliderScaleEnum.Zoom:
                    {
                        // Logarithmic mapping centred on 1.0, at 128 positions per doubling: 1.0
                        // gives 1024, 2.0 gives 1152 and 0.5 gives 896. The range and
                        // DecimalPlaces play no part here.
                        return (int)Math.Round(1024 + 128 * Math.Log(doubleValue, 2.0));
                    }

                case SliderScaleEnum.Exponential:
                    {
                        return Ui.ToSliderValueExp(doubleValue, _minValue, _maxValue, DecimalPlaces);
                    }

                case SliderScaleEnum.Normal:
                default:
                    {
                        // Scales by 10^DecimalPlaces and truncates toward zero. With 2 places,
                        // 3.14159 becomes 314.159 and then 314, and -1.237 becomes -123.
                        double factor = Math.Pow(10, DecimalPlaces);

						double dbl = doubleValue * factor;
						int int_ = (int)dbl;

                        return int_;
                    }
            }
        }

        protected override double FromSliderValue(int sliderValue)
        {
            switch (_scaleType)
            {
                case SliderScaleEnum.Zoom:
                    {
                        // Inverse of the zoom mapping: 1152 gives 2^(128/128) = 2.0. Dividing by
                        // 128.0 keeps the fractional exponent.
                        return Math.Pow(2.0, (sliderValue - 1024) / 128.0);
                    }

                case SliderScaleEnum.Exponential:
                    {
                        return Ui.FromSliderValueExp(sliderValue, _minValue, _maxValue, DecimalPlaces);
                    }

                case SliderScaleEnum.Normal:
                default:
                    {
                        // With 2 places, 314 times 0.01 gives 3.14. The truncation in
                        // ToSliderValue means a round trip can lose up to one step.
                        double factor = Math.Pow(10, -DecimalPlaces);

                        double dbl = sliderValue * factor;

                        return dbl;
                    }
            }
        }

        protected override decimal ToNudValue(double doubleValue)
        {
            // The explicit cast throws OverflowException for NaN, for infinities and for
            // magnitudes beyond decimal's range.
            return (decimal)doubleValue;
        }

        protected override double FromNudValue(decimal nudValue)
        {
            // Converting decimal to double can drop digits beyond double's roughly 15 to 17
            // significant digits.
            return (double)nudValue;
        }
    }
}
