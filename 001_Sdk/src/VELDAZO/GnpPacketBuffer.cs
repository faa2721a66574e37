/*
 * Collects incoming bytes until the length in the header says a whole packet is present, then
 * parses it and empties the buffer. Callers append data, check HasFullPacket, and only then call
 * GetPacketAndReset.
 */
using Fenlario.NET.Sdk.Core;

namespace Fenlario.NET.Sdk.VELDAZO;

internal class GnpPacketBuffer
{
    /// <summary>
    /// Byte 3 is the attribute byte whose low six bits hold the total packet length, header
    /// included.
    /// </summary>
    private static readonly int GnpPacketLengthIndex = 3;
    private static readonly int GnpPacketMaxLength = 63;

    private readonly List<byte> data = new();

    private bool HasPacketLengthInfo()
    {
        // Four bytes are enough to read the length, e.g. three buffered bytes give false.
        return data.Count >= GnpPacketLengthIndex + 1;
    }

    private int ExpectedPacketLength()
    {
        if (!HasPacketLengthInfo())
        {
            throw new UnexpectedException("Unable to get expected packet length without a full header");
        }

        return GnpPacketParser.PacketLengthFromAttr(this.data[GnpPacketLengthIndex]);
    }

    public void AppendData(List<byte> newData)
    {
        if (this.HasPacketLengthInfo() && this.ExpectedPacketLength() > GnpPacketMaxLength)
        {
            this.data.Clear();
        }

        this.data.AddRange(newData);
    }

    public bool HasFullPacket()
    {
        if (!this.HasPacketLengthInfo())
        {
            return false;
        }


        var expectedPacketLength = this.ExpectedPacketLength();
        var packetLength = this.data.Count;
        // E.g. an attribute byte of 0x48 gives length 8, so the packet is full once 8 or more
        // bytes are buffered.
        return packetLength >= expectedPacketLength;
    }

    public GnpPacket GetPacketAndReset()
    {
        if (!this.HasFullPacket()) { throw new UnexpectedException("Trying to get packet but buffer is not complete"); }

        var packet = GnpPacketParser.Deserialize(this.data);

        // The whole list is cleared, so any bytes beyond the expected length are dropped along
        // with the packet.
        this.data.Clear();

        return packet;
    }
}
