/*
 * Sends typed GNP requests to an explicit address on one connection and exposes the packets it
 * receives. Each request returns an observable of its parsed reply, bounded by a timeout that
 * defaults to ConnectionGnpChannel.DefaultRequestTimeoutMs.
 */
namespace Fenlario.NET.Sdk.VELDAZO.Types
{
    /// <summary>
    /// GNP requests and events on one connection.
    /// </summary>
    internal interface IConnectionGnpChannel
    {
        IObservable<GnpPacket> Events { get; }

        IObservable<TRead> Read<TRead>(IGnpReadCommand<TRead> read, GnpAddress destination, int timeoutMs = ConnectionGnpChannel.DefaultRequestTimeoutMs);

        IObservable<TRead> ReadWithParams<TRead, TWrite>(IGnpReadWriteCommand<TRead, TWrite> readWrite, TWrite value,
            GnpAddress destination, int timeoutMs = ConnectionGnpChannel.DefaultRequestTimeoutMs);

        IObservable<bool> Write<TWrite>(IGnpWriteCommand<TWrite> write, TWrite value, GnpAddress destination,
            int timeoutMs = ConnectionGnpChannel.DefaultRequestTimeoutMs);

        /// <summary>
        /// Unlike the requests, SendEvent returns nothing, so no reply is awaited.
        /// </summary>
        void SendEvent<TEvent>(IGnpWriteCommand<TEvent> ev, TEvent value, GnpAddress destination);
    }
}
