/*
 * Object-shaped property value: a name-keyed set of ObjectProperty entries with lookup,
 * order-independent equality and hashing, and an indented text form in which nested objects are
 * shifted two spaces per level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Fenlario.NET.Sdk.Properties
{
    public class ObjectPropertyValue : PropertyValue
    {
        private readonly Dictionary<string, ObjectProperty> properties;

        public ObjectPropertyValue(IDictionary<string, PropertyValue> properties)
        {
            // The entries are copied into a new dictionary, so later changes to the caller's
            // dictionary do not show here; keys are unique because they come from a dictionary.
            this.properties = properties.ToDictionary(property => property.Key, property => new ObjectProperty(property.Key, property.Value));
        }

        public ObjectPropertyValue(Dictionary<string, PropertyValue> properties) : this((IDictionary<string, PropertyValue>) properties)
        {
        }

        public bool HasProperty(string propertyName)
        {
            return properties.ContainsKey(propertyName);
        }

        public bool TryGetProperty(string propertyName, out PropertyValue value)
        {
            if (properties.TryGetValue(propertyName, out var property))
            {
                value = property.Value;
                return true;
            }

            value = null;
            return false;
        }

        public IEnumerable<ObjectProperty> Properties => properties.Values;

        public override bool Equals(PropertyValue other)
        {
            return Equals(other as ObjectPropertyValue);
        }

        public bool Equals(ObjectPropertyValue other)
        {
            // Matching counts combined with every own name being found in the other makes the name
            // sets identical, so the loop below only has to check values.
            if (other == null || other.Properties.Count() != properties.Count())
                return false;

            foreach (var property in Properties)
                if (!other.TryGetProperty(property.Name, out var otherValue) || !property.Value.Equals(otherValue))
                    return false;

            return true;
        }

        public override int GetHashCode()
        {
            var hashCode = 697861432;
            // Summing the entry hashes makes the result independent of enumeration order, matching
            // Equals; the sum is taken as long so adding many int hashes cannot overflow.
            hashCode = hashCode * -1521134295 + Properties.Sum(property => (long) property.GetHashCode()).GetHashCode();
            return hashCode;
        }

        public override string ToString()
        {
            var indent = Environment.NewLine + "  ";
            var result = new StringBuilder();

            foreach (var property in Properties)
            {
                // A nested object starts on its own line, and each of its line breaks gains two
                // spaces. For a: 1, b: {c: 2} this gives "a: 1", "b:", "  c: 2", and the inner
                // trailing newline becomes an extra line of two spaces.
                var space = property.Value is ObjectPropertyValue ? indent : " ";
                var value = property.Value.ToString().Replace(Environment.NewLine, indent);
                result.AppendLine(property.Name + ":" + space + value);
            }

            return result.ToString();
        }
    }
}
