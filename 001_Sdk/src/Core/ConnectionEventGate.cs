/*
 * Decides whether a later connection event belongs to the same device as the event the gate was
 * built from. An event matches when it arrives on the same transport and the device is not a
 * Dongle, which treats it as a new GNP address. It also matches when it arrives on a different
 * transport and its serial numbers pass ContainsAll against the captured ones, which treats it as
 * another connection.
 */
using System.Collections.Generic;
using System.Linq;
using Fenlario.NET.Sdk.ConnectionDetection;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Core
{
    internal class ConnectionEventGate
    {
        private readonly IReadOnlyList<string> serialNumbers;
        private readonly DeviceType deviceType;
        private readonly IEnumerable<string> transportIds;

        public ConnectionEventGate(IConnectionEvent connectionEvent)
        {
            serialNumbers = connectionEvent.SerialNumbers;
            deviceType = connectionEvent.DeviceType;
            transportIds = new[] {connectionEvent.TransportId};
        }

        private bool SameTransportId(IConnectionEvent evt)
            => transportIds.Contains(evt.TransportId);

        private bool SameSerialNumber(IConnectionEvent evt)
            => serialNumbers.ContainsAll(evt.SerialNumbers, new SerialNumberComparer());

        private bool IsNewGnpAddress(IConnectionEvent evt)
            => deviceType != DeviceType.Dongle && SameTransportId(evt);

        private bool IsNewConnection(IConnectionEvent evt)
            => SameSerialNumber(evt) && !SameTransportId(evt);

        public bool IsEventForDevice(IConnectionEvent evt)
            => IsNewGnpAddress(evt) || IsNewConnection(evt);
    }
}
