using System;
using System.Reactive.Linq;
using Fenlario.NET.Sdk.VELDAZO.Commands;
using Fenlario.NET.Sdk.VELDAZO.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.VELDAZO
{
    /// <summary>
    /// A channel (abstraction of a physical HID connection) communicating GNP messages. E.g. to and from headset.
    /// </summary>
    internal class ConnectionGnpChannel : IConnectionGnpChannel
    {
        /// <summary>
        /// Applied per request unless the caller passes another timeout.
        /// </summary>
        public const int DefaultRequestTimeoutMs = 2500;
        /// <summary>
        /// Events always carry this fixed number and never consume a counter value.
        /// </summary>
        public const int EventSequenceNumber = 0;

        private readonly GnpAddress sourceAddress;
        private readonly IGnpQueue  gnpQueue;
        private readonly IGnpIo gnpIo;

        /// <summary>
        /// Events come straight from gnpIo, not through the queue.
        /// </summary>
        public IObservable<GnpPacket> Events => gnpIo.GetEvents();

        public ConnectionGnpChannel(GnpAddress sourceAddress, IGnpQueue gnpQueue, IGnpIo gnpIo)
        {
            this.sourceAddress = sourceAddress;
            this.gnpQueue = gnpQueue;
            this.gnpIo = gnpIo;
        }

        /// <summary>
        /// A byte, so it wraps: after 255 the next number is 0.
        /// </summary>
        private byte nextSequenceNumber;

        /// <summary>
        /// Construct GnpPacket using a command and a value to serialize as payload.
        /// </summary>
        private GnpPacket MakeGnpPacket<TWrite>(
            GnpAddress destination,
            PacketType  type,
            int         sequenceNumber,
            IGnpWriteCommand<TWrite>  write,
            TWrite      value)
        {
            // The source is always the configured sourceAddress.
            return new GnpPacket(
                destination,
                sourceAddress,
                type,
                write.Command,
                write.SubCommand,
                write.Serialize(value),
                sequenceNumber);
        }

        /// <summary>
        /// Send any event.
        /// </summary>
        public void SendEvent<TEvent>(IGnpWriteCommand<TEvent> ev, TEvent value, GnpAddress destination)
        {
            var packet = MakeGnpPacket(
                destination,
                PacketType.Event,
                EventSequenceNumber,
                ev,
                value);

            // Sent without waiting for a reply.
            gnpQueue.SendEvent(packet);
        }

        public IObservable<TRead> Read<TRead>(IGnpReadCommand<TRead> read, GnpAddress destination, int timeoutMs = DefaultRequestTimeoutMs)
        {
            // The serializer ignores its value and writes an empty payload, so default! is never
            // read.
            return ReadWithParams(
                new GnpReadWriteCommand<TRead, TRead>(read, _ => Array.Empty<byte>()),
                default!,
                destination,
                timeoutMs);
        }

        /// <summary>
        /// Start a request of specified command and parameters and return an observable that emits when the reply is received.
        /// </summary>
        /// <remarks>
        /// Expects a single reply to the issued read command.
        /// </remarks>
        /// <param name="readWrite">Read command to use for message construction and matching of received reply.</param>
        /// <param name="value">Parameter to the read command.</param>
        /// <param name="destination">Destination of message to send.</param>
        /// <param name="timeoutMs">Timeout in milliseconds.</param>
        /// <typeparam name="TRead">Type of the reply value of the read command.</typeparam>
        /// <typeparam name="TWrite">Type of parameter to read command.</typeparam>
        /// <returns>Observable emitting the specified command's return value.</returns>
        public IObservable<TRead> ReadWithParams<TRead, TWrite>(
            IGnpReadWriteCommand<TRead, TWrite> readWrite,
            TWrite value,
            GnpAddress destination, 
            int timeoutMs = DefaultRequestTimeoutMs)
        {
            return RxHelpers.FailAsync(() =>
            {
                var sequenceNumber = GetNextSequenceNumber();
                var packet = MakeGnpPacket(
                    destination,
                    PacketType.Read,
                    sequenceNumber,
                    readWrite,
                    value);
            
                // The reply is decoded by the same command object that built the request.
                return gnpQueue.SendRead(packet, timeoutMs)
                    .Select(reply => readWrite.Deserialize(reply));
            });
        }

        public IObservable<bool> Write<TWrite>(
            IGnpWriteCommand<TWrite> write, 
            TWrite value, 
            GnpAddress destination,
            int timeoutMs = DefaultRequestTimeoutMs)
        {
            return RxHelpers.FailAsync(() =>
            {
                var sequenceNumber = GetNextSequenceNumber();
                var packet = MakeGnpPacket(
                    destination,
                    PacketType.Write,
                    sequenceNumber,
                    write,
                    value);
            
                // The reply content is ignored. Any reply yields true, and failures arrive as
                // errors from SendWrite.
                return gnpQueue.SendWrite(packet, timeoutMs)
                    .Select(reply => true);
            });
        }
        
        /// <summary>
        /// Returns the current value, then increments it. The first request gets 0, the 256th gets
        /// 255, and the 257th gets 0 again.
        /// </summary>
        private int GetNextSequenceNumber()
        {
            var sequenceNumber = nextSequenceNumber;
            nextSequenceNumber++;
            return sequenceNumber;
        }
    }
}
