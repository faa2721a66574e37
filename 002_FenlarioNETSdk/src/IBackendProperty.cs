/*
 * Describes a compiled property definition that is not tied to a device. Get, Set, Execute and
 * Watch each take the device to act on, so one instance can serve many devices.
 */
using System;
using System.Threading.Tasks;
using Fenlario.NET.Sdk.Core.Types;

namespace Fenlario.NET.Sdk.Properties
{
    /// <summary>
    /// The compiled form of one property definition, for any device.
    /// </summary>
    internal interface IBackendProperty
    {
        bool HasRead { get; }
        bool HasWrite { get; }
        bool IsReadOnly { get; }
        bool IsWriteOnly { get; }
        bool IsReadWrite { get; }
        bool IsExecutable { get; }
        bool IsWatchable { get; }
        bool NeedsConfigMode { get; }

        /// <summary>
        /// PropertyMapWatcher flattens this pipeline to choose which GNP events trigger a re-read.
        /// </summary>
        IOperation ReadOperation { get; }

        Task<PropertyValue> Get(IDeviceInternal device);

        Task Set(IDeviceInternal device, PropertyValue value);

        Task Execute(IDeviceInternal device);

        IObservable<PropertyValue> Watch(IDeviceInternal device);
    }
}
