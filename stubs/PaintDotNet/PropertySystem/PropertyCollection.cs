// Stand-in for the host's PropertyCollection: properties by name, with rules that tie them together.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PaintDotNet.PropertySystem
{
    public sealed class PropertyCollection : IEnumerable<Property>, ICloneable
    {
        private readonly List<Property> properties = new List<Property>();
        private readonly List<PropertyCollectionRule> rules = new List<PropertyCollectionRule>();

        public PropertyCollection(IEnumerable<Property> props) : this(props, Enumerable.Empty<PropertyCollectionRule>()) { }

        public PropertyCollection(IEnumerable<Property> props, IEnumerable<PropertyCollectionRule> rules)
        {
            foreach (Property p in props)
            {
                if (properties.Any(q => q.Name == p.Name)) throw new ArgumentException("A property named " + p.Name + " is already in the collection");
                properties.Add(p.Clone());
            }
            foreach (PropertyCollectionRule r in rules ?? Enumerable.Empty<PropertyCollectionRule>())
            {
                PropertyCollectionRule rule = r.Clone();
                this.rules.Add(rule);
                rule.Initialize(this);
            }
        }

        public Property this[object name] => FindPropertyByName(name) ?? throw new KeyNotFoundException("No property named " + name);
        public Property FindPropertyByName(object name) => properties.FirstOrDefault(p => p.Name == name?.ToString());

        public int Count => properties.Count;
        public IEnumerable<Property> Properties => properties;
        public IEnumerable<string> PropertyNames => properties.Select(p => p.Name);
        public IEnumerable<PropertyCollectionRule> Rules => rules;

        public static PropertyCollection CreateEmpty() => new PropertyCollection(Enumerable.Empty<Property>());

        /// <summary>A copy with the same values (and the same rules, bound to the copy).</summary>
        public PropertyCollection Clone()
        {
            PropertyCollection c = new PropertyCollection(Enumerable.Empty<Property>());
            foreach (Property p in properties) c.properties.Add(p.Clone());
            foreach (PropertyCollectionRule r in rules) { PropertyCollectionRule rule = r.Clone(); c.rules.Add(rule); rule.Initialize(c); }
            return c;
        }

        object ICloneable.Clone() => Clone();
        public IEnumerator<Property> GetEnumerator() => properties.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class PropertyCollectionRule : ICloneable
    {
        protected PropertyCollection Owner { get; private set; }

        public void Initialize(PropertyCollection owner)
        {
            Owner = owner;
            OnInitialized();
        }

        protected abstract void OnInitialized();
        public PropertyCollectionRule Clone() => (PropertyCollectionRule)MemberwiseClone();
        object ICloneable.Clone() => Clone();
    }
}
