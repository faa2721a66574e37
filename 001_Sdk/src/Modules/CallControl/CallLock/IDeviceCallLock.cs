/*
 * Device-wide call lock: take it, release it, and watch whether it is held.
 */
using System;

namespace Fenlario.NET.Sdk.Modules.CallControl.CallLock
{
    internal interface IDeviceCallLock
    {
        IObservable<bool> LockHeld { get; }

        IObservable<bool> TryTakeCallLock();

        void ReleaseCallLock();
    }
}
