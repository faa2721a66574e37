/*
 * Reads GNP packets from raw bytes. The attribute byte carries the packet type in its bits above
 * the low six and the total length in the low six bits; Deserialize takes fixed header positions
 * from that layout.
 */
using System.Collections.Generic;
using System.Linq;

namespace Fenlario.NET.Sdk.VELDAZO;

using Types;

internal static class GnpPacketParser
{
    public const int LengthBytes = 6;
    public const int LengthBits = 6;
    /// <summary>
    /// Six bits give a mask of 0x3F, so lengths range from 0 to 63.
    /// </summary>
    private static readonly byte lengthMask = (1 << LengthBits) - 1;

    public static PacketType TypeFromAttr(int attr)
    {
        // E.g. attribute 0x48 shifted right by six gives type 1.
        return (PacketType)(attr >> LengthBits);
    }

    public static int PacketLengthFromAttr(int attr)
    {
        return attr & lengthMask;
    }

    public static GnpPacket Deserialize(List<byte> bytes)
    {
        var dst = (GnpAddress)bytes[0];
        var src = (GnpAddress)bytes[1];
        var seqNo = bytes[2];
        var type = TypeFromAttr(bytes[3]);
        var command = bytes[4];
        var packetLength = PacketLengthFromAttr(bytes[3]);
        // The subcommand is byte 5, read only when the length says at least six bytes are present.
        var subCommand = packetLength > 5 ? bytes[5] : (byte)0;
        // Payload runs from byte 6 to the stated length, e.g. length 8 yields bytes 6 and 7; a
        // length under 6 yields an empty payload.
        var payload = LengthBytes <= packetLength ? bytes.GetRange(LengthBytes, packetLength - LengthBytes).ToArray() : [];
        return new GnpPacket(dst, src, type, command, subCommand, payload, seqNo);
    }
}
