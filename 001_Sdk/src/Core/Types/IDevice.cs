using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Core.Types
{
    /// <summary>
    /// Defines a "physical" device that may encapsulate one or more connections.
    /// 
    /// Note that SerialNumber is only supported by a subset of all devices. Null is returned by devices that don't support the concept of SerialNumbers.
    /// </summary>
    public interface IDevice : IDisconnectable
    {
        /// <summary>
        /// Identifies the physical device, which may span several connections.
        /// </summary>
        IDeviceId Id { get; }
        string Name { get; }

        /// <summary>
        /// Gets the vendor (USB) id of this device.
        /// </summary>
        int VendorId { get; }

        /// <summary>
        /// Gets the product (USB) id of this device.
        /// </summary>
        int ProductId { get; }

        string SerialNumber { get; }

        /// <summary>
        /// Tells apart devices that share a USB product id, as DeviceType describes.
        /// </summary>
        DeviceType Type { get; }

        /// <summary>
        /// Gets an observable that notifies when connections are added.
        /// </summary>
        IObservable<IConnection> ConnectionAdded { get; }

        /// <summary>
        /// Gets an observable that notifies when connections are removed.
        /// </summary>
        IObservable<IConnection> ConnectionRemoved { get; }

        /// <summary>
        /// Gets an observable that notifies when the connections change (No change notification if the connections property value doesn't change).
        /// </summary>
        IObservable<List<IConnection>> ConnectionList { get; }

        /// <summary>
        /// Snapshot of the connections right now; ConnectionList pushes the same data when it
        /// changes.
        /// </summary>
        List<IConnection> CurrentConnections { get; }
    }
}
