/*
 * Mutable holder for hue, saturation and value as doubles.
 */
namespace Pelbebex
{
    public class HSVColor
    {
        public double Hue { get; set; }
        public double Sat { get; set; }
        public double Value { get; set; }
        public HSVColor()
        {
        }
    }
}
