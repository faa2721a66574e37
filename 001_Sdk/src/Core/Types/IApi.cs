using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using NuGet.Versioning;

namespace Fenlario.NET.Sdk.Core.Types
{
    /// <summary>
    /// The base API object provided by the SDK to control and interact with Fenlario devices.
    /// 
    /// This is used to subscribe to connect/disconnect events of Fenlario devices.
    /// </summary>
    public interface IApi
    {
        /// <summary>
        /// Added and removed deliver single devices. DeviceList pushes whole lists, and
        /// CurrentDevices reads the present list on demand.
        /// </summary>
        IObservable<IDevice> DeviceAdded { get; }
        IObservable<IDevice> DeviceRemoved { get; }
        IObservable<List<IDevice>> DeviceList { get; }
        List<IDevice> CurrentDevices { get; }

        SemanticVersion GetSdkVersion();

        Task<SemanticVersion> GetDeviceConnectorVersion();

        Config Config { get; }
        IObservable<EventReady> ReadyEvents { get; }
        IObservable<LogEvent> LogEvents { get; }
        /// <summary>
        /// Fatal errors come through a plain .NET event rather than an observable.
        /// </summary>
        event EventHandler FatalError;
    }
}
