/*
 * Holds one GNP packet: addresses, type, command bytes, payload and sequence number, with a
 * readable log form and equality by content. Type is a public field; the other members are set
 * only by the constructor.
 */
using System.Linq;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.VELDAZO;

internal class GnpPacket : IEquatable<GnpPacket>
{
    public GnpAddress Destination { get; }
    public GnpAddress Source { get; }

    public PacketType Type;
    public byte Command { get; }
    public byte SubCommand { get; }
    public byte[] Payload { get; }
    /// <summary>
    /// Stored as an int, but GnpPacketSerializer writes it as one byte and GnpPacketParser reads
    /// one byte back.
    /// </summary>
    public int SequenceNumber { get; }

    public GnpPacket(GnpAddress destination, GnpAddress source, PacketType type, byte command, byte subCommand,
        byte[] payload, int sequenceNumber = 0)
    {
        Destination = destination;
        Source = source;
        Type = type;
        Command = command;
        SubCommand = subCommand;
        Payload = payload;
        SequenceNumber = sequenceNumber;
    }

    public override string ToString()
    {
        // Sequence number is padded to two digits and bytes print as two hex digits, e.g. a
        // payload of {1, 171} prints "0x01 0xAB".
        return $"Type: {Type}, " +
               $"Dest: {Destination}, " +
               $"Src: {Source}, " +
               $"SeqNo: {SequenceNumber:D2}, " +
               $"Cmd: 0x{Command:X2}, " +
               $"SubCmd: 0x{SubCommand:X2}, " +
               $"Payload: {string.Join(" ", Payload.Select(b => $"0x{b:X2}"))}";
    }

    public bool Equals(GnpPacket other)
    {
        if (ReferenceEquals(this, other)) return true;
        // Payload is compared element by element with SequenceEqual, so separate arrays with the
        // same bytes count as equal.
        return Destination == other.Destination
            && Source == other.Source
            && Type == other.Type
            && Command == other.Command
            && SubCommand == other.SubCommand
            && SequenceNumber == other.SequenceNumber
            && Payload.SequenceEqual(other.Payload);
    }

    public override bool Equals(object obj)
    {
        return obj is GnpPacket p && Equals(p);
    }
}
