/*
 * Reports power mode changes as an observable, with separate unit-valued streams for suspend and
 * resume.
 */
using System;
using System.Reactive;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Events;

namespace Fenlario.NET.Sdk.ConnectionDetection
{
    interface IPowerModeChangeDetector
    {
        IObservable<PowerMode> WhenPowerModeChanged { get; }

        IObservable<Unit> WhenIsSuspended { get; }

        IObservable<Unit> WhenIsResumed { get; }
    }
}
