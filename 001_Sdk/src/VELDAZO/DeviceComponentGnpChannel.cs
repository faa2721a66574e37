using System;
using System.Reactive;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.VELDAZO.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.VELDAZO
{
    /// <summary>
    /// Channel for communicating with a device component (such as the main HID device or a child).
    /// </summary>
    internal class DeviceComponentGnpChannel : IDeviceComponentGnpChannel
    {
        /// <summary>
        /// Disconnect events and IsConnected come from the connection; the channel does not track
        /// them itself.
        /// </summary>
        private readonly IConnectionInternal connection;

        /// <summary>
        /// An event that is raised when the connection associated with this channel is terminated
        /// </summary>
        public IObservable<Unit> OnDisconnect => connection.OnDisconnect;
        
        /// <summary>
        /// The channel and source address to use for writes
        /// </summary>
        public IConnectionGnpChannel Channel { get; private set; }

        /// <summary>
        /// The address of the device
        /// </summary>
        public GnpAddress Address { get; private set; }

        public bool IsConnected => connection.IsConnected;

        public DeviceComponentGnpChannel(IConnectionGnpChannel channel, GnpAddress address, IConnectionInternal connection)
        {
            this.connection = connection;
            Channel = channel; Address = address;
        }

        /// <summary>
        /// A null obj gives false because the is-pattern fails on null.
        /// </summary>
        public bool Equals(IDisconnectable? obj)
        {
            return IsEqual(obj);
        }

        public bool IsEqual(IDisconnectable obj)
        {
            // == on an interface type compares references. Two components are equal only for the
            // same address on the same channel object.
            return obj is IDeviceComponentGnpChannel o && o.Address == Address && o.Channel == Channel;
        }
    }
}
