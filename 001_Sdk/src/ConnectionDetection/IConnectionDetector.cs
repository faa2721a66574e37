/*
 * Exposes detected connection events as an observable stream.
 */
using System;

namespace Fenlario.NET.Sdk.ConnectionDetection
{
    interface IConnectionDetector
    {
        IObservable<IConnectionEvent> ConnectionEvents { get; }
    }
}
