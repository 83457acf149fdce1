// Stand-in for the host's DoubleVector3Property: three numbers (roll, angle, tilt for a roll ball), each clamped into its own range.
using System;

namespace PaintDotNet.PropertySystem
{
    public sealed class DoubleVector3Property : Property<Tuple<double, double, double>>
    {
        public DoubleVector3Property(object name, Tuple<double, double, double> defaultValues, Tuple<double, double, double> minValues, Tuple<double, double, double> maxValues)
            : this(name, defaultValues, minValues, maxValues, false) { }

        public DoubleVector3Property(object name, Tuple<double, double, double> defaultValues, Tuple<double, double, double> minValues, Tuple<double, double, double> maxValues, bool readOnly)
            : base(name, defaultValues, readOnly)
        {
            MinValues = minValues;
            MaxValues = maxValues;
        }

        public Tuple<double, double, double> MinValues { get; }
        public Tuple<double, double, double> MaxValues { get; }

        private static double Clamp(double v, double min, double max) => v < min ? min : v > max ? max : v;

        protected override object CoerceValue(object newValue)
        {
            Tuple<double, double, double> t = (Tuple<double, double, double>)base.CoerceValue(newValue);
            return Tuple.Create(Clamp(t.Item1, MinValues.Item1, MaxValues.Item1), Clamp(t.Item2, MinValues.Item2, MaxValues.Item2), Clamp(t.Item3, MinValues.Item3, MaxValues.Item3));
        }
    }
}
