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

        protected override object CoerceValue(object newValue)
        {
            Tuple<double, double, double> t = (Tuple<double, double, double>)base.CoerceValue(newValue);
            return Tuple.Create(t.Item1.Clamp(MinValues.Item1, MaxValues.Item1), t.Item2.Clamp(MinValues.Item2, MaxValues.Item2), t.Item3.Clamp(MinValues.Item3, MaxValues.Item3));
        }
    }
}
