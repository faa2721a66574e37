using System;
using System.Reactive.Linq;

namespace Fenlario.NET.Sdk.ToolsAndHelpers
{
    /// <summary>
    /// Helpers for Rx observables that the properties module uses.
    /// </summary>
    internal static partial class RxHelpers
    {
        /// <summary>
        /// Shares one subscription to the source while anyone is subscribed and replays the last
        /// <paramref name="bufferSize"/> values (all values when negative) to late subscribers.
        /// </summary>
        public static IObservable<T> ShareReplay<T>(IObservable<T> source, int bufferSize)
        {
            return (bufferSize < 0 ? source.Replay() : source.Replay(bufferSize)).RefCount();
        }

        /// <summary>
        /// Projects each value and drops the null results.
        /// </summary>
        public static IObservable<TResult> SelectNotNull<T, TResult>(this IObservable<T> source, Func<T, TResult> selector)
            where TResult : class
        {
            return source
                .Select(selector)
                .Where(result => result != null);
        }
    }
}
