/*
 * Keeps the live set of devices from a device stream in an observable collection. It answers
 * whether a device id is present by comparing ids against the collection's current value, and
 * disposes the collection when it is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Core
{
    internal class DeviceCollection : IDisposable
    {
        public IObservableCollection<IDeviceInternal> DeviceObservables { get; }

        private IEnumerable<IDeviceInternal> Devices => DeviceObservables.GetValue();

        public DeviceCollection(IObservable<IDeviceInternal> source, ILogger logger = null)
        {
            DeviceObservables = new ObservableCollection<IDeviceInternal>(source, logger);
        }

        public bool Contains(IDeviceId deviceId) => Devices.Any(d => d.Id.Equals(deviceId));

        public void Dispose() => DeviceObservables.Dispose();
    }
}
