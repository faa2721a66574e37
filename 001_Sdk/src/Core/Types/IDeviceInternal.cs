/*
 * Internal device view that adds the device's GnpChannel and streams of added, removed and current
 * connections. These streams mirror the public connection observables of IDevice but are typed as
 * IConnectionInternal.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Fenlario.NET.Sdk.ConnectionDetection;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Events;
using Fenlario.NET.Sdk.VELDAZO.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Core.Types
{
    internal interface IDeviceInternal : IDevice
    {
        IGnpChannel GnpChannel { get; }
        IObservable<IConnectionInternal> InternalConnectionAdded { get; }
        IObservable<IConnectionInternal> InternalConnectionRemoved { get; }
        IObservable<IEnumerable<IConnectionInternal>> InternalConnectionList { get; }
    }
}
