/*
 * Defines the common shape of a device candidate: identity and state properties, equality, and a
 * way to get the updateable device used for flashing. The three Matches methods compare a queried
 * value with the device's own property. They are virtual so a container such as DeviceGroup can
 * answer for all its members.
 */
using System;
using System.Collections.Generic;
using GNAudio.DeviceApis.FirmwareUpdate;
using GNAudio.DeviceApis.FirmwareUpdate.Facade;
using GNAudio.DeviceApis.UsbDeviceInformation;

namespace CydaZo.Devices.Matching
{
    /// <summary>
    /// Abstract representation of a device that may be a match for a query.
    /// </summary>
    public abstract class MatchingDevice : IEquatable<MatchingDevice>
    {
        public abstract bool IsBusy { get; }
        public abstract SerialNumber SerialNumber { get; }
        public abstract string Name { get; }
        public abstract VendorId VendorId { get; }
        public abstract ProductId ProductId { get; }
        public abstract DeviceInstanceId DeviceInstanceId { get; }
        public abstract ProductId DfuProductId { get; }
        public abstract FirmwareVersion FirmwareVersion { get; }
        public abstract IReadOnlyList<FirmwareUpdateProtocolId> FirmwareUpdateProtocolIds { get; }
        /// <summary>
        /// Abstract, so each subclass decides what makes two candidates equal; the subclasses here
        /// compare serial numbers, or delegate to a member that does.
        /// </summary>
        public abstract bool Equals(MatchingDevice other);

        internal abstract IUpdateableDevice GetUpdatableDevice();

        internal virtual bool Matches(ProductId productId)
        {
            // Uses the id types' == operator, and reading the property may query the device on
            // first use in subclasses that cache lazily.
            return productId == ProductId;
        }

        internal virtual bool Matches(DeviceInstanceId instanceId)
        {
            return instanceId == DeviceInstanceId;
        }

        internal virtual bool MatchesDfuPid(ProductId productId)
        {
            return productId == DfuProductId;
        }
    }
}
