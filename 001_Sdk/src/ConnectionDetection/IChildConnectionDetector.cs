/*
 * Stream of connection events for connections reached through one parent.
 */
using System;

namespace Fenlario.NET.Sdk.ConnectionDetection
{
    interface IChildConnectionDetector
    {
        IObservable<IConnectionEvent> ConnectionEvents { get; }
    }
}
