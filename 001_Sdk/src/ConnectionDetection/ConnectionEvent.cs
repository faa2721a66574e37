/*
 * A mutable event that ConnectionEventFactory fills from GNP query results. Unlike the basic USB
 * event, its root, dongle and GNP answers are worked out from the wrapped connection each time
 * they are read.
 */
using System;
using System.Collections.Generic;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.ConnectionDetection
{
    internal class ConnectionEvent : IConnectionEvent
    {
        public IReadOnlyList<string> SerialNumbers { get; set; }
        public int Vid { get; set; }
        public int Pid { get; set; }
        public string Name { get; set; }
        public GnpAddress? GnpAddress { get; set; }
        public DeviceType DeviceType { get; set; }
        public string TransportId => Connection.Id.TransportId;
        public IConnectionInternal Connection { get; set; }
        public IConnectionId ConnectionId => Connection.Id;
        /// <summary>
        /// A connection with no parent counts as a root. A child whose parent's device is a Dongle
        /// reports true for IsConnectedThroughDongle.
        /// </summary>
        public bool IsRootConnection => Connection.ParentConnection == null;

        public bool IsConnectedThroughDongle => Connection.ParentConnection?.Device?.Type == DeviceType.Dongle;

        public bool SupportsGnp()
        {
            return Connection.SupportsGnp();
        }
    }
}
