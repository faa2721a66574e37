/*
 * Wraps a transport identifier string with case-insensitive equality, so "AB" and "ab" compare
 * equal and hash alike.
 */
using System;

namespace Fenlario.NET.Sdk.Comm
{
    public class TransportId : IEquatable<TransportId>
    {
        public TransportId(string value)
        {
            Value = value;
        }

        public string Value { get; }

        public override string ToString() => Value;

        public override bool Equals(object obj) => Equals(obj as TransportId);
        public bool Equals(TransportId other) => other != null && string.Equals(Value, other.Value, StringComparison.InvariantCultureIgnoreCase);
        public override int GetHashCode() => StringComparer.InvariantCultureIgnoreCase.GetHashCode(Value);
    }
}
