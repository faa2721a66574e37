/*
 * Tracks disconnection through a current flag plus an observable that signals the disconnect.
 */
using System;
using System.Reactive;

namespace Fenlario.NET.Sdk.ConnectionDetection
{
    interface IDisconnectMonitor
    {
        bool IsDisconnected { get; }
            
        IObservable<Unit> Disconnect { get; }
    }
}
