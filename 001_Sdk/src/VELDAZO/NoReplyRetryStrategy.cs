/*
 * Builds the handler for Rx RetryWhen that decides, for each failure, whether to resubscribe after
 * a delay or pass the error on. The wait grows with the square of the retry number, and failures
 * past the retry limit are passed on. Default allows three retries starting at 500 ms.
 */
using System.Reactive.Linq;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.VELDAZO;

internal class NoReplyRetryStrategy
{
    private readonly int maxRetryAttempts;
    private readonly TimeSpan initialTimeout;

    public NoReplyRetryStrategy(int maxRetryAttempts, TimeSpan initialTimeout)
    {
        this.maxRetryAttempts = maxRetryAttempts;
        this.initialTimeout = initialTimeout;
    }

    public Func<IObservable<Exception>, IObservable<long>> Strategy()
    {
        return (attempts) =>
            attempts.SelectMany((ex, counter) =>
            {
                if (!RetryAfter(ex)) { return Observable.Throw<long>(ex); }

                // E.g. with Default the waits are 500, 2000 and 4500 ms; the fourth failure has
                // retries 4 and is rethrown.
                var retries = counter + 1;
                if (retries > this.maxRetryAttempts) { return Observable.Throw<long>(ex); }

                // the wait grows with the square of the retry count
                return Observable.Timer(TimeSpan.FromMilliseconds(retries * retries * this.initialTimeout.TotalMilliseconds));
            });
    }

    /// <summary>
    /// Only missing replies and TransmitFailed NACKs are retried; every other exception surfaces at
    /// once.
    /// </summary>
    static bool RetryAfter(Exception ex) => ex switch
    {
        NoReplyException => true,
        NackException { SubCommand: NackSubcommand.TransmitFailed } => true,
        _ => false
    };

    internal static readonly NoReplyRetryStrategy Default =
        new(maxRetryAttempts: 3, initialTimeout: TimeSpan.FromMilliseconds(500));
}
