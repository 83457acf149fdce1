/*
 * Holds an inclusive rectangle of indices for the image and matrix operations, with helpers to
 * build it from a size, measure, shift and clip it.
 */
using System;

namespace IxriVia.ImageProcessing
{
    /// <summary>
    /// A region of interest with inclusive bounds: Left..Right, Top..Bottom.
    /// </summary>
    public struct ROI
    {
        public int Left;
        public int Right;
        public int Top;
        public int Bottom;

        public ROI(int left, int right, int top, int bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        /// <summary>
        /// For example, x = 2 and width = 3 give Left 2 and Right 4.
        /// </summary>
        public static ROI Rectangle(int x, int y, int width, int height)
        {
            return new ROI(x, x + width - 1, y, y + height - 1);
        }

        /// <summary>
        /// Left 2 and Right 4 make a width of 3. At zero or less, inclusive loops over the region
        /// do not run.
        /// </summary>
        public int Width { get { return Right - Left + 1; } }
        public int Height { get { return Bottom - Top + 1; } }

        public void Offset(int dx, int dy)
        {
            Left += dx;
            Right += dx;
            Top += dy;
            Bottom += dy;
        }

        /// <summary>
        /// Offset and Intersect change this struct in place, so calling them on a copy loses the
        /// change. If the two regions don't overlap, Width or Height ends up zero or negative.
        /// </summary>
        public void Intersect(ROI other)
        {
            Left = Math.Max(Left, other.Left);
            Right = Math.Min(Right, other.Right);
            Top = Math.Max(Top, other.Top);
            Bottom = Math.Min(Bottom, other.Bottom);
        }
    }
}
