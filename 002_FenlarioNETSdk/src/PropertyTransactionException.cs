/*
 * A transaction failure that keeps the uncommitted property and value pairs and appends their
 * names to the message.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fenlario.NET.Sdk.Properties
{
    /// <summary>
    /// A transaction failed; carries the properties whose Set or Execute was not committed.
    /// </summary>
    [Serializable]
    public class PropertyTransactionException : PropertyException
    {
        public IReadOnlyList<(IProperty Property, PropertyValue Value)> UncommittedProperties { get; }

        public PropertyTransactionException(string message, IEnumerable<(IProperty, PropertyValue)> uncommittedProperties)
            : this(message, null, uncommittedProperties)
        {
        }

        /// <summary>
        /// ToList enumerates the pairs once, so the message and UncommittedProperties come from the
        /// same list.
        /// </summary>
        public PropertyTransactionException(string message, Exception innerException, IEnumerable<(IProperty, PropertyValue)> uncommittedProperties)
            : this(message, innerException, uncommittedProperties.ToList())
        {
        }

        private PropertyTransactionException(string message, Exception innerException, List<(IProperty Property, PropertyValue Value)> uncommitted)
            : base(uncommitted.Count == 0 ? message : message + " Not committed: " + string.Join(", ", uncommitted.Select(p => p.Property.Name)), innerException)
        {
            UncommittedProperties = uncommitted;
        }
    }
}
