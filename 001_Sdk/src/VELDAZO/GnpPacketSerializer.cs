/*
 * Turns a packet into bytes: a six-byte header of addresses, sequence number, attribute byte,
 * command and subcommand, followed by the payload, the inverse of GnpPacketParser.
 */
using System.Collections.Generic;

namespace Fenlario.NET.Sdk.VELDAZO;

using Types;

internal static class GnpPacketSerializer
{
    private static int AttrFromTypeAndPayloadLength(PacketType type, int length)
    {
        // The six header bytes are added to attributes length
        return ((int)type << GnpPacketParser.LengthBits) + (length + GnpPacketParser.LengthBytes);
    }

    public static byte[] Serialize(GnpPacket packet)
    {
        var headerBytes = new[]
        {
            (byte)packet.Destination,
            (byte)packet.Source,
            (byte)packet.SequenceNumber,
            (byte)AttrFromTypeAndPayloadLength(packet.Type, packet.Payload.Length),
            packet.Command,
            packet.SubCommand
        };

        var packetLength = headerBytes.Length + packet.Payload.Length;
        var result = new List<byte>(packetLength);
        result.AddRange(headerBytes);
        result.AddRange(packet.Payload);
        return result.ToArray();
    }
}
