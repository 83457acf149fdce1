// Stand-in for the host's numeric extension methods (Clamp on int and double).
namespace PaintDotNet
{
    public static class Int32Extensions
    {
        public static int Clamp(this int value, int min, int max) => value < min ? min : value > max ? max : value;
    }

    public static class DoubleExtensions
    {
        public static double Clamp(this double value, double min, double max) => value < min ? min : value > max ? max : value;
    }
}
