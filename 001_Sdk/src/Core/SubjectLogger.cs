/*
 * Logger that forwards events at or below its level threshold into a subject and replays recent
 * entries to new subscribers.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Fenlario.NET.Sdk.Core.Types;

namespace Fenlario.NET.Sdk.Core
{
    internal sealed class SubjectLogger : ILogger, IDisposable
    {
        private const int LogEntriesToReplay = 10;
        private readonly IDisposable subscription;
        private readonly Subject<LogEvent> subject = new Subject<LogEvent>();
        private readonly LogLevel minLevel;

        public SubjectLogger(LogLevel minLevel)
        {
            // The replay is connected at once, so subscribers that join later still receive up to
            // the last ten accepted entries.
            var connectableObservable = subject.Replay(LogEntriesToReplay);
            subscription = connectableObservable.Connect();
            Events = connectableObservable;
            this.minLevel = minLevel;
        }

        public IObservable<LogEvent> Events { get; }

        public void Write(LogEvent logEvent)
        {
            // An event passes only when its level compares at or below minLevel in the enum's
            // ordering.
            if (logEvent.Level <= minLevel)
            {
                subject.OnNext(logEvent);
            }
        }

        public void Dispose()
        {
            // Disconnects the replay before disposing the subject it reads from.
            subscription.Dispose();
            subject.Dispose();
        }
    }
}
