/*
 * Identifies a connection reached through a GNP address behind a root connection, and takes its
 * transport id from the parent root id. Two ids are equal only when both their parent ids and
 * their addresses match; anything that is not a ChildConnectionId, null included, compares
 * unequal.
 */
using System;
using System.Collections.Generic;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.VELDAZO.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Core
{
    internal class ChildConnectionId : IConnectionId, IEquatable<ChildConnectionId>
    {
        private static readonly HashCodeGenerator hashCodeGenerator = new HashCodeGenerator(0x0F90EB84);

        public bool IsChild => true;

        public string TransportId
        {
            get { return parentId.TransportId; }
        }

        private readonly RootConnectionId parentId;
        private readonly GnpAddress gnpAddress;

        public ChildConnectionId(
            RootConnectionId parentId,
            GnpAddress gnpAddress
        )
        {
            this.parentId = parentId;
            this.gnpAddress = gnpAddress;
        }

        public bool Equals(ChildConnectionId other)
            => other != null
               && parentId.Equals(other.parentId)
               && gnpAddress == other.gnpAddress;

        public bool Equals(IConnectionId other)
            => Equals(other as ChildConnectionId);

        public override bool Equals(object obj)
            => Equals(obj as ChildConnectionId);

        /// <summary>
        /// The hash mixes the constant IsChild flag, the inherited transport id, the parent id and
        /// the address, so equal ids give equal hashes.
        /// </summary>
        public override int GetHashCode()
            => hashCodeGenerator.CombineHashCodes(
                IsChild.GetHashCode(),
                EqualityComparer<string>.Default.GetHashCode(TransportId),
                EqualityComparer<RootConnectionId>.Default.GetHashCode(parentId),
                gnpAddress.GetHashCode()
            );

        /// <summary>
        /// Address 5 formats as "0x05@" followed by the parent's transport id.
        /// </summary>
        public override string ToString()
            => $"0x{(byte) gnpAddress:X2}@{TransportId}";
    }
}
