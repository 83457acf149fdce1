/*
 * Binds the generic X/Y slider to ints with identity mappings, so a slider position, a box value
 * and the stored value are the same number. DecimalPlaces is 0, the box and slider steps are 1,
 * and the large step is 5.
 */
using System;

namespace OptionControls
{
    /// <summary>
    /// X/Y sliders over ints; slider positions and box values are the values themselves.
    /// </summary>
    public sealed class OptionInt32VectorSlider : OptionTypeVectorSlider<int>
    {
        /// <summary>
        /// The other constructor builds the whole control first, so ReadOnly is applied to a
        /// finished control.
        /// </summary>
        public OptionInt32VectorSlider(Enum optId, OptionContext optContext, int defaultValueX, int minValueX, int maxValueX, int defaultValueY, int minValueY, int maxValueY, bool readOnly)
            : this(optId, optContext, defaultValueX, minValueX, maxValueX, defaultValueY, minValueY, maxValueY)
        {
            ReadOnly = readOnly;
        }

        public OptionInt32VectorSlider(Enum optId, OptionContext optContext, int defaultValueX, int minValueX, int maxValueX, int defaultValueY, int minValueY, int maxValueY)
            : base(optId, optContext, defaultValueX, minValueX, maxValueX, defaultValueY, minValueY, maxValueY)
        {
            SuspendLayout();
            DecimalPlaces = 0;
            UpDownIncrement = 1;
            SliderSmallChange = 1;
            SliderLargeChange = 5;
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

        protected override int FromNudValue(decimal nudValue)
        {
            // The cast truncates toward zero, e.g. -3.7 gives -3; with DecimalPlaces at 0 the box
            // holds whole numbers.
            return (int)nudValue;
        }
    }
}
