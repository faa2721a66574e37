/*
 * Identifies a root connection by its transport ID alone; IsChild is always false.
 */
using System;
using System.Collections.Generic;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Core
{
    internal class RootConnectionId : IConnectionId, IEquatable<RootConnectionId>
    {
        public bool IsChild => false;
        public string TransportId { get; }

        public RootConnectionId(string transportId)
        {
            TransportId = transportId;
        }

        public bool Equals(RootConnectionId other)
        {
            // Uses case-sensitive ordinal string equality, unlike the device ID types.
            return other != null && TransportId == other.TransportId;
        }

        public bool Equals(IConnectionId other)
        {
            return Equals(other as RootConnectionId);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as RootConnectionId);
        }

        /// <summary>
        /// Shared across instances. The hash combines the constant IsChild with the transport ID,
        /// so equal IDs always hash alike.
        /// </summary>
        private static readonly HashCodeGenerator hashCodeGenerator = new HashCodeGenerator(-638337484);

        public override int GetHashCode()
        {
            return hashCodeGenerator.CombineHashCodes(IsChild.GetHashCode(), EqualityComparer<string>.Default.GetHashCode(TransportId));
        }

        public override string ToString()
        {
            return TransportId;
        }
    }
}
