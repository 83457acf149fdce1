// Stand-in for the host's property rules: read-only bindings, min/max bounds and linked values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PaintDotNet.PropertySystem
{
    /// <summary>The target is read-only while the source is true (or, inverted, while it is false).</summary>
    public sealed class ReadOnlyBoundToBooleanRule : PropertyCollectionRule
    {
        private readonly string targetName, sourceName;
        private readonly bool inverse;

        public ReadOnlyBoundToBooleanRule(object targetPropertyName, object sourcePropertyName, bool inverse)
        {
            targetName = targetPropertyName.ToString(); sourceName = sourcePropertyName.ToString(); this.inverse = inverse;
        }

        protected override void OnInitialized()
        {
            Property source = Owner[sourceName];
            source.ValueChanged += (s, e) => Sync();
            Sync();
        }

        private void Sync() => Owner[targetName].ReadOnly = ((bool)Owner[sourceName].Value) != inverse;
    }

    /// <summary>The target is read-only while the source holds the value (or, inverted, while it holds another).</summary>
    public sealed class ReadOnlyBoundToValueRule<TValue, TProperty> : PropertyCollectionRule where TProperty : Property<TValue>
    {
        private readonly string targetName, sourceName;
        private readonly TValue[] values;
        private readonly bool inverse;

        public ReadOnlyBoundToValueRule(object targetPropertyName, object sourcePropertyName, TValue value, bool inverse)
            : this(targetPropertyName, sourcePropertyName, new[] { value }, inverse) { }

        public ReadOnlyBoundToValueRule(object targetPropertyName, object sourcePropertyName, TValue[] values, bool inverse)
        {
            targetName = targetPropertyName.ToString(); sourceName = sourcePropertyName.ToString(); this.values = values; this.inverse = inverse;
        }

        protected override void OnInitialized()
        {
            Owner[sourceName].ValueChanged += (s, e) => Sync();
            Sync();
        }

        private void Sync()
        {
            bool match = values.Any(v => Equals(v, Owner[sourceName].Value));
            Owner[targetName].ReadOnly = match != inverse;
        }
    }

    /// <summary>The target is read-only while any of the named properties holds its value (or, inverted, while none does).</summary>
    public sealed class ReadOnlyBoundToNameValuesRule : PropertyCollectionRule
    {
        private readonly string targetName;
        private readonly bool inverse;
        private readonly Pair<object, object>[] nameValues;

        public ReadOnlyBoundToNameValuesRule(object targetPropertyName, bool inverse, params Pair<object, object>[] sourcePropertyNameValuePairs)
        {
            targetName = targetPropertyName.ToString(); this.inverse = inverse; nameValues = sourcePropertyNameValuePairs;
        }

        protected override void OnInitialized()
        {
            foreach (string name in nameValues.Select(p => p.First.ToString()).Distinct()) Owner[name].ValueChanged += (s, e) => Sync();
            Sync();
        }

        private void Sync()
        {
            bool match = nameValues.Any(p => Equals(Owner[p.First].Value, p.Second));
            Owner[targetName].ReadOnly = match != inverse;
        }
    }

    /// <summary>Keeps min &lt;= max: moving one past the other moves the other with it.</summary>
    public sealed class SoftMutuallyBoundMinMaxRule<TValue, TProperty> : PropertyCollectionRule
        where TValue : struct, IComparable<TValue>
        where TProperty : Property<TValue>
    {
        private readonly string minName, maxName;

        public SoftMutuallyBoundMinMaxRule(object minPropertyName, object maxPropertyName)
        {
            minName = minPropertyName.ToString(); maxName = maxPropertyName.ToString();
        }

        protected override void OnInitialized()
        {
            Property min = Owner[minName], max = Owner[maxName];
            min.ValueChanged += (s, e) => { if (((TValue)min.Value).CompareTo((TValue)max.Value) > 0) max.Value = min.Value; };
            max.ValueChanged += (s, e) => { if (((TValue)min.Value).CompareTo((TValue)max.Value) > 0) min.Value = max.Value; };
        }
    }

    /// <summary>While linked (the source true, or false when inverted), a change to one target sets the others to it.</summary>
    public sealed class LinkValuesBasedOnBooleanRule<TValue, TProperty> : PropertyCollectionRule where TProperty : Property<TValue>
    {
        private readonly string[] targetNames;
        private readonly string sourceName;
        private readonly bool inverse;
        private bool syncing;

        public LinkValuesBasedOnBooleanRule(object[] targetPropertyNames, object sourcePropertyName, bool inverse)
        {
            targetNames = targetPropertyNames.Select(n => n.ToString()).ToArray(); sourceName = sourcePropertyName.ToString(); this.inverse = inverse;
        }

        private bool Linked => (bool)Owner[sourceName].Value != inverse;

        protected override void OnInitialized()
        {
            foreach (string name in targetNames)
            {
                Property p = Owner[name];
                p.ValueChanged += (s, e) => Spread(p);
            }
            Owner[sourceName].ValueChanged += (s, e) => Spread(Owner[targetNames[0]]);
        }

        private void Spread(Property from)
        {
            if (syncing || !Linked) return;
            syncing = true;
            try { foreach (string name in targetNames) Owner[name].Value = from.Value; }
            finally { syncing = false; }
        }
    }
}
