/*
 * Builds a RetryWhen handler in which each error either ends the sequence or schedules one
 * resubscription after a growing delay.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;

namespace Fenlario.NET.Sdk.Properties.Gnp
{
    internal abstract class RetryStrategy
    {
        private readonly int maxRetryAttempts;
        private readonly TimeSpan initialTimeout;
        private const int MaxBackOff = 2500;

        protected abstract bool ShouldRetryAfter(Exception ex);

        protected RetryStrategy(int maxRetryAttempts, TimeSpan initialTimeout)
        {
            this.maxRetryAttempts = maxRetryAttempts;
            this.initialTimeout = initialTimeout;
        }

        /// <summary>
        /// counter is zero-based. With 7 attempts and 100 ms, the delays are 100, 400, 900, 1600
        /// and 2500 ms, then stay capped at 2500; the eighth error is rethrown.
        /// </summary>
        public IObservable<long> Strategy(IObservable<Exception> attempts) =>
            attempts.SelectMany((ex, counter) =>
            {
                // Errors that ShouldRetryAfter rejects are rethrown immediately, whatever the
                // attempt count.
                if (!ShouldRetryAfter(ex))
                {
                    return Observable.Throw<long>(ex);
                }

                var retryAttempt = counter + 1;
                if (retryAttempt > maxRetryAttempts)
                {
                    return Observable.Throw<long>(ex);
                }
                var delay = TimeSpan.FromMilliseconds(Math.Min((retryAttempt * retryAttempt) *
                                                                initialTimeout.TotalMilliseconds, MaxBackOff));
                return Observable.Timer(delay);
            });
    }
}
