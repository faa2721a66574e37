/*
 * Builds connection objects for both levels of the device tree. A root connection gets a
 * disconnect monitor and an id for its transport id, a HID channel that ends on the first detach
 * event for that id, and a GNP channel layered on that HID channel. A child connection reuses its
 * parent's HID channel and transport id. It gets its own GNP channel and a
 * ChildConnectionDisconnectMonitor for its GNP address, so all children of one root share the
 * root's transport.
 */
using System;
using System.Reactive.Linq;
using System.Reactive;
using Fenlario.NET.Sdk.Comm;
using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Events;
using Fenlario.NET.Sdk.VELDAZO;
using Fenlario.NET.Sdk.VELDAZO.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.ConnectionDetection
{
    internal class ConnectionFactory : IConnectionFactory
    {
        private readonly ILogger logger;
        private readonly ITransport transport;
        private readonly IGnpChannelFactory gnpChannelFactory;
        private readonly IPowerModeChangeDetector powerModeChangeDetector;

        public ConnectionFactory(ILogger logger, ITransport transport, IGnpChannelFactory gnpChannelFactory, IPowerModeChangeDetector powerModeChangeDetector)
        {
            this.logger = logger;
            this.transport = transport;
            this.gnpChannelFactory = gnpChannelFactory;
            this.powerModeChangeDetector = powerModeChangeDetector;
        }
        
        public IConnectionInternal CreateConnection(string transportId, HidDescriptor descriptor, ConnectionType connectionType) 
        {
            var disconnectMonitor = new RootConnectionDisconnectMonitor(transportId, transport);
            var connectionId = new RootConnectionId(transportId);

            // Only detach events whose Id matches this transport id count, and Take(1) completes
            // the stream after the first one.
            var detachObservable = GetDetach(transportId);
            
            var hidChannel = new HidChannel(connectionId, detachObservable, descriptor, transport, logger);
            var gnpChannel = gnpChannelFactory.CreateGnpChannel(transportId, hidChannel, disconnectMonitor);

            return Core.Connection.CreateRoot(transportId, connectionType, disconnectMonitor, hidChannel, gnpChannel);
        }

        public IConnectionInternal CreateChildConnection(IConnectionInternal parentConnection, GnpAddress address)
        {
            // A child's end depends on its parent, its own detach packet and a power suspend, not
            // on transport events.
            var disconnectMonitor = new ChildConnectionDisconnectMonitor(parentConnection, powerModeChangeDetector, address);
            var gnpChannel = gnpChannelFactory.CreateChildGnpChannel(parentConnection.Id.TransportId, parentConnection.HidChannel, disconnectMonitor);
            return Core.Connection.CreateChild(parentConnection, address, gnpChannel, disconnectMonitor);
        }

        private IObservable<Unit> GetDetach(string transportId)
        {
            return transport.DeviceConnectorEvents
                .OfType<EventDetach>()
                .Where(jsonEvent => jsonEvent.Id == transportId)
                .Noop()
                .Take(1)
                .ShareReplayHot(-1);
        }
    }
}
