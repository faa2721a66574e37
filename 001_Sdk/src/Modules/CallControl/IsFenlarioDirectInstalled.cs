/*
 * Yields the first ready event's FenlarioDirectInstalled flag, then completes.
 */
using System;
using System.Reactive.Linq;
using Fenlario.NET.Sdk.Core;

namespace Fenlario.NET.Sdk.Modules.CallControl
{
    internal static class IsFenlarioDirectInstalled
    {
        public static IObservable<bool> Verify(IObservable<EventReady> readyEvents) => readyEvents.Select(r => r.FenlarioDirectInstalled).Take(1);
    }
}
