/*
 * Pairs a property name with its value and gives the pair value equality: names must match
 * ordinally and the values' own Equals must agree.
 */
using System;
using System.Collections.Generic;

namespace Fenlario.NET.Sdk.Properties
{
    public class ObjectProperty : IEquatable<ObjectProperty>
    {
        public ObjectProperty(string name, PropertyValue value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public PropertyValue Value { get; }

        public bool Equals(ObjectProperty other)
        {
            return other != null && other.Name == Name && other.Value.Equals(Value);
        }

        public override bool Equals(object obj)
        {
            // The as cast yields null for any other type, which the typed Equals turns into false.
            return Equals(obj as ObjectProperty);
        }

        public override int GetHashCode()
        {
            var hashCode = -244751520;
            // Name and value hashes are mixed in order, so two instances that are Equal hash
            // alike.
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            hashCode = hashCode * -1521134295 + EqualityComparer<PropertyValue>.Default.GetHashCode(Value);
            return hashCode;
        }
    }
}
