using System;
using ControlExtensions;

namespace OptionControls
{
    /// <summary>
    /// X/Y sliders over doubles. Like OptionDoubleSlider, the slider positions follow the scale
    /// type: Normal multiplies by 10^DecimalPlaces, Exponential spreads the range exponentially and
    /// Zoom puts a factor of 1 at 1024 with 128 positions per doubling.
    /// </summary>
    public sealed class OptionDoubleVectorSlider : OptionTypeVectorSlider<double>
    {
        private SliderScaleEnum _scaleType;

        public OptionDoubleVectorSlider(Enum optId, OptionContext optContext, double defaultValueX, double minValueX, double maxValueX, double defaultValueY, double minValueY, double maxValueY)
            : base(optId, optContext, defaultValueX, minValueX, maxValueX, defaultValueY, minValueY, maxValueY)
        {
            SuspendLayout();
            DecimalPlaces = 2;
            UpDownIncrement = 1;
            SliderSmallChange = 1;
            SliderLargeChange = 5;
            ResumeLayout(false);
        }

        /// <summary>
        /// Exponential and Zoom share one scale field, so setting either replaces the other and
        /// setting either to false returns to Normal.
        /// </summary>
        public bool SliderScaleExponential
        {
            get { return _scaleType == SliderScaleEnum.Exponential; }
            set { SetScaleType(value ? SliderScaleEnum.Exponential : SliderScaleEnum.Normal); }
        }

        public bool SliderScaleZoom
        {
            get { return _scaleType == SliderScaleEnum.Zoom; }
            set { SetScaleType(value ? SliderScaleEnum.Zoom : SliderScaleEnum.Normal); }
        }

        private void SetScaleType(SliderScaleEnum scaleType)
        {
            if (_scaleType != scaleType)
            {
                _scaleType = scaleType;
                SetRangesOfEmbeddedControls();
                OnValueChanged();
            }
        }

        /// <summary>
        /// Factor between the value and what the boxes show, e.g. 100 to show 0.5 as 50.
        /// </summary>
        public double ViewFactor
        {
            set
            {
                _xBox.ViewFactor = (decimal)value;
                _yBox.ViewFactor = (decimal)value;
            }
        }

        protected override int ToSliderValue(double value)
        {
            switch (_scaleType)
            {
                case SliderScaleEnum.Zoom:
                    return (int)Math.Round(1024 + 128 * Math.Log(value, 2.0));
                case SliderScaleEnum.Exponential:
                    return Ui.ToSliderValueExp(value, Math.Min(_minValueX, _minValueY), Math.Max(_maxValueX, _maxValueY), DecimalPlaces);
                case SliderScaleEnum.Normal:
                default:
                    return (int)(value * Math.Pow(10, DecimalPlaces));
            }
        }

        protected override double FromSliderValue(int sliderValue)
        {
            switch (_scaleType)
            {
                case SliderScaleEnum.Zoom:
                    return Math.Pow(2.0, (sliderValue - 1024) / 128.0);
                case SliderScaleEnum.Exponential:
                    return Ui.FromSliderValueExp(sliderValue, Math.Min(_minValueX, _minValueY), Math.Max(_maxValueX, _maxValueY), DecimalPlaces);
                case SliderScaleEnum.Normal:
                default:
                    return sliderValue * Math.Pow(10, -DecimalPlaces);
            }
        }

        protected override decimal ToNudValue(double value)
        {
            return (decimal)value;
        }

        protected override double FromNudValue(decimal nudValue)
        {
            return (double)nudValue;
        }
    }
}
