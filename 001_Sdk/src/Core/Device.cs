/*
 * Tracks a device that may have several connections and is fed by a stream of connections. Each
 * arriving connection is linked to this device through SetDevice before it enters the observable
 * collection, so a Connection already linked to another device throws at that point. The added,
 * removed and list streams all end when OnDisconnect fires, which happens once the connection list
 * becomes empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.VELDAZO.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Core
{
    internal class Device : IDeviceInternal
    {
        private readonly ObservableCollection<IConnectionInternal> connections;

        public IDeviceId Id { get; }
        public string Name { get; }
        public int VendorId { get; }
        public int ProductId { get; }
        public string SerialNumber { get; }
        public DeviceType Type { get; }

        public IObservable<IConnection> ConnectionAdded => InternalConnectionAdded;
        public IObservable<IConnection> ConnectionRemoved => InternalConnectionRemoved;
        public IObservable<List<IConnection>> ConnectionList =>
            InternalConnectionList.Select(conn => conn.Cast<IConnection>().ToList());

        public List<IConnection> CurrentConnections => connections.GetValue().Cast<IConnection>().ToList();

        public IObservable<Unit> OnDisconnect { get; }

        public IGnpChannel GnpChannel { get; private set; }

        public IObservable<IConnectionInternal> InternalConnectionAdded { get; private set; }

        public IObservable<IConnectionInternal> InternalConnectionRemoved { get; private set; }

        public IObservable<IEnumerable<IConnectionInternal>> InternalConnectionList { get; private set; }

        /// <summary>
        /// This is true while any current connection is connected; a device whose connections are
        /// all disconnected but not yet removed reports false.
        /// </summary>
        public bool IsConnected => CurrentConnections.Any(connection => connection.IsConnected);

        public Device(
            DeviceId id,
            int vendorId,
            int productId,
            string serialNumber,
            string name,
            DeviceType type,
            IGnpChannel channel,
            IObservable<IConnectionInternal> source,
            ILogger logger
        )
        {
            Id = id;
            Name = name;
            VendorId = vendorId;
            ProductId = productId;
            SerialNumber = serialNumber;
            Type = type;
            GnpChannel = channel;

            connections = new ObservableCollection<IConnectionInternal>(
                source.Do(connection =>
                {
                    connection.SetDevice(this);
                }),
                logger
            );

            // The first list emitted by ItemList is skipped, so only a later empty list counts as
            // the device going away.
            OnDisconnect = connections.ItemList
                .Skip(1)
                .Where(list => list.Count == 0) // counts: So for a device to emit - all connections must have left.
                .Take(1) // assumption: A device may NEVER go online again
                .Noop() // <-- this fixes all issues with subscriptions coming after disconnect event...
                .ShareReplayHot(1);

            // TakeUntil completes these streams when OnDisconnect emits, so subscribers finish
            // instead of waiting on a device that is gone.
            InternalConnectionAdded = connections.ItemAdded.TakeUntil(OnDisconnect);
            InternalConnectionRemoved = connections.ItemRemoved.TakeUntil(OnDisconnect);
            InternalConnectionList = connections.ItemList.TakeUntil(OnDisconnect);
        }

        public bool Equals(IDisconnectable obj)
            => IsEqual(obj);

        /// <summary>
        /// Equality compares device ids only.
        /// </summary>
        public bool IsEqual(IDisconnectable obj)
            => obj is IDevice device && Id.Equals(device.Id);

        /// <summary>
        /// Ids print as four hex digits in invariant culture; for example, product id 2587 becomes
        /// 0x0A1B.
        /// </summary>
        public override string ToString() =>
            $"{{ (Id: {Id}), (Name: {Name}), (Type: {Type}), " +
            $"(ProductId: 0x{ProductId.ToString("X4", CultureInfo.InvariantCulture)}), " +
            $"(SerialNumber: {SerialNumber}), (VendorId: 0x{VendorId.ToString("X4", CultureInfo.InvariantCulture)}) }}";
    }
}
