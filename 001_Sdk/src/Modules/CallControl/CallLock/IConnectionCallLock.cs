/*
 * Takes and releases a connection's call lock by transport id; taking yields the response events.
 */
using System;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Events;

namespace Fenlario.NET.Sdk.Modules.CallControl.CallLock
{
    internal interface IConnectionCallLock
    {
        IObservable<EventResponseCallLock> TryTakeCallLock(string transportId);

        void ReleaseCallLock(string transportId);
    }
}
