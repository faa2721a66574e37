/*
 * Watches the GNP event stream of one parent connection and turns each attach packet into a child
 * connection event. Packets are read only until the parent disconnects. Each attach packet names a
 * device type and an address. A child connection is built for it through the connection factory
 * and remembered by id until that child disconnects. The event factory then turns the child into
 * the published event. Packets for the Mobile address, known addresses and lost races yield
 * nothing.
 */
using System;
using System.Collections.Concurrent;
using System.Reactive;
using System.Reactive.Linq;
using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.VELDAZO;
using Fenlario.NET.Sdk.VELDAZO.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.ConnectionDetection
{
    internal class ChildConnectionDetector : IChildConnectionDetector
    {
        private readonly IConnectionEvent parentEvent;
        private readonly IConnectionEventFactory connectionEventFactory;
        private readonly IConnectionFactory connectionFactory;
        private readonly IObservable<GnpPacket> parentGnpEvents;
        public IObservable<IConnectionEvent> ConnectionEvents { get; }
        /// <summary>
        /// Tracks live child connections by id so that a repeated attach packet for an address does
        /// not create a second connection.
        /// </summary>
        private readonly ConcurrentDictionary<IConnectionId, IConnectionInternal> existingConnections = new ConcurrentDictionary<IConnectionId, IConnectionInternal>();
        public ChildConnectionDetector(IConnectionEvent parentEvent, IConnectionEventFactory connectionEventFactory, IConnectionFactory connectionFactory)
        {
            this.parentEvent = parentEvent;
            this.connectionEventFactory = connectionEventFactory;
            this.connectionFactory = connectionFactory;
            
            // Share gives both the parent's GNP events and the resulting connection events a
            // single underlying subscription, so each attach packet is processed once however many
            // observers subscribe.
            parentGnpEvents = parentEvent.Connection.GnpChannel.Events
                .TakeUntil(parentEvent.Connection.OnDisconnect)
                .Share();
            
            ConnectionEvents = parentGnpEvents
                .Where(packet => packet.IsAttachEvent())
                .SelectMany(TryCreateConnectionEvent)
                .Share();
        }

        private IObservable<IConnectionEvent> TryCreateConnectionEvent(GnpPacket packet)
        {
            // Payload byte 0 holds the device type and byte 1 holds the child address.
            var childAddress = (GnpAddress) packet.Payload[1];
            var deviceType = (DeviceType) packet.Payload[0];
            if (childAddress == GnpAddress.Mobile)
            {
                return Observable.Empty<IConnectionEvent>();
            }
            
            // This check runs before creating a child, so a known address does not build a
            // throwaway connection. The TryAdd below still guards against two packets that both
            // pass this check.
            if (existingConnections.ContainsKey(new ChildConnectionId((RootConnectionId) parentEvent.Connection.Id, childAddress)))
            {
                return Observable.Empty<IConnectionEvent>();
            }

            var childConnection = connectionFactory.CreateChildConnection(parentEvent.Connection, childAddress);
            if (!existingConnections.TryAdd(childConnection.Id, childConnection))
            {
                return Observable.Empty<IConnectionEvent>();
            }

            // Removing the entry on disconnect lets the same address be attached again later.
            childConnection.OnDisconnect.Subscribe(detach =>
            {
                existingConnections.TryRemove(childConnection.Id, out _);
            });
            
             return connectionEventFactory.CreateFrom(childConnection, childAddress, deviceType, parentEvent.Vid);
        }
    }
}
