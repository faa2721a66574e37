/*
 * Device key for devices without GNP support, built from the transport ID. Equality and hashing
 * both ignore case under invariant culture, so IDs that differ only in case name the same device.
 */
using System;
using System.Diagnostics;
using Fenlario.NET.Sdk.Core.Annotations.Assertions;
using Fenlario.NET.Sdk.Core.Types;

namespace Fenlario.NET.Sdk.Core
{
    [DebuggerDisplay("Transport ID: {" + nameof(Id) + "}")]
    internal class TransportDeviceId : IDeviceId, IEquatable<TransportDeviceId>
    {
        public TransportDeviceId(string id)
        {
            Id = id;
        }

        public string Id { get; }

        public override string ToString()
        {
            return Id;
        }

        /// <summary>
        /// A non-TransportDeviceId argument becomes null through the as cast and compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as TransportDeviceId);
        }

        [DotNetCoverageIgnore]
        public bool Equals(IDeviceId other)
        {
            return Equals(other as TransportDeviceId);
        }

        [DotNetCoverageIgnore]
        public bool Equals(TransportDeviceId other)
        {
            return other != null && string.Equals(Id, other.Id, StringComparison.InvariantCultureIgnoreCase);
        }

        [DotNetCoverageIgnore]
        public override int GetHashCode()
        {
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(Id);
        }
    }
}
