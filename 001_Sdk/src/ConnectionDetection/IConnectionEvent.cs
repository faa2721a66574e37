/*
 * Describes one detected connection: its serial numbers, vendor and product ids, name, optional
 * GnpAddress, device type, transport id and connection object. It also says whether the connection
 * is a root connection or runs through a dongle, and whether it supports Gnp.
 */
using System.Collections.Generic;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.ConnectionDetection
{
    interface IConnectionEvent : IConnectionEventBase
    {
        IReadOnlyList<string> SerialNumbers { get; }
        int Vid { get; }
        int Pid { get; }
        string Name { get; }
        GnpAddress? GnpAddress { get; }
        DeviceType DeviceType { get; }
        string TransportId { get; }
        IConnectionInternal Connection { get; }
        bool IsRootConnection { get; }
        bool IsConnectedThroughDongle { get; }

        bool SupportsGnp();
    }
}
