/*
 * Identifies a GNP-capable device by vendor ID and serial numbers, so the same device yields the
 * same key whatever order its serials are reported in.
 */
using System;
using System.Diagnostics;
using Fenlario.NET.Sdk.Core.Annotations.Assertions;
using Fenlario.NET.Sdk.Core.Types;

namespace Fenlario.NET.Sdk.Core
{
    [DebuggerDisplay("Device ID: {" + nameof(Id) + "}")]
    public sealed class DeviceId : IDeviceId, IEquatable<DeviceId>
    {
        public string Id { get; }

        internal DeviceId(int vendorId, params string[] serialNumbers)
        {
            // Sorts the passed array in place. The vendor ID is printed as four uppercase hex
            // digits, e.g. 0x1234 with "B2","a1" gives "1234:a1:B2".
            Array.Sort(serialNumbers, StringComparer.OrdinalIgnoreCase);
            Id = $"{vendorId:X4}:{string.Join(":", serialNumbers)}";
        }

        [DotNetCoverageIgnore]
        public bool Equals(DeviceId other)
        {
            // Case-insensitive comparison here matches GetHashCode below, so lookups and grouping
            // agree on equal keys.
            return other != null && string.Equals(Id, other.Id, StringComparison.InvariantCultureIgnoreCase);
        }

        [DotNetCoverageIgnore]
        public bool Equals(IDeviceId other)
        {
            return Equals(other as DeviceId);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DeviceId);
        }

        /// <summary>
        /// The static object.Equals handles null operands and same references before calling the
        /// override.
        /// </summary>
        public static bool operator ==(DeviceId a, DeviceId b) => Equals(a, b);

        public static bool operator !=(DeviceId a, DeviceId b) => !Equals(a, b);

        public override string ToString()
        {
            return Id;
        }

        public override int GetHashCode()
        {
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(Id);
        }
    }
}
