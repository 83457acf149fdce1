using System;

namespace IxriVia.Mathematics
{
    /// <summary>
    /// Float helpers used by the image operations.
    /// </summary>
    public static class RealMath
    {
        public static float Sqr(float value) { return value * value; }

        public static float Pow(float value, float exponent) { return (float)Math.Pow(value, exponent); }

        /// <summary>
        /// Clamps value to min..max.
        /// </summary>
        public static float EnsureRange(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        /// <summary>
        /// The logistic function 1 / (1 + e^-x): 0.5 at 0, towards 0 and 1 at the ends.
        /// </summary>
        public static float Sigmoid(float x) { return (float)(1 / (1 + Math.Exp(-x))); }
    }

    /// <summary>
    /// Integer helpers.
    /// </summary>
    public static class IntMath
    {
        public static int EnsureRange(int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static int Round(double value) { return (int)Math.Round(value); }
    }

    /// <summary>
    /// The same helpers as extension methods.
    /// </summary>
    public static class MathExtensions
    {
        public static float Sqr(this float value) { return value * value; }
        public static float Min(this float value, float other) { return value < other ? value : other; }
        public static float Max(this float value, float other) { return value > other ? value : other; }
        public static int Max(this int value, int other) { return value > other ? value : other; }
        public static int Clamp(this int value, int min, int max) { return IntMath.EnsureRange(value, min, max); }
        public static int EnsureRange(this int value, int min, int max) { return IntMath.EnsureRange(value, min, max); }
        public static int Round(this float value) { return IntMath.Round(value); }
    }
}
