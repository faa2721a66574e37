/*
 * Turns the connection detector's stream of connection events into a live collection of device
 * objects. Root and dongle-attached events are keyed by a device ID and grouped by it. While a
 * group's ID is not yet in the collection, its events build a device. GNP-capable devices get a
 * proxy GNP channel that remaps addresses and filters packets; the rest get a plain USB wrapper.
 * Later events in a group feed that device's connection stream, and disposing the detector
 * disposes the collection.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Fenlario.NET.Sdk.ConnectionDetection;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.VELDAZO;
using Fenlario.NET.Sdk.VELDAZO.PacketTransforms;
using Fenlario.NET.Sdk.VELDAZO.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Core
{
    internal sealed class DeviceDetector : IDeviceDetector
    {
        private readonly IConnectionDetector connectionDetector;
        private readonly ILogger logger;
        private readonly DeviceCollection deviceCollection;

        public IObservableCollection<IDeviceInternal> DeviceObservables => deviceCollection.DeviceObservables;

        public DeviceDetector(IConnectionDetector connectionDetector, ILogger logger)
        {
            this.connectionDetector = connectionDetector;
            this.logger = logger;

            // Events that are neither root connections nor routed through a dongle are dropped
            // before grouping. GroupBy keeps one group per distinct ID for as long as the stream
            // runs, so grouping relies on the Equals and GetHashCode of the IDeviceId types.
            var deviceConnectionEvents = from connectionEvent in connectionDetector.ConnectionEvents
                select new
                {
                    connectionEvent,
                    deviceId = CreateDeviceId(connectionEvent)
                }
                into detection
                where detection.connectionEvent.IsRootConnection || detection.connectionEvent.IsConnectedThroughDongle
                group detection.connectionEvent by detection.deviceId;

            // The where clause reads the deviceCollection field each time an event arrives, not
            // when the query is built. Once the collection holds a group's key, further events in
            // that group create nothing here and reach the device only through connectionGroup.
            var deviceObservables = deviceConnectionEvents.SelectMany(connectionGroup =>
                (from evt in connectionGroup
                    where !deviceCollection.Contains(connectionGroup.Key)
                    select CreateDevice(connectionGroup.Key, evt, connectionGroup))
                .Do(device =>
                {
                    logger.Write($"New device detected: '{device.Name}' with ID {device.Id}", LogLevel.Info);
                }));

            deviceCollection = new DeviceCollection(deviceObservables, this.logger);
        }

        /// <summary>
        /// Example: a GNP event with Vid 0x1234 and serials "B2" and "a1" gives the key
        /// "1234:a1:B2". A non-GNP event is keyed by its transport ID alone.
        /// </summary>
        private static IDeviceId CreateDeviceId(IConnectionEvent connectionEvent)
        {
            IDeviceId deviceId;

            if (connectionEvent.SupportsGnp())
            {
                deviceId = new DeviceId(connectionEvent.Vid, connectionEvent.SerialNumbers.ToArray());
            }
            else
            {
                deviceId = new TransportDeviceId(connectionEvent.TransportId);
            }

            return deviceId;
        }

        /// <summary>
        /// Dispatches on the concrete ID type made by CreateDeviceId; any other IDeviceId type
        /// throws UnexpectedException.
        /// </summary>
        private IDeviceInternal CreateDevice(IDeviceId newDeviceId, IConnectionEvent initialEvent, IObservable<IConnectionEvent> deviceConnectionEvents)
        {
            switch (newDeviceId)
            {
                case TransportDeviceId transportDeviceId:
                    return CreateBasicUsbDevice(transportDeviceId, initialEvent);
                case DeviceId deviceId:
                    return CreateGnpDevice(deviceId, initialEvent, deviceConnectionEvents);
                default:
                    throw new UnexpectedException("Unknown Device ID type");
            }
        }

        private BasicUsbDevice CreateBasicUsbDevice(TransportDeviceId deviceId, IConnectionEvent initialEvent)
        {
            return new BasicUsbDevice(deviceId, initialEvent.Connection, initialEvent.Vid, initialEvent.Pid, initialEvent.Name);
        }

        private Device CreateGnpDevice(DeviceId deviceId, IConnectionEvent initialEvent, IObservable<IConnectionEvent> deviceConnectionEvents)
        {
            // The gate is seeded with the initial event and later decides which detector events
            // belong to this device.
            var eventGate = new ConnectionEventGate(initialEvent);

            var initialConnection = initialEvent.Connection;
            var connections = ConnectionsForDevice(deviceConnectionEvents, initialConnection);

            var gnpAddresses = GnpAddressesForDevice(eventGate, initialEvent);
            var observableGnpAddresses = new ObservableCollection<IDeviceComponentGnpChannel>(gnpAddresses, logger);

            var gnpEventFilter = ChooseGnpEventFilter(initialEvent);
            // Dongles are remapped relative to Hs1Addr. Every other device is remapped relative to
            // its initial event's GNP address, which is read with .Value and so must be set.
            var eventRemapper = new EventAddressRemapper(initialEvent.DeviceType == DeviceType.Dongle ? GnpAddress.Hs1Addr : initialEvent.GnpAddress.Value);
            var remappedGnpChannel = new ProxyGnpChannel(observableGnpAddresses, eventRemapper, gnpEventFilter);

            var device = new Device(
                deviceId,
                initialEvent.Vid,
                initialEvent.Pid,
                initialEvent.SerialNumbers[0],
                initialEvent.Name,
                initialEvent.DeviceType,
                remappedGnpChannel,
                connections,
                logger);

            // Links the initial connection back to the device that now owns it.
            initialConnection.SetDevice(device);

            return device;
        }

        private IObservable<IConnectionInternal> ConnectionsForDevice(
            IObservable<IConnectionEvent> eventsForDevice,
            IConnectionInternal initialConnection)
        {
            // The group has already yielded the initial event by the time this runs, so StartWith
            // supplies that connection first, followed by later connections in this device's
            // group.
            return eventsForDevice
                .Select(evt => evt.Connection)
                .StartWith(initialConnection);
        }

        private IObservable<IDeviceComponentGnpChannel> GnpAddressesForDevice(
            ConnectionEventGate eventGate,
            IConnectionEvent initialEvent)
        {
            // Filters the detector's full event stream rather than the grouped one and lets the
            // gate choose. Share gives concurrent subscribers one underlying subscription.
            var gnpEventsForDevice = connectionDetector.ConnectionEvents
                .Where(evt => eventGate.IsEventForDevice(evt))
                .StartWith(initialEvent)
                .Share();

            // Each accepted event becomes a channel that pairs its connection's GNP channel with
            // the event's GNP address.
            return gnpEventsForDevice.Select(evt => new DeviceComponentGnpChannel(
                    evt.Connection.GnpChannel,
                    evt.GnpAddress.Value,
                    evt.Connection))
                .Cast<IDeviceComponentGnpChannel>();
        }

        /// <summary>
        /// The dongle-routed check comes first, so a device reached through a dongle only sees
        /// packets whose source is not BaseAddr. A dongle sees only packets from BaseAddr, and any
        /// other device sees every packet.
        /// </summary>
        private static Func<GnpPacket, bool> ChooseGnpEventFilter(IConnectionEvent initialEvent)
        {
            if (initialEvent.IsConnectedThroughDongle)
            {
                return IsChildEvent;
            }

            if (initialEvent.DeviceType == DeviceType.Dongle)
            {
                return IsDongleEvent;
            }

            return AnythingGoes;
        }

        internal static bool IsDongleEvent(GnpPacket packet)
        {
            return packet.Source == GnpAddress.BaseAddr;
        }

        internal static bool IsChildEvent(GnpPacket packet)
        {
            return !IsDongleEvent(packet);
        }

        internal static bool AnythingGoes(GnpPacket packet)
        {
            return true;
        }

        public void Dispose()
        {
            deviceCollection.Dispose();
        }
    }
}
