/*
 * Signals once when the transport reports a detach for the given transport id.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Fenlario.NET.Sdk.Comm;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.ConnectionDetection;

internal sealed class RootConnectionDisconnectMonitor : IDisconnectMonitor
{
    public RootConnectionDisconnectMonitor(string transportId, ITransport transport)
    {
        // Take(1) ends the stream after the first matching detach, and the Do sets IsDisconnected
        // as that event passes; the flag is never reset.
        Disconnect = transport.DeviceConnectorEvents
            .OfType<Fenlario.NET.Sdk.DeviceConnector.Protocol.Events.EventDetach>()
            .Where(evt => evt.Id == transportId)
            .Noop()
            .Take(1)
            .Do(_ => IsDisconnected = true)
            .ShareReplayHot(1);
    }

    public IObservable<Unit> Disconnect { get; }

    public bool IsDisconnected { get; private set; }
}
