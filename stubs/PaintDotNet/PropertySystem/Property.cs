// Stand-in for the host's property system: properties that hold, clamp and hand on values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PaintDotNet.PropertySystem
{
    public abstract class Property : ICloneable
    {
        private object value;
        private bool readOnly;

        protected Property(object name, Type valueType, object defaultValue, bool readOnly)
        {
            Name = name?.ToString() ?? throw new ArgumentNullException(nameof(name));
            ValueType = valueType;
            DefaultValue = defaultValue;
            value = defaultValue;
            this.readOnly = readOnly;
        }

        public string Name { get; }
        public Type ValueType { get; }
        public object DefaultValue { get; protected set; }

        public object Value
        {
            get => value;
            // In this stub, a value can be set even when ReadOnly is true, because the setter
            // never checks the flag. The host's Property throws when its value is set while it is
            // read-only.
            set
            {
                object v = CoerceValue(value);
                if (Equals(v, this.value)) return;
                this.value = v;
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool ReadOnly
        {
            get => readOnly;
            set { if (readOnly == value) return; readOnly = value; ReadOnlyChanged?.Invoke(this, EventArgs.Empty); }
        }

        public event EventHandler ValueChanged;
        public event EventHandler ReadOnlyChanged;

        /// <summary>Brings a value into the property's type and range; throws where it can't be.</summary>
        protected virtual object CoerceValue(object newValue)
        {
            if (newValue == null || !ValueType.IsInstanceOfType(newValue))
                throw new ArgumentException($"{Name}: a value of type {ValueType.Name} is needed, not {newValue?.GetType().Name ?? "null"}");
            return newValue;
        }

        public Property Clone()
        {
            Property p = (Property)MemberwiseClone();
            p.ValueChanged = null;
            p.ReadOnlyChanged = null;
            return p;
        }

        object ICloneable.Clone() => Clone();
        public override string ToString() => $"{Name} = {Value}";
    }

    public abstract class Property<T> : Property
    {
        protected Property(object name, T defaultValue, bool readOnly) : base(name, typeof(T), defaultValue, readOnly) { }

        public new T Value { get => (T)base.Value; set => base.Value = value; }
        public new T DefaultValue => (T)base.DefaultValue;
    }

    public sealed class BooleanProperty : Property<bool>
    {
        public BooleanProperty(object name) : this(name, false) { }
        public BooleanProperty(object name, bool defaultValue) : this(name, defaultValue, false) { }
        public BooleanProperty(object name, bool defaultValue, bool readOnly) : base(name, defaultValue, readOnly) { }
    }

    public sealed class StringProperty : Property<string>
    {
        public StringProperty(object name) : this(name, string.Empty) { }
        public StringProperty(object name, string defaultValue) : this(name, defaultValue, 32767) { }
        public StringProperty(object name, string defaultValue, int maxLength) : this(name, defaultValue, maxLength, false) { }
        public StringProperty(object name, string defaultValue, int maxLength, bool readOnly) : base(name, defaultValue ?? string.Empty, readOnly) { MaxLength = maxLength; }

        public int MaxLength { get; }

        protected override object CoerceValue(object newValue)
        {
            string s = (string)base.CoerceValue(newValue ?? string.Empty);
            return s.Length > MaxLength ? s.Substring(0, MaxLength) : s;
        }
    }

    /// <summary>A number with a minimum and a maximum; values are clamped into the range.</summary>
    public abstract class ScalarProperty<T> : Property<T> where T : struct, IComparable<T>
    {
        protected ScalarProperty(object name, T defaultValue, T minValue, T maxValue, bool readOnly) : base(name, defaultValue, readOnly)
        {
            if (minValue.CompareTo(maxValue) > 0) throw new ArgumentOutOfRangeException(nameof(minValue), "minValue > maxValue");
            if (defaultValue.CompareTo(minValue) < 0 || defaultValue.CompareTo(maxValue) > 0) throw new ArgumentOutOfRangeException(nameof(defaultValue), $"{name}: default {defaultValue} is outside [{minValue}, {maxValue}]");
            MinValue = minValue;
            MaxValue = maxValue;
        }

        public T MinValue { get; }
        public T MaxValue { get; }

        protected override object CoerceValue(object newValue)
        {
            if (newValue is IConvertible && !(newValue is T)) newValue = Convert.ChangeType(newValue, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
            T v = (T)base.CoerceValue(newValue);
            if (v.CompareTo(MinValue) < 0) return MinValue;
            if (v.CompareTo(MaxValue) > 0) return MaxValue;
            return v;
        }
    }

    public sealed class Int32Property : ScalarProperty<int>
    {
        public Int32Property(object name) : this(name, 0) { }
        public Int32Property(object name, int defaultValue) : this(name, defaultValue, int.MinValue, int.MaxValue) { }
        public Int32Property(object name, int defaultValue, int minValue, int maxValue) : this(name, defaultValue, minValue, maxValue, false) { }
        public Int32Property(object name, int defaultValue, int minValue, int maxValue, bool readOnly) : base(name, defaultValue, minValue, maxValue, readOnly) { }
    }

    public sealed class DoubleProperty : ScalarProperty<double>
    {
        public DoubleProperty(object name) : this(name, 0) { }
        public DoubleProperty(object name, double defaultValue) : this(name, defaultValue, double.MinValue, double.MaxValue) { }
        public DoubleProperty(object name, double defaultValue, double minValue, double maxValue) : this(name, defaultValue, minValue, maxValue, false) { }
        public DoubleProperty(object name, double defaultValue, double minValue, double maxValue, bool readOnly) : base(name, defaultValue, minValue, maxValue, readOnly) { }
    }

    /// <summary>A pair of numbers, each clamped into its own range.</summary>
    public abstract class VectorProperty<T> : Property<Pair<T, T>> where T : struct, IComparable<T>
    {
        protected VectorProperty(object name, Pair<T, T> defaultValue, Pair<T, T> minValues, Pair<T, T> maxValues, bool readOnly) : base(name, defaultValue, readOnly)
        {
            MinValues = minValues;
            MaxValues = maxValues;
        }

        public Pair<T, T> MinValues { get; }
        public Pair<T, T> MaxValues { get; }
        public T MinValueX => MinValues.First;
        public T MaxValueX => MaxValues.First;
        public T MinValueY => MinValues.Second;
        public T MaxValueY => MaxValues.Second;
        public T DefaultValueX => DefaultValue.First;
        public T DefaultValueY => DefaultValue.Second;
        public T ValueX { get => Value.First; set => Value = Pair.Create(value, ValueY); }
        public T ValueY { get => Value.Second; set => Value = Pair.Create(ValueX, value); }

        private static T Clamp(T v, T min, T max) => v.CompareTo(min) < 0 ? min : v.CompareTo(max) > 0 ? max : v;

        protected override object CoerceValue(object newValue)
        {
            Pair<T, T> p = (Pair<T, T>)base.CoerceValue(newValue);
            return Pair.Create(Clamp(p.First, MinValueX, MaxValueX), Clamp(p.Second, MinValueY, MaxValueY));
        }
    }

    public sealed class DoubleVectorProperty : VectorProperty<double>
    {
        public DoubleVectorProperty(object name) : this(name, Pair.Create(0.0, 0.0), Pair.Create(double.MinValue, double.MinValue), Pair.Create(double.MaxValue, double.MaxValue)) { }
        public DoubleVectorProperty(object name, Pair<double, double> defaultValues, Pair<double, double> minValues, Pair<double, double> maxValues) : this(name, defaultValues, minValues, maxValues, false) { }
        public DoubleVectorProperty(object name, Pair<double, double> defaultValues, Pair<double, double> minValues, Pair<double, double> maxValues, bool readOnly) : base(name, defaultValues, minValues, maxValues, readOnly) { }
    }

    public sealed class Int32VectorProperty : VectorProperty<int>
    {
        public Int32VectorProperty(object name, Pair<int, int> defaultValues, Pair<int, int> minValues, Pair<int, int> maxValues) : this(name, defaultValues, minValues, maxValues, false) { }
        public Int32VectorProperty(object name, Pair<int, int> defaultValues, Pair<int, int> minValues, Pair<int, int> maxValues, bool readOnly) : base(name, defaultValues, minValues, maxValues, readOnly) { }
    }

    /// <summary>A choice from a fixed list of values (often the members of an enum).</summary>
    public sealed class StaticListChoiceProperty : Property<object>
    {
        private readonly object[] valueChoices;

        public StaticListChoiceProperty(object name, object[] valueChoices) : this(name, valueChoices, 0) { }
        public StaticListChoiceProperty(object name, object[] valueChoices, int defaultChoiceIndex) : this(name, valueChoices, defaultChoiceIndex, false) { }
        public StaticListChoiceProperty(object name, object[] valueChoices, int defaultChoiceIndex, bool readOnly)
            : base(name, valueChoices[defaultChoiceIndex], readOnly)
        {
            this.valueChoices = (object[])valueChoices.Clone();
        }

        public object[] ValueChoices => (object[])valueChoices.Clone();

        public static StaticListChoiceProperty CreateForEnum<TEnum>(object name, TEnum defaultValue, bool readOnly) where TEnum : struct
        {
            object[] values = Enum.GetValues(typeof(TEnum)).Cast<object>().ToArray();
            int index = Array.IndexOf(values, defaultValue);
            return new StaticListChoiceProperty(name, values, index < 0 ? 0 : index, readOnly);
        }

        public static StaticListChoiceProperty CreateForEnum<TEnum>(object name, TEnum defaultValue) where TEnum : struct => CreateForEnum(name, defaultValue, false);

        protected override object CoerceValue(object newValue)
        {
            if (Array.IndexOf(valueChoices, newValue) < 0)
                throw new ArgumentOutOfRangeException(nameof(newValue), $"{Name}: {newValue} is not one of the choices");
            return newValue;
        }
    }
}
