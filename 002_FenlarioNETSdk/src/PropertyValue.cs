using System;

namespace Fenlario.NET.Sdk.Properties
{
    /// <summary>
    /// The value of a property: a boolean, integer, number, array, object or other JSON value.
    /// </summary>
    public abstract class PropertyValue : IEquatable<PropertyValue>
    {
        public abstract bool Equals(PropertyValue other);

        /// <summary>
        /// Routes object equality to the typed Equals. Subclasses must keep GetHashCode consistent
        /// with it.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is PropertyValue other && Equals(other);
        }

        public abstract override int GetHashCode();
    }
}
