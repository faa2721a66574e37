/*
 * Disposable device connector with asynchronous event reads and action writes, both optionally
 * cancellable. Standard-error text is read separately through ReadErrorAsync, and StdErrIsDebug is
 * a flag about that stream.
 */
using System.Diagnostics.CodeAnalysis;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Actions;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Events;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Fenlario.NET.Sdk.DeviceConnection
{
    interface IDeviceConnector : IDisposable
    {
        bool StdErrIsDebug { get; }
        Task<EventBase> ReadEvent(CancellationToken cancellationToken = default);
        Task WriteAction(ActionBase action, CancellationToken cancellationToken = default);
        Task<string> ReadErrorAsync();
    }
}
