using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.VELDAZO.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Core
{
    /// <summary>
    /// This is the most basic representation of a USB device.
    /// It is used in situations where we have full control of the
    /// mapping from connectionId to deviceId. For HidKnown-USB-devices
    /// we build an instance of this class, which is one-to-one with the
    /// connection that we build.
    /// </summary>
    /// <remarks>
    /// The main advantage of this class is that it is simple and stateless.
    /// Furthermore is offers the freedom to define our own internal serial-number
    /// for devices that we do not have access to one for.
    /// 
    /// Another advantage of this class is that it supports a single USB-HID channel.
    /// 
    /// The lack of support for multiple HID-devices in a single usb-device is a severe
    /// limitation. However we did not want to write a fully blown connection detector
    /// for HidKnowns-USB devices.
    /// </remarks>
    internal class BasicUsbDevice : IDeviceInternal
    {
        private readonly IConnectionInternal connection;

        /// <summary>
        /// The connection must not already be linked to a different device, since SetDevice is
        /// called here and refuses a second device.
        /// </summary>
        public BasicUsbDevice(
            IDeviceId id,
            IConnectionInternal connection,
            int vendorId, int productId,
            string name
        )
        {
            this.Id = id;
            this.connection = connection;
            this.VendorId = vendorId;
            this.ProductId = productId;
            this.Name = name;
            // Links the connection back to this device as part of construction, so a device never
            // exists unlinked from its connection.
            connection.SetDevice(this);
        }

        public string Name { get; }

        public int VendorId { get; }

        public int ProductId { get; }

        /// <summary>
        /// USB devices does not even support GNP,
        /// but the interface demands that we implement this,
        /// so we do it and just return no channel.
        /// </summary>
        public IGnpChannel GnpChannel => null;

        /// <summary>
        /// A connection can only be added once (per connector, since an observable is a 'cold' thing)
        /// </summary>
        public IObservable<IConnectionInternal> InternalConnectionAdded => Observable
            .Never<IConnectionInternal>()
            //The observable from an instance of this class has a lifetime
            .TakeUntil(OnDisconnect); // limited to that of the connection.

        /// <summary>
        /// A connection can only be removed once (per connector, since an observable is a 'cold' thing)
        /// </summary>
        public IObservable<IConnectionInternal> InternalConnectionRemoved =>
            connection.OnDisconnect
                // since this is a one-to-one game, then disconnect can only happen once (per connector.)
                // This is of course assuming that we never forcefully reconnect this device...
                .Select(_ => connection)

                //IConnectionRemoved represents an event stream of type IConnection - or in our case IConnectionInternal
                // since we can only get disconnected once,
                // we'll just take #1 and then forget about the rest.
                // This way, this will even generate a correct result if/when the connection
                // reconnects.
                //
                // NOTE: We can ALSO do this via 'first' since all multicast subscriptions will
                // refer to the SAME value. The only crux here, is that if a client subscribes
                // after the disconnect event, then it'll be delayed infinitely,
                // whereas the pass on takeUntil would just terminate...
                .Take(1);

        /// <summary>
        /// A connection can only be removed once (per connector, since an observable is a 'cold' thing)
        ///
        /// </summary>
        public IObservable<IEnumerable<IConnectionInternal>> InternalConnectionList =>
            connection.OnDisconnect
                // yields an empty list after disconnect.
                .Select(_ => Enumerable.Empty<IConnectionInternal>())
                ;

        public IDeviceId Id { get; }

        /// <summary>
        /// No serial number is read for these devices, so this is always empty.
        /// </summary>
        public string SerialNumber => string.Empty;

        /// <summary>
        /// AnyGn only when the vendor id is the Fenlario one; every other vendor is reported as
        /// Any.
        /// </summary>
        public DeviceType Type => VendorId == Core.VendorId.Fenlario ? DeviceType.AnyGn : DeviceType.Any;

        public IObservable<IConnection> ConnectionAdded => InternalConnectionAdded;

        public IObservable<IConnection> ConnectionRemoved => InternalConnectionRemoved;

        /// <summary>
        /// Emits only once, an empty list after disconnect. No list is emitted while the device is
        /// connected.
        /// </summary>
        public IObservable<List<IConnection>> ConnectionList => connection.OnDisconnect
            // yields an empty list after disconnect.
            .Select(_ => new List<IConnection>())
            ;

        /// <summary>
        /// A new list on each call, holding the single connection only while it is connected.
        /// </summary>
        public List<IConnection> CurrentConnections => IsConnected
            ? new List<IConnection> {connection}
            : new List<IConnection>();

        public IObservable<Unit> OnDisconnect => connection.OnDisconnect;

        public bool IsConnected => connection.IsConnected;

        public bool IsEqual(IDisconnectable obj)
            => Equals(obj);

        /// <summary>
        /// Equality is reference identity. Two instances built over the same connection are not
        /// equal.
        /// </summary>
        public bool Equals(IDisconnectable other)
            => ReferenceEquals(this, other);
    }
}
