/*
 * Disposable link to the device connector: Start begins it, connector events arrive as an
 * observable, actions go out through WriteAction, and FatalError reports failure.
 */
using System;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Actions;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Events;

namespace Fenlario.NET.Sdk.Comm
{
    internal interface ITransport : IDisposable
    {
        event EventHandler FatalError;
        void Start();

        IObservable<EventBase> DeviceConnectorEvents { get; }

        void WriteAction(ActionBase action);
    }
}
