/*
 * Rx helpers for GNP reads. One retries a read using the shared no-reply retry strategy, and the
 * other two replace an UnsupportedRequestException with a fallback value.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Fenlario.NET.Sdk.VELDAZO;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.ConnectionDetection;

internal static class GnpUtils
{
    public static IObservable<T> ReadWithExponentialBackoff<T>(
        this IConnectionGnpChannel channel,
        IGnpReadCommand<T> cmd,
        GnpAddress dst)
    {
        // Defer makes each resubscription from RetryWhen send a fresh read instead of reusing the
        // first one.
        return Observable.Defer(() => channel.Read(cmd, dst))
            .RetryWhen(NoReplyRetryStrategy.Default.Strategy());
    }


    public static IObservable<T> IfNotSupportedUse<T>(
        this IObservable<T> source,
        T defaultValue
    )
    {
        return source.Catch((UnsupportedRequestException _) => Observable.Return(defaultValue));
    }

    public static IObservable<T> IfNotSupportedUse<T>(
        this IObservable<T> source,
        Func<T> defaultValueGenerator
    )
    {
        // The generator runs only when the request is unsupported; other errors still propagate.
        return source.Catch((UnsupportedRequestException _) => Observable.Return(defaultValueGenerator()));
    }
}
