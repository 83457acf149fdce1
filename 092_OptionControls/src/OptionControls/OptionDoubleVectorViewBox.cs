/*
 * Binds the generic read-only vector view to doubles. Both axes cast straight between double and
 * decimal for the boxes, and the text is formatted with group separators and at most two decimals.
 */
using System;

namespace OptionControls
{
    #region OptionDoubleVectorViewBox

    /// <summary>
    /// A read-only display of two double values, such as a size in cm or in pixels.
    /// </summary>
    public sealed class OptionDoubleVectorViewBox
        : OptionTypeVectorViewBox<double>
    {
        #region Conversions

        protected override decimal ToNudValueX(double tValue)
        {
            // The cast to decimal throws OverflowException for NaN, infinity or magnitudes beyond
            // decimal's range.
            return (decimal)tValue;
        }

        protected override double FromNudValueX(decimal nudValue)
        {
            return (double)nudValue;
        }

        protected override decimal ToNudValueY(double tValue)
        {
            return (decimal)tValue;
        }

        protected override double FromNudValueY(decimal nudValue)
        {
            return (double)nudValue;
        }

        protected override string ToBoxString(double doubleValue)
        {
            // E.g. 1234.567 shows as 1,234.57 and 2.5 as 2.5, since # drops trailing zeros;
            // separators follow the current culture.
            return doubleValue.ToString("#,0.##");
        }
        #endregion

        #region Constructor/Destructor

        public OptionDoubleVectorViewBox(Enum optId, OptionContext optContext)
            : this(optId, optContext, 0, 0)
        {
        }

        public OptionDoubleVectorViewBox(Enum optId, OptionContext optContext, double valueX, double valueY)
            : base(optId, optContext, valueX, valueY)
        {
        }
        #endregion
    }

    #endregion
}
