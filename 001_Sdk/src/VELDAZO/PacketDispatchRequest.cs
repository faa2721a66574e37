/*
 * Queue item for a packet that needs no reply: it takes the transport lock, sends the packet, and
 * the lock is released as soon as the send returns, when the using scope ends.
 */
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Fenlario.NET.Sdk.VELDAZO.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.VELDAZO;

internal class PacketDispatchRequest
{
    public PacketDispatchRequest(GnpPacket packet)
    {
        this.Packet = packet;
    }

    public GnpPacket Packet { get; }

    internal virtual async Task DispatchOn(IGnpIo gnpIo, IGnpLock gnpLock)
    {
        using var gnpLockContext = await gnpLock.CreateGnpLockContext(gnpIo.TransportId);

        gnpIo.SendOutput(this.Packet);
    }
}
