/*
 * Represents one connection to a device: either a root connection on a transport, or a child
 * connection reached at a GNP address through a parent. Instances come only from CreateRoot and
 * CreateChild, which build the id and a channel collection that wraps the HID channel. CreateChild
 * casts the parent id to RootConnectionId, so the parent must be a root, and the child shares the
 * parent's HID channel. Liveness comes from the disconnect monitor, and a device links itself
 * through SetDevice, as BasicUsbDevice and Device do. Channel lookups and enumeration go to the
 * inner collection.
 */
using System;
using System.Collections.Generic;
using Fenlario.NET.Sdk.ConnectionDetection;
using Fenlario.NET.Sdk.Core.Types;

namespace Fenlario.NET.Sdk.Core
{
    using Fenlario.NET.Sdk.Comm;
    using Fenlario.NET.Sdk.Comm.Hid;
    using HidChannel = Fenlario.NET.Sdk.Comm.Hid.HidChannel;
    using IHidChannel = Fenlario.NET.Sdk.Comm.IHidChannel;
    using Fenlario.NET.Sdk.VELDAZO.Types;
    using Fenlario.NET.Sdk.ToolsAndHelpers;

    internal class Connection :
        IConnectionInternal,
        IChannelCollection // implements
    {
        private readonly IDisconnectMonitor disconnectMonitor;
        private readonly IChannelCollection channels;

        public ConnectionType Type { get; }
        public IConnectionId Id { get; }
        public IHidChannel HidChannel { get; }
        public IConnection ParentConnection { get; }
        public IObservable<System.Reactive.Unit> OnDisconnect => disconnectMonitor.Disconnect;
        public IConnectionGnpChannel GnpChannel { get; }
        public IDeviceInternal InternalDevice { get; private set; }
        public IDevice Device => InternalDevice;

        /// <summary>
        /// This reads the monitor's state on each call rather than caching it.
        /// </summary>
        public bool IsConnected => !disconnectMonitor.IsDisconnected;

        private Connection(
            IConnectionId id,
            ConnectionType type,
            IHidChannel hidChannel,
            IConnectionGnpChannel gnpChannel,
            IDisconnectMonitor disconnectMonitor,
            IConnection parentConnection,
            IChannelCollection channels
        )
        {
            Id = id;
            Type = type;
            HidChannel = hidChannel;
            GnpChannel = gnpChannel;

            this.disconnectMonitor = disconnectMonitor;
            ParentConnection = parentConnection;
            this.channels = channels;
        }

        /// <summary>
        /// Linking the same device again is allowed; linking a different one throws
        /// UnexpectedException, so the device link stays fixed once it is set.
        /// </summary>
        public void SetDevice(IDeviceInternal device)
        {
            if (InternalDevice != null
                && InternalDevice != device)
            {
                throw new UnexpectedException(
                    $"Connection (ID {Id}) already has had its device (ID {InternalDevice.Id}) linked.");
            }

            InternalDevice = device;
        }

        public bool Equals(IDisconnectable obj)
            => IsEqual(obj);

        /// <summary>
        /// Equality is by connection id only, so two instances with equal ids compare equal, and an
        /// object that is not a connection never does.
        /// </summary>
        public bool IsEqual(IDisconnectable obj)
            => obj is IConnection conn && Id.Equals(conn.Id);

        /// <summary>
        /// The output looks like "{ (Id: ...), (Device.Id: ...), (Type: ...) }", with the parent's
        /// own string appended when there is one, and an empty device id before SetDevice is
        /// called.
        /// </summary>
        public override string ToString()
        {
            var str = $"{{ (Id: {Id}), (Device.Id: {Device?.Id}), (Type: {Type})";
            if (ParentConnection != null)
            {
                str += $", (ParentConnection: {ParentConnection})";
            }

            str += " }";
            return str;
        }

        // ------------ Channel API ------------
        public bool HasChannel<T>() where T : ICommunicationChannel => channels.HasChannel<T>();

        public T GetChannel<T>() where T : ICommunicationChannel => channels.GetChannel<T>();

        public bool TryGetChannel<T>(out T channel) where T : ICommunicationChannel
            => channels.TryGetChannel(out channel);

        public IEnumerator<ICommunicationChannel> GetEnumerator() => channels.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        // ------------ factories ------------
        public static IConnectionInternal CreateChild(
            IConnectionInternal parent,
            GnpAddress addr,
            IConnectionGnpChannel gnpChannel,
            IDisconnectMonitor disconnectMonitor
        ) => new Connection(
            new ChildConnectionId((RootConnectionId) parent.Id, addr),
            ConnectionType.Indirect,
            parent.HidChannel,
            gnpChannel,
            disconnectMonitor,
            parent,
            new ChannelCollection(
                new HidChannel(parent.HidChannel)
            )
        );

        /// <summary>
        /// A root connection has no parent and gets a RootConnectionId built from the transport id.
        /// </summary>
        public static IConnectionInternal CreateRoot(
            string transportId,
            ConnectionType type,
            IDisconnectMonitor disconnectMonitor,
            IHidChannel hidChannel,
            IConnectionGnpChannel gnpChannel
        ) => new Connection(
            new RootConnectionId(transportId),
            type,
            hidChannel,
            gnpChannel,
            disconnectMonitor,
            null,
            new ChannelCollection(
                new HidChannel(hidChannel)
            )
        );
    }
}
