/*
 * Gives MatrixFloat in-place element operations and reductions over _elements, indexed [row,
 * column]. Mult, Add(float), Fill, SubtractFrom and EnsureRange each pass a lambda to
 * ProcessElementWise. Add of a matrix runs rows in parallel. Min, Max and FillRect walk an ROI's
 * inclusive bounds directly and do no clipping, so an ROI outside the matrix throws
 * IndexOutOfRangeException.
 */
using System;
using System.Threading.Tasks;
using IxriVia.ImageProcessing;

namespace IxriVia.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Element-wise arithmetic, fills and reductions of MatrixFloat. ROI columns are Left..Right,
    /// rows Top..Bottom (inclusive).
    /// </summary>
    public partial class MatrixFloat
    {
        public float Sum()
        {
            float sum = 0;
            // foreach visits every element of the 2D array, and an empty matrix sums to 0.
            foreach (var v in _elements)
                sum += v;
            return sum;
        }

        /// <summary>
        /// Covers the whole matrix: columns 0..NCols-1 and rows 0..NRows-1.
        /// </summary>
        public float Min() { return Min(new ROI(0, NCols - 1, 0, NRows - 1)); }

        public float Max() { return Max(new ROI(0, NCols - 1, 0, NRows - 1)); }

        public float Min(ROI roi)
        {
            // An empty ROI, or one holding only NaN, returns float.MaxValue, because every
            // comparison with NaN is false.
            float min = float.MaxValue;
            for (int r = roi.Top; r <= roi.Bottom; r++)
                for (int c = roi.Left; c <= roi.Right; c++)
                    if (_elements[r, c] < min)
                        min = _elements[r, c];
            return min;
        }

        public float Max(ROI roi)
        {
            // An empty ROI, or one holding only NaN, returns float.MinValue.
            float max = float.MinValue;
            for (int r = roi.Top; r <= roi.Bottom; r++)
                for (int c = roi.Left; c <= roi.Right; c++)
                    if (_elements[r, c] > max)
                        max = _elements[r, c];
            return max;
        }

        public void Mult(float factor) { ProcessElementWise(v => v * factor); }

        public void Add(float value) { ProcessElementWise(v => v + value); }

        /// <summary>
        /// Adds other element by element; other must be at least as large.
        /// </summary>
        public void Add(MatrixFloat other)
        {
            // One task per row, so no two tasks write the same element. other is read with this
            // matrix's row and column counts.
            Parallel.For(0, NRows, r =>
            {
                for (int c = 0; c < NCols; c++)
                    _elements[r, c] += other._elements[r, c];
            });
        }

        /// <summary>
        /// The lambda ignores the old element.
        /// </summary>
        public void Fill(float value) { ProcessElementWise(v => value); }

        /// <summary>
        /// An ROI with Right &lt; Left or Bottom &lt; Top changes nothing.
        /// </summary>
        public void FillRect(ROI roi, float value)
        {
            for (int r = roi.Top; r <= roi.Bottom; r++)
                for (int c = roi.Left; c <= roi.Right; c++)
                    _elements[r, c] = value;
        }

        /// <summary>
        /// Sets each element to value minus the element.
        /// </summary>
        public void SubtractFrom(float value) { ProcessElementWise(v => value - v); }

        /// <summary>
        /// For example, with min 0 and max 1, -0.2 becomes 0 and 1.5 becomes 1.
        /// </summary>
        public void EnsureRange(float min, float max) { ProcessElementWise(v => RealMath.EnsureRange(v, min, max)); }
    }
}
