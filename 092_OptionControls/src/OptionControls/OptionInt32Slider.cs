using System;

namespace OptionControls
{
    /// <summary>
    /// Slider over an int value; slider positions and box values are the value itself.
    /// </summary>
    public sealed class OptionInt32Slider : OptionTypeSlider<int>
    {
        public OptionInt32Slider(Enum optId, OptionContext optContext, int defaultValue, int minValue, int maxValue)
            : base(optId, optContext, defaultValue, minValue, maxValue)
        {
            SuspendLayout();
            DecimalPlaces = 0;
            SliderSmallChange = 1;
            SliderLargeChange = 5;
            UpDownIncrement = 1;
            ResumeLayout(false);
        }

        protected override int ToSliderValue(int value)
        {
            return value;
        }

        protected override int FromSliderValue(int sliderValue)
        {
            return sliderValue;
        }

        protected override decimal ToNudValue(int value)
        {
            return value;
        }

        /// <summary>
        /// The box holds whole numbers only; a fraction would be dropped, 12.9 giving 12.
        /// </summary>
        protected override int FromNudValue(decimal nudValue)
        {
            return (int)nudValue;
        }
    }
}
