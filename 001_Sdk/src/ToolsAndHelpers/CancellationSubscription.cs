using System;
using System.Reactive;
using System.Threading;
using Fenlario.NET.Sdk.ConnectionDetection;

namespace Fenlario.NET.Sdk.ToolsAndHelpers
{
    /// <summary>
    /// A cancellation token that is cancelled when a disconnect signal fires, until disposed.
    /// </summary>
    internal sealed class CancellationSubscription : IDisposable
    {
        private readonly CancellationTokenSource cancellationTokenSource = new();
        private readonly IDisposable subscription;

        private CancellationSubscription(IObservable<Unit> disconnect, bool isDisconnected)
        {
            if (isDisconnected)
            {
                this.cancellationTokenSource.Cancel();
            }

            this.subscription = disconnect.Subscribe(_ => this.Cancel(), _ => this.Cancel());
        }

        /// <summary>
        /// Gets the token that is cancelled on disconnect.
        /// </summary>
        public CancellationToken CancellationToken => this.cancellationTokenSource.Token;

        /// <summary>
        /// Gets whether the disconnect has happened.
        /// </summary>
        public bool IsCancellationRequested => this.cancellationTokenSource.IsCancellationRequested;

        /// <summary>
        /// Cancels when the monitor reports the disconnect.
        /// </summary>
        public static CancellationSubscription From(IDisconnectMonitor disconnectMonitor)
        {
            return new CancellationSubscription(disconnectMonitor.Disconnect, disconnectMonitor.IsDisconnected);
        }

        /// <summary>
        /// Cancels when <paramref name="disconnectable"/> disconnects.
        /// </summary>
        public static CancellationSubscription From(IDisconnectable disconnectable)
        {
            return new CancellationSubscription(disconnectable.OnDisconnect, !disconnectable.IsConnected);
        }

        public void Dispose()
        {
            this.subscription.Dispose();
            this.cancellationTokenSource.Dispose();
        }

        private void Cancel()
        {
            try
            {
                this.cancellationTokenSource.Cancel();
            }
            catch (ObjectDisposedException)
            {
                // Disposed while the disconnect came in: nobody waits for the token any more.
            }
        }
    }
}
