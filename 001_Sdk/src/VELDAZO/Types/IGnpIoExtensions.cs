/*
 * Splits an IGnpIo input stream by packet type, so that callers get only events or only replies.
 */
using System;
using System.Reactive.Linq;

namespace Fenlario.NET.Sdk.VELDAZO.Types
{
    internal static class IGnpIoExtensions
    {
        public static IObservable<GnpPacket> GetEvents(this IGnpIo gnpIo) =>
            gnpIo.Input.Where(packet => packet.Type == PacketType.Event);

        public static IObservable<GnpPacket> GetReplies(this IGnpIo gnpIo) =>
            gnpIo.Input.Where(packet => packet.Type == PacketType.Reply);
    }
}
