/*
 * A two-component editor for doubles built on the generic vector edit box. Values pass between
 * double and the up/down boxes' decimal by plain casts, with no rounding. Every constructor chains
 * to the eight-value constructor, which sets a step of 1.0 on both axes. Unspecified ranges
 * default to the full double range. The view-factor and increment properties forward to the X and
 * Y boxes, and the combined write-only setters apply one value to both axes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using OptionControls;

namespace OptionControls
{
    public sealed class OptionDoubleVectorEditBox
        : OptionTypeVectorEditBox<double>
    {
        public double Ratio
        {
            get
            {
                // The guard tests Y's lower bound, not the current Y. Instances built with the
                // default ranges (MinValueY is double.MinValue) therefore always throw here.
                if (this.MinValueY <= 0.0)
                {
                    throw new ArgumentOutOfRangeException("Denominator is <= 0!");
                }
                return this.ValueX / this.ValueY;
            }
        }

        public int ViewFactorX
        {
            get
            {
                // The stored view factor is cast to int on read.
                return (int)_xBox.ViewFactor;
            }
            set
            {
                _xBox.ViewFactor = value;
            }
        }

        public int ViewFactorY
        {
            get
            {
                return (int)_yBox.ViewFactor;
            }
            set
            {
                _yBox.ViewFactor = value;
            }
        }

        /// <summary>
        /// Write-only; it sets the same factor on both axes in X-then-Y order.
        /// </summary>
        public int ViewFactor
        {
            set
            {
                this.ViewFactorX = value;
                this.ViewFactorY = value;
            }
        }
        public double UpDownIncrementX
        {
            get
            {
                return base.UpDownIncrementX;
            }
            set
            {
                base.UpDownIncrementX = value;
            }
        }

        public double UpDownIncrementY
        {
            get
            {
                return base.UpDownIncrementY;
            }
            set
            {
                base.UpDownIncrementY = value;
            }
        }

        /// <summary>
        /// Write-only; it assigns one step to both axes through the per-axis properties.
        /// </summary>
        public double UpDownIncrement
        {
            set
            {
                this.UpDownIncrementX = value;
                this.UpDownIncrementY = value;
            }
        }

        public OptionDoubleVectorEditBox(Enum optId, OptionContext optContext)
            : this(optId, optContext, 0.0)
        {
        }

        /// <summary>
        /// X and Y share the same default, and both allow the full double range.
        /// </summary>
        public OptionDoubleVectorEditBox(Enum optId, OptionContext optContext, double defaultValue)
            : this(optId, optContext, defaultValue,
                   double.MinValue, double.MaxValue,
                   defaultValue, double.MinValue, double.MaxValue)
        {
        }

        public OptionDoubleVectorEditBox(Enum optId, OptionContext optContext, double defaultValueX, double defaultValueY)
            : this(optId, optContext, defaultValueX, double.MinValue, double.MaxValue, defaultValueY, double.MinValue, double.MaxValue)
        {
        }

        public OptionDoubleVectorEditBox(Enum optId, OptionContext optContext, double defaultValueX, double minValueX,
                                         double maxValueX, double defaultValueY, double minValueY, double maxValueY, bool readOnly)
            : this(optId, optContext, defaultValueX, minValueX, maxValueX, defaultValueY, minValueY, maxValueY)
        {
            // ReadOnly is applied only after the chained constructors have finished building both
            // boxes.
            this.ReadOnly = readOnly;
        }

        public OptionDoubleVectorEditBox(Enum optId, OptionContext optContext, double defaultValueX, double minValueX,
                                         double maxValueX, double defaultValueY, double minValueY, double maxValueY)
            : base(optId, optContext, defaultValueX, minValueX, maxValueX, defaultValueY, minValueY, maxValueY)
        {
            // Layout is suspended while both increments change. ResumeLayout(false) does not force
            // an immediate layout pass.
            this.SuspendLayout();
            this.UpDownIncrementX = 1.0;
            this.UpDownIncrementY = 1.0;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Doubles need no rounding, so values are stored exactly as given.
        /// </summary>
        protected override double RoundPropertyValue(double value)
        {
            return value;
        }

        #region  Utility overrides

        private static decimal ToNudValue(double doubleValue)
        {
            // The decimal cast throws OverflowException for NaN, infinities or magnitudes beyond
            // decimal's range of about 7.9e28.
            return (decimal)doubleValue;
        }

        private static double FromNudValue(decimal nudValue)
        {
            // Converting back to double can drop digits past double's roughly 15 to 17 significant
            // digits.
            return (double)nudValue;
        }

        protected override decimal ToNudValueX(double doubleValue)
        {
            return ToNudValue(doubleValue);
        }

        protected override double FromNudValueX(decimal nudValue)
        {
            return FromNudValue(nudValue);
        }

        protected override decimal ToNudValueY(double doubleValue)
        {
            return ToNudValue(doubleValue);
        }

        protected override double FromNudValueY(decimal nudValue)
        {
            return FromNudValue(nudValue);
        }

        public static double GetRatio(Enum optId, OptionDictionary values)
        {
            // Reads the stored X and Y directly, without Ratio's range guard. For example, X 4 and
            // Y 2 give 2, while a Y of 0 gives an infinity or NaN under IEEE division.
            return OptionDoubleVectorEditBox.GetOptionValueX(optId, values) / OptionDoubleVectorEditBox.GetOptionValueY(optId, values);
        }

        #endregion
    }
}
