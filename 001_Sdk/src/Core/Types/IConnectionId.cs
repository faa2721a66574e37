/*
 * Equatable connection identifier that records its transport id and whether it is a child.
 */
using System;

namespace Fenlario.NET.Sdk.Core.Types
{
    public interface IConnectionId : IEquatable<IConnectionId>
    {
        bool IsChild { get; }
        string TransportId { get; }
        bool Equals(object obj);
        int GetHashCode();
        string ToString();
    }
}
