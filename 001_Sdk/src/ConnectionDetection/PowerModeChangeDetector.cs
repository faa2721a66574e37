/*
 * Exposes power mode changes reported in the transport's device connector events, plus filtered
 * streams for suspend and resume.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Fenlario.NET.Sdk.Comm;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Events;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.ConnectionDetection;

internal class PowerModeChangeDetector : IPowerModeChangeDetector
{
    public PowerModeChangeDetector(ITransport transport)
    {
        // Other event types are dropped, and each power change event yields its PowerMode. The two
        // filtered streams below are built on this stream.
        WhenPowerModeChanged = transport.DeviceConnectorEvents.OfType<EventPowerModeChange>().Select(x => x.PowerMode);
        WhenIsSuspended = WhenPowerModeChanged.Where(x => x == PowerMode.POWER_SUSPEND).Noop();
        WhenIsResumed = WhenPowerModeChanged.Where(x => x == PowerMode.POWER_RESUME).Noop();
    }

    public IObservable<PowerMode> WhenPowerModeChanged { get; }

    public IObservable<Unit> WhenIsSuspended { get; }

    public IObservable<Unit> WhenIsResumed { get; }
}
