/*
 * Integer form of the two-box vector editor. Values go into the up-down boxes as exact decimals
 * and come back truncated to int, and rounding does nothing. The constructors chain down to the
 * full form, which defaults to the whole int range and sets both step increments to 1. The class
 * also offers int views of the boxes' view factors and increments. It reads an X/Y ratio either
 * from the live control or from a stored OptionDictionary.
 */
using System;
using System.Windows.Forms;

namespace OptionControls
{
    using ControlExtensions;
    using ecm = System.ComponentModel;

    public sealed class OptionInt32VectorEditBox
        : OptionTypeVectorEditBox<int>
    {
        /// <summary>
        /// Throws whenever the Y range allows zero or negatives, even if ValueY itself is positive,
        /// so callers need MinValueY of at least 1. For example, X=16 and Y=9 gives 1.777…
        /// </summary>
        public double Ratio
        {
            get
            {
                if (this.MinValueY <= 0)
                {
                    throw new ArgumentOutOfRangeException("Denominator is <= 0!");
                }

                return ((double)this.ValueX) / ((double)this.ValueY);
            }
        }

        public int ViewFactorX
        {
            get
            {
                // The decimal view factor is truncated toward zero, so a factor of 2.5 reads back
                // as 2.
                return (int)this._xBox.ViewFactor;
            }

            set
            {
                this._xBox.ViewFactor = (decimal)value;
            }
        }

        public int ViewFactorY
        {
            get
            {
                return (int)this._yBox.ViewFactor;
            }

            set
            {
                this._yBox.ViewFactor = (decimal)value;
            }
        }

        /// <summary>
        /// Write-only shortcut that puts one factor on both boxes.
        /// </summary>
        public int ViewFactor
        {
            set
            {
                this.ViewFactorX = value;
                this.ViewFactorY = value;
            }
        }

        /// <summary>
        /// Restates the inherited property with the concrete int type; reads and writes go straight
        /// to the base.
        /// </summary>
        public new int UpDownIncrementX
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

        public new int UpDownIncrementY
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

        public new int UpDownIncrement
        {
            set
            {
                this.UpDownIncrementX = value;
                this.UpDownIncrementY = value;
            }
        }

        public OptionInt32VectorEditBox(Enum optId, OptionContext optContext)
            : this(optId, optContext, 0)
        {
        }

        /// <summary>
        /// One default serves both axes, and both ranges cover all of int.
        /// </summary>
        public OptionInt32VectorEditBox(Enum optId, OptionContext optContext, int defaultValue)
            : this(optId, optContext, defaultValue, int.MinValue, int.MaxValue, defaultValue, int.MinValue, int.MaxValue)
        {
        }

        public OptionInt32VectorEditBox(Enum optId, OptionContext optContext, int defaultValueX, int defaultValueY)
            : this(optId, optContext, defaultValueX, int.MinValue, int.MaxValue, defaultValueY, int.MinValue, int.MaxValue)
        {
        }

        public OptionInt32VectorEditBox(Enum optId, OptionContext optContext, int defaultValueX, int minValueX, int maxValueX,
             int defaultValueY, int minValueY, int maxValueY, bool readOnly)
            : this(optId, optContext, defaultValueX, minValueX, maxValueX,
            defaultValueY, minValueY, maxValueY)
        {
            // Set only after the full constructor has built the boxes and filled in the defaults.
            this.ReadOnly = readOnly;
        }

        public OptionInt32VectorEditBox(Enum optId, OptionContext optContext, int defaultValueX, int minValueX, int maxValueX, int defaultValueY, int minValueY, int maxValueY)
            : base(
            optId, optContext, defaultValueX, minValueX, maxValueX,
            defaultValueY, minValueY, maxValueY)
        {
            // Layout is suspended while the increments change, and ResumeLayout(false) skips an
            // immediate layout pass.
            this.SuspendLayout();

            this.UpDownIncrementX = 1;
            this.UpDownIncrementY = 1;

            this.ResumeLayout(false);
        }

        protected override int RoundPropertyValue(int value)
        {
            return value;
        }

        static private decimal ToNudValue(int doubleValue)
        {
            return doubleValue;
        }

        static private int FromNudValue(decimal nudValue)
        {
            // The decimal-to-int cast drops the fraction toward zero, so 3.9 becomes 3 and -3.9
            // becomes -3. It throws OverflowException outside the int range.
            return (int)nudValue;
        }

        protected override decimal ToNudValueX(int doubleValue)
        {
            return ToNudValue(doubleValue);
        }

        protected override int FromNudValueX(decimal nudValue)
        {
            return FromNudValue(nudValue);
        }

        protected override decimal ToNudValueY(int doubleValue)
        {
            return ToNudValue(doubleValue);
        }

        protected override int FromNudValueY(decimal nudValue)
        {
            return FromNudValue(nudValue);
        }

        public static double GetRatio(Enum optId, OptionDictionary values)
        {
            // Reads the stored "<id>.X" and "<id>.Y" entries as boxed ints and divides in double,
            // so X=4 and Y=3 gives 1.333… Unlike Ratio it checks nothing, so a zero Y yields
            // infinity or NaN.
            return (double)(int)values[optId.ToString() + ".X"] / (int)values[optId.ToString() + ".Y"];
        }
    }
}
