// Stand-in for the platform's metadata property set (Processors.Interface.DataTypes.Metadata): the
// common properties of a document or one named section; names compare without regard to case.
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelraRia.EDiscovery.Processors.Interface.DataTypes.Metadata
{
    public class PropertySet
    {
        private readonly List<MetaDataProperty> properties = new List<MetaDataProperty>();

        internal PropertySet(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The section name (a file name); null for the common set.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The properties in the order they were first set.
        /// </summary>
        public IEnumerable<MetaDataProperty> Properties => properties.AsReadOnly();

        /// <summary>
        /// Same as Properties (the name section readers use).
        /// </summary>
        public IEnumerable<MetaDataProperty> PropertyList => Properties;

        /// <summary>
        /// Setting a value makes it the document's own (not inherited).
        /// </summary>
        public string this[string name]
        {
            get => TryGetValue(name, out var value) ? value : throw new KeyNotFoundException($"Property '{name}' not found");
            set => SetValue(name, value, false);
        }

        public bool TryGetValue(string name, out string value)
        {
            var property = Find(name);
            value = property?.Value;
            return property != null;
        }

        public string GetPropValue(string name, string defaultValue)
        {
            return TryGetValue(name, out var value) ? value : defaultValue;
        }

        public bool RemoveProperty(string name)
        {
            return properties.RemoveAll(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)) > 0;
        }

        internal void SetValue(string name, string value, bool isInherited)
        {
            var property = Find(name);
            if (property == null)
            {
                properties.Add(new MetaDataProperty(name, value, isInherited));
            }
            else
            {
                property.Value = value;
                property.IsInherited = isInherited;
            }
        }

        internal PropertySet Clone()
        {
            var clone = new PropertySet(Name);
            clone.properties.AddRange(properties.Select(p => new MetaDataProperty(p.Name, p.Value, p.IsInherited)));
            return clone;
        }

        private MetaDataProperty Find(string name)
        {
            return properties.Find(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class MetaDataProperty
    {
        internal MetaDataProperty(string name, string value, bool isInherited)
        {
            Name = name;
            Value = value;
            IsInherited = isInherited;
        }

        public string Name { get; }
        public string Value { get; internal set; }

        /// <summary>
        /// True when the value was taken over from a parent document.
        /// </summary>
        public bool IsInherited { get; internal set; }
    }
}
