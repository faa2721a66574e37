using System;

namespace Fenlario.NET.Sdk.VELDAZO.Types
{
    internal static class IVeldazoChannelExtensions
    {
        public static IObservable<TValue> Read<TValue>(this IVeldazoChannel channel, IVeldazoReadCommand<TValue> read, int timeoutMs = 2500) =>
            channel.ReadNullableDst(read, null, timeoutMs);

        public static IObservable<TValue> ReadNullableDst<TValue>(this IVeldazoChannel channel, IVeldazoReadCommand<TValue> read,
            VeldazoAddress? destination, int timeoutMs = 2500) =>
            ((IConnectionVeldazoChannel) channel).Read(read, channel.ResolveAddress(destination), timeoutMs);

        public static IObservable<TRead> ReadWithParams<TRead, TWrite>(this IVeldazoChannel channel, IVeldazoReadWriteCommand<TRead, TWrite> readWrite,
            TWrite value, int timeoutMs = 2500) =>
            channel.ReadWithParamsNullableDst(readWrite, value, null, timeoutMs);

        public static IObservable<TRead>
            ReadWithParamsNullableDst<TRead, TWrite>(this IVeldazoChannel channel, IVeldazoReadWriteCommand<TRead, TWrite> readWrite, TWrite value,
                VeldazoAddress? destination, int timeoutMs = 2500) =>
            ((IConnectionVeldazoChannel) channel).ReadWithParams(readWrite, value, channel.ResolveAddress(destination), timeoutMs);

        public static IObservable<bool> Write<TWrite>(this IVeldazoChannel channel, IVeldazoWriteCommand<TWrite> write, TWrite value,
            int timeoutMs = 2500) => channel.WriteNullableDst(write, value, null, timeoutMs);

        public static IObservable<bool> WriteNullableDst<TWrite>(this IVeldazoChannel channel, IVeldazoWriteCommand<TWrite> write,
            TWrite value, VeldazoAddress? destination, int timeoutMs = 2500) =>
            ((IConnectionVeldazoChannel) channel).Write(write, value, channel.ResolveAddress(destination), timeoutMs);

        public static void SendEvent<TValue>(this IVeldazoChannel channel, IVeldazoWriteCommand<TValue> ev, TValue value) =>
            channel.SendEventNullableDst(ev, value, null);

        public static void SendEventNullableDst<TValue>(this IVeldazoChannel channel, IVeldazoWriteCommand<TValue> ev, TValue value,
            VeldazoAddress? destination) =>
            ((IConnectionVeldazoChannel) channel).SendEvent(ev, value, channel.ResolveAddress(destination));

        public static VeldazoAddress ResolveAddress(this IVeldazoChannel channel, VeldazoAddress? destination) =>
            destination ?? channel.PrimaryAddress;
    }
}
