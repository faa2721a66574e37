/*
 * Log channel with a Write method and an observable of log events.
 */
using System;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Core.Types
{
    interface ILogger
    {
        IObservable<LogEvent> Events { get; }
        void Write(LogEvent logEvent);
    }
}
