using System;
using System.Reactive.Linq;
using Fenlario.NET.Sdk.Comm;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Actions;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Events;

namespace Fenlario.NET.Sdk.Modules.CallControl.CallLock
{
    /// <summary>
    ///     Handles locking and unlocking of the call control API on the current connection.
    /// </summary>
    internal class ConnectionCallLock : IConnectionCallLock
    {
        private readonly ITransport transport;

        public ConnectionCallLock(ITransport transport) => this.transport = transport;

        public IObservable<EventResponseCallLock> TryTakeCallLock(string transportId)
        {
            // Try to take call lock on the call control API of a connection
            var action = new ActionRequestCallLock(transportId);

            // Keeps only the lock response for this transport id and completes after the first
            // one, so later responses for the same id are ignored.
            var eventResponseCallLock = transport
                .DeviceConnectorEvents
                .OfType<EventResponseCallLock>()
                .Where(x => x.TransportId == transportId)
                .Take(1);

            // The request goes out as soon as this method runs, not when the result is subscribed.
            // Subscribing again does not resend it.
            transport.WriteAction(action);

            return eventResponseCallLock;
        }

        /// <summary>
        ///     Release call lock on the call control API of a connection
        /// </summary>
        public void ReleaseCallLock(string transportId)
        {
            var action = new ActionReleaseCallLock(transportId);
            // Nothing waits for or checks a reply to the release.
            transport.WriteAction(action);
        }
    }
}
