/*
 * Stream of connection events for root connections.
 */
using System;

namespace Fenlario.NET.Sdk.ConnectionDetection
{
    interface IRootConnectionDetector
    {
        IObservable<IConnectionEvent> ConnectionEvents { get; }
    }
}
