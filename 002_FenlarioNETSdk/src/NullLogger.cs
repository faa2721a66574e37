/*
 * Logger that discards everything: Write does nothing and Events never emits or completes; the
 * shared Instance stands in wherever no real logger is supplied.
 */
using System;
using System.Reactive.Linq;
using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.Core.Types;

namespace Fenlario.NET.Sdk.Properties
{
    internal sealed class NullLogger : ILogger
    {
        public static readonly ILogger Instance = new NullLogger();

        private NullLogger()
        {
        }

        public IObservable<LogEvent> Events => Observable.Never<LogEvent>();

        public void Write(LogEvent logEvent)
        {
        }
    }
}
