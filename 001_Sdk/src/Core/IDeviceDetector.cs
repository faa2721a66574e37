/*
 * Disposable source of an observable collection of detected internal devices.
 */
using System;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Core
{
    interface IDeviceDetector : IDisposable
    {
        IObservableCollection<IDeviceInternal> DeviceObservables { get; }
    }
}
