using System;
using System.Reactive.Linq;

namespace Fenlario.NET.Sdk.VELDAZO.Types
{
    internal static class IVeldazoIoExtensions
    {
        public static IObservable<VeldazoPacket> GetEvents(this IVeldazoIo veldazoIo) =>
            veldazoIo.Input.Where(packet => packet.Type == PacketType.Event);

        public static IObservable<VeldazoPacket> GetReplies(this IVeldazoIo veldazoIo) =>
            veldazoIo.Input.Where(packet => packet.Type == PacketType.Reply);
    }
}
