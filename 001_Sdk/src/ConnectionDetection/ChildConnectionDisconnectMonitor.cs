/*
 * Signals the end of a child connection on whichever comes first: the parent connection
 * disconnecting, a detach packet for this child's address on the parent's GNP channel, or the
 * system suspending. Amb follows only the first source to emit. That first signal sets
 * IsDisconnected and is shared through ShareReplayHot.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.VELDAZO;
using Fenlario.NET.Sdk.VELDAZO.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.ConnectionDetection
{
    internal sealed class ChildConnectionDisconnectMonitor : IDisconnectMonitor
    {
        public IObservable<Unit> Disconnect { get; }
        public bool IsDisconnected { get; private set; }

        public ChildConnectionDisconnectMonitor(IConnectionInternal parentConnection, IPowerModeChangeDetector powerModeChangeDetector, GnpAddress childAddress)
        {
            // Comparing payload byte 1 with the child address ignores detach packets meant for
            // other children on the same parent.
            var detachEvent = parentConnection.GnpChannel.Events
                .Where(packet => packet.IsDetachEvent() && packet.Payload[1] == (byte)childAddress)
                .Noop();
            
            var parentLostSignal = parentConnection.OnDisconnect;
            var powerModeChangeSignal = powerModeChangeDetector.WhenIsSuspended;
            Disconnect = Observable.Amb(parentLostSignal, detachEvent, powerModeChangeSignal)
                .Do(_ =>
                {
                    IsDisconnected = true;
                })
                .ShareReplayHot();
        }
    }
}
