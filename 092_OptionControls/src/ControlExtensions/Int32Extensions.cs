namespace ControlExtensions
{
    /// <summary>
    /// Clamp for ints, used as value.Clamp(min, max).
    /// </summary>
    public static class Int32Extensions
    {
        /// <summary>
        /// Returns min below the range, max above it and the value itself inside it.
        /// </summary>
        public static int Clamp(this int value, int min, int max)
        {
            if (value < min)
                return min;
            if (value > max)
                return max;
            return value;
        }
    }
}
