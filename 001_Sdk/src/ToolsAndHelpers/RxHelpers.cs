using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Fenlario.NET.Sdk.ToolsAndHelpers
{
    /// <summary>
    /// Helpers and extension methods for Rx observables.
    /// </summary>
    internal static partial class RxHelpers
    {
        /// <summary>
        /// Defers the factory to subscription time; a synchronous throw in it becomes OnError.
        /// </summary>
        public static IObservable<T> FailAsync<T>(Func<IObservable<T>> factory)
        {
            return Observable.Defer(() =>
            {
                try
                {
                    return factory();
                }
                catch (Exception ex)
                {
                    return Observable.Throw<T>(ex);
                }
            });
        }

        /// <summary>
        /// Continues with <paramref name="ifTrue"/> or <paramref name="ifFalse"/>, depending on the value the condition emits.
        /// </summary>
        public static IObservable<T> IifObservable<T>(IObservable<bool> condition, IObservable<T> ifTrue, IObservable<T> ifFalse)
        {
            return condition
                .Select(value => value ? ifTrue : ifFalse)
                .Switch();
        }

        /// <summary>
        /// Retry handler for RetryWhen: waits initialDelayMs, 2 * initialDelayMs, ... before each retry and
        /// fails with the last error after <paramref name="maxRetries"/> retries.
        /// </summary>
        public static Func<IObservable<Exception>, IObservable<Unit>> ScalingRetryStrategy(int maxRetries, int initialDelayMs)
        {
            return errors => errors.SelectMany((error, attempt) =>
                attempt >= maxRetries
                    ? Observable.Throw<Unit>(error)
                    : Observable.Timer(TimeSpan.FromMilliseconds((double)initialDelayMs * (attempt + 1)))
                        .Select(_ => Unit.Default));
        }

        /// <summary>
        /// Shares one subscription to the source while anyone is subscribed (Publish().RefCount()).
        /// </summary>
        public static IObservable<T> Share<T>(this IObservable<T> source)
        {
            return source.Publish().RefCount();
        }

        /// <summary>
        /// Publishes the source and connects at once.
        /// </summary>
        public static IObservable<T> ShareHot<T>(this IObservable<T> source)
        {
            var published = source.Publish();
            published.Connect();
            return published;
        }

        /// <summary>
        /// Shares one subscription to the source and replays the last value to late subscribers (Replay(1).RefCount()).
        /// </summary>
        public static IObservable<T> ShareLast<T>(this IObservable<T> source)
        {
            return source.Replay(1).RefCount();
        }

        /// <summary>
        /// Replays the last value of the source to every subscriber and connects at once.
        /// </summary>
        public static IObservable<T> ShareLastHot<T>(this IObservable<T> source)
        {
            return source.ShareReplayHot(1);
        }

        /// <summary>
        /// Replays the last <paramref name="bufferSize"/> values (all values when negative) to every subscriber and connects at once.
        /// </summary>
        public static IObservable<T> ShareReplayHot<T>(this IObservable<T> source, int bufferSize = 1)
        {
            var replayed = bufferSize < 0 ? source.Replay() : source.Replay(bufferSize);
            replayed.Connect();
            return replayed;
        }

        /// <summary>
        /// Maps every value to <see cref="Unit"/>.
        /// </summary>
        public static IObservable<Unit> Noop<T>(this IObservable<T> source)
        {
            return source.Select(_ => Unit.Default);
        }

        /// <summary>
        /// Runs the asynchronous selector for each value, one at a time, and emits the results in order.
        /// </summary>
        public static IObservable<TResult> SelectAsync<T, TResult>(this IObservable<T> source, Func<T, Task<TResult>> selector)
        {
            return source
                .Select(value => Observable.FromAsync(() => selector(value)))
                .Concat();
        }

        /// <summary>
        /// Drops null values.
        /// </summary>
        public static IObservable<T> WhereNotNull<T>(this IObservable<T> source) where T : class
        {
            return source.Where(value => value != null);
        }

        /// <summary>
        /// Fails with the exception <paramref name="error"/> makes for the first value that matches <paramref name="predicate"/>.
        /// </summary>
        public static IObservable<T> ThrowIf<T>(this IObservable<T> source, Func<T, bool> predicate, Func<T, Exception> error)
        {
            return source.Select(value => predicate(value) ? throw error(value) : value);
        }

        /// <summary>
        /// Passes values of the source on only while the latest value of <paramref name="condition"/> is true.
        /// </summary>
        public static IObservable<T> TakeWhileObservable<T>(this IObservable<T> source, IObservable<bool> condition)
        {
            return source
                .WithLatestFrom(condition, (value, isOpen) => (value, isOpen))
                .Where(pair => pair.isOpen)
                .Select(pair => pair.value);
        }
    }
}
