/*
 * Merges several matching devices that share a serial number into one MatchingDevice. Members are
 * ranked by their concrete type, and the top-ranked one answers every property, equality check and
 * update request; it is chosen on first use and then kept. The three Matches methods succeed if
 * any member matches. Enumerating the group yields all members in rank order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GNAudio.DeviceApis.FirmwareUpdate;
using GNAudio.DeviceApis.FirmwareUpdate.Facade;
using GNAudio.DeviceApis.UsbDeviceInformation;

namespace CydaZo.Devices.Matching
{
    /// <summary>
    /// Used to collect a set of <see cref="MatchingDevice"/> instances that all have the same SerialNumber.
    /// </summary>
    internal class DeviceGroup : MatchingDevice, IEnumerable<MatchingDevice>
    {
        private readonly MatchingDevice[] devices;
        private readonly Lazy<MatchingDevice> preferredDevice;

        public DeviceGroup(SerialNumber serialNumber, IEnumerable<MatchingDevice> devices)
        {
            SerialNumber = serialNumber;
            // Copied into an array, so later changes to the source sequence do not alter the
            // group.
            this.devices = devices.ToArray();
            // Lazy defers ranking until a property is first read; after that, the same preferred
            // device is used for the group's lifetime.
            preferredDevice = new Lazy<MatchingDevice>(GetPreferredDevice);
        }

        /// <summary>
        /// A lower number ranks first. For example, a group holding a RecoverableMatchingDevice (4)
        /// and a UsbMatchingDevice (1) prefers the USB one. Lookup is by exact runtime type, so
        /// unlisted types such as HubMatchingDevice, and subclasses of listed types, get 10 in
        /// RankedDevices and come last.
        /// </summary>
        private static readonly Dictionary<Type, int> deviceTypeOrder = new Dictionary<Type, int>
        {
            { typeof(UsbMatchingDevice), 1},
            { typeof(ChildMatchingDevice), 2},
            { typeof(PanaCastMatchingDevice), 3 },
            { typeof(RecoverableMatchingDevice), 4 },
        };

        public override bool IsBusy
        {
            get { return preferredDevice.Value.IsBusy; }
        }

        /// <summary>
        /// Set from the constructor argument, not read from any member.
        /// </summary>
        public override SerialNumber SerialNumber { get; }

        public override string Name
        {
            get { return preferredDevice.Value.Name; }
        }

        public override VendorId VendorId
        {
            get { return preferredDevice.Value.VendorId; }
        }

        public override ProductId ProductId
        {
            get { return preferredDevice.Value.ProductId; }
        }

        public override DeviceInstanceId DeviceInstanceId
        {
            get { return preferredDevice.Value.DeviceInstanceId; }
        }

        public override ProductId DfuProductId
        {
            get { return preferredDevice.Value.DfuProductId; }
        }

        public override FirmwareVersion FirmwareVersion
        {
            get { return preferredDevice.Value.FirmwareVersion; }
        }

        public override IReadOnlyList<FirmwareUpdateProtocolId> FirmwareUpdateProtocolIds
        {
            get { return preferredDevice.Value.FirmwareUpdateProtocolIds; }
        }

        public override bool Equals(MatchingDevice other)
        {
            // Delegates to the preferred member, so the result depends on that member's own
            // Equals, which may reject other types.
            return preferredDevice.Value.Equals(other);
        }

        public IEnumerator<MatchingDevice> GetEnumerator()
        {
            return RankedDevices.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal override IUpdateableDevice GetUpdatableDevice()
        {
            return preferredDevice.Value.GetUpdatableDevice();
        }

        internal override bool Matches(ProductId productId)
        {
            // Checks every member, not just the preferred one, so a query using any member's
            // product id finds the whole group.
            return devices.Any(d => d.Matches(productId));
        }

        internal override bool Matches(DeviceInstanceId instanceId)
        {
            return devices.Any(d => d.Matches(instanceId));
        }

        internal override bool MatchesDfuPid(ProductId productId)
        {
            return devices.Any(d => d.MatchesDfuPid(productId));
        }

        private MatchingDevice GetPreferredDevice()
        {
            // First throws InvalidOperationException if the group holds no devices; this surfaces
            // on the first property read, not at construction.
            return RankedDevices.First();
        }

        private IEnumerable<MatchingDevice> RankedDevices
        {
            get
            {
                // OrderBy is stable, so members with the same rank keep their input order. The
                // sort runs again on each enumeration.
                return devices.OrderBy(d => deviceTypeOrder.TryGetValue(d.GetType(), out var order) ? order : 10);
            }
        }
    }
}
