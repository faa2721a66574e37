/*
 * Describes a root USB connection that does not speak GNP. It carries the vendor id, product id
 * and name passed to the constructor, and it reports no serial numbers, no GNP address and the Any
 * device type.
 */
using System;
using System.Collections.Generic;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.ConnectionDetection
{
    internal class BasicUsbDeviceConnectionEvent : IConnectionEvent
    {
        public IReadOnlyList<string> SerialNumbers => Array.Empty<string>();
        public int Vid { get; }
        public int Pid { get; }
        public string Name { get; }
        public GnpAddress? GnpAddress { get; }
        public DeviceType DeviceType { get; } = DeviceType.Any;
        public string TransportId => Connection.Id.TransportId;
        public IConnectionInternal Connection { get; }
        public bool IsRootConnection { get; } = true;
        public bool IsConnectedThroughDongle { get; }
        public IConnectionId ConnectionId => Connection.Id;

        public BasicUsbDeviceConnectionEvent(IConnectionInternal connection, int vendorId, int productId, string name)
        {
            Connection = connection;
            Vid = vendorId;
            Pid = productId;
            Name = name;
        }

        /// <summary>
        /// This always returns false, so ConnectionDetector.SendGnpAttachEvent skips this event and
        /// never reads its null GnpAddress.
        /// </summary>
        public bool SupportsGnp()
        {
            return false;
        }
    }
}
