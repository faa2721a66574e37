/*
 * Lets callers use a device's GNP bus without naming a destination. Each Read, ReadWithParams,
 * Write and SendEvent overload forwards to its NullableDst variant with a null destination. That
 * variant resolves the address and calls the IConnectionGnpChannel member of the same name with
 * the timeout unchanged.
 */
using System;

namespace Fenlario.NET.Sdk.VELDAZO.Types
{
    internal static class IGnpChannelExtensions
    {
        /// <summary>
        /// For example, Read(cmd) on the bus ends as Read(cmd, PrimaryAddress,
        /// DefaultRequestTimeoutMs) on the connection.
        /// </summary>
        public static IObservable<TValue> Read<TValue>(this IGnpChannel channel, IGnpReadCommand<TValue> read, int timeoutMs = ConnectionGnpChannel.DefaultRequestTimeoutMs) =>
            channel.ReadNullableDst(read, null, timeoutMs);

        public static IObservable<TValue> ReadNullableDst<TValue>(this IGnpChannel channel, IGnpReadCommand<TValue> read,
            GnpAddress? destination, int timeoutMs = ConnectionGnpChannel.DefaultRequestTimeoutMs) =>
            ((IConnectionGnpChannel) channel).Read(read, channel.ResolveAddress(destination), timeoutMs);

        /// <summary>
        /// The value travels with the request, and the destination defaults as it does for Read.
        /// </summary>
        public static IObservable<TRead> ReadWithParams<TRead, TWrite>(this IGnpChannel channel, IGnpReadWriteCommand<TRead, TWrite> readWrite,
            TWrite value, int timeoutMs = ConnectionGnpChannel.DefaultRequestTimeoutMs) =>
            channel.ReadWithParamsNullableDst(readWrite, value, null, timeoutMs);

        public static IObservable<TRead>
            ReadWithParamsNullableDst<TRead, TWrite>(this IGnpChannel channel, IGnpReadWriteCommand<TRead, TWrite> readWrite, TWrite value,
                GnpAddress? destination, int timeoutMs = ConnectionGnpChannel.DefaultRequestTimeoutMs) =>
            ((IConnectionGnpChannel) channel).ReadWithParams(readWrite, value, channel.ResolveAddress(destination), timeoutMs);

        public static IObservable<bool> Write<TWrite>(this IGnpChannel channel, IGnpWriteCommand<TWrite> write, TWrite value,
            int timeoutMs = ConnectionGnpChannel.DefaultRequestTimeoutMs) => channel.WriteNullableDst(write, value, null, timeoutMs);

        public static IObservable<bool> WriteNullableDst<TWrite>(this IGnpChannel channel, IGnpWriteCommand<TWrite> write,
            TWrite value, GnpAddress? destination, int timeoutMs = ConnectionGnpChannel.DefaultRequestTimeoutMs) =>
            ((IConnectionGnpChannel) channel).Write(write, value, channel.ResolveAddress(destination), timeoutMs);

        /// <summary>
        /// Events also go to the primary address, and no result comes back.
        /// </summary>
        public static void SendEvent<TValue>(this IGnpChannel channel, IGnpWriteCommand<TValue> ev, TValue value) =>
            channel.SendEventNullableDst(ev, value, null);

        public static void SendEventNullableDst<TValue>(this IGnpChannel channel, IGnpWriteCommand<TValue> ev, TValue value,
            GnpAddress? destination) =>
            ((IConnectionGnpChannel) channel).SendEvent(ev, value, channel.ResolveAddress(destination));

        /// <summary>
        /// Example: with PrimaryAddress BaseAddr, null resolves to BaseAddr and Hs1Addr resolves to
        /// Hs1Addr, whether or not Hs1Addr appears in Addresses.
        /// </summary>
        public static GnpAddress ResolveAddress(this IGnpChannel channel, GnpAddress? destination) =>
            destination ?? channel.PrimaryAddress;
    }
}
