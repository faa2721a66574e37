/*
 * Queue item that sends a packet and waits for the device's answer. It listens for a reply with
 * the same sequence number, swapped addresses and either the expected command or a NACK, within a
 * timeout. The outcome goes into a task: the reply, null on timeout, an exception from Fail, or
 * cancellation through GetReplyAsync's token. GnpQueue calls DispatchOn from its loop and awaits
 * GetReplyAsync from the caller.
 */
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Fenlario.NET.Sdk.VELDAZO.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.VELDAZO;

internal class PacketWithReplyRequest : PacketDispatchRequest
{
    private readonly Func<GnpPacket, bool> replyPredicate;
    private readonly TaskCompletionSource<GnpPacket?> replyHandle = new();

    public PacketWithReplyRequest(GnpPacket packet, Func<GnpPacket, bool> replyPredicate, TimeSpan timeout) : base(packet)
    {
        this.replyPredicate = replyPredicate;
        this.Timeout = timeout;
    }

    internal static PacketWithReplyRequest FromRead(GnpPacket packet, int timeoutMs)
    {
        // A read is answered by a reply echoing the same command and subcommand.
        return new PacketWithReplyRequest(packet, reply => reply.Command == packet.Command && reply.SubCommand == packet.SubCommand, TimeSpan.FromMilliseconds(timeoutMs));
    }

    internal static PacketWithReplyRequest FromWrite(GnpPacket packet, int timeoutMs)
    {
        // A write is acknowledged by a reply with command 0xFF, whatever its subcommand.
        return new PacketWithReplyRequest(packet, reply => reply.Command == 0xFF, TimeSpan.FromMilliseconds(timeoutMs));
    }

    public TimeSpan Timeout { get; }

    internal bool Matches(GnpPacket reply)
    {
        // E.g. a request from address A to B with sequence 5 matches only a Reply from B to A with
        // sequence 5.
        return reply.Type == PacketType.Reply
               && reply.SequenceNumber == this.Packet.SequenceNumber
               && reply.Destination == this.Packet.Source
               && reply.Source == this.Packet.Destination
               && (this.replyPredicate.Invoke(reply) || reply.Command == 0xFE);
    }

    internal override async Task DispatchOn(IGnpIo gnpIo, IGnpLock gnpLock)
    {
        using var gnpLockContext = await gnpLock.CreateGnpLockContext(gnpIo.TransportId);

        // A timeout is turned into a null reply; PublishLast shares the one result with whoever
        // awaits it.
        var sharedReply = gnpIo.GetReplies()
            .Where(this.Matches)
            .Take(1)
            .Timeout(this.Timeout)
            .Catch<GnpPacket, TimeoutException>(ex => Observable.Return<GnpPacket?>(null))
            .PublishLast();

        // Connecting before SendOutput means a reply arriving right after the send is already
        // being listened for; the timeout also starts here.
        using var connection = sharedReply.Connect();
        gnpIo.SendOutput(this.Packet);

        GnpPacket? reply = await sharedReply.FirstOrDefaultAsync();
        // TrySetResult leaves the task alone if it was already cancelled or failed.
        this.replyHandle.TrySetResult(reply);
    }

    internal void Fail(Exception exception)
    {
        this.replyHandle.TrySetException(exception);
    }

    internal Task<GnpPacket?> GetReplyAsync(CancellationToken cancellationToken = default)
    {
        // If the token is already cancelled, Register runs the callback at once and the returned
        // task is cancelled.
        cancellationToken.Register(() =>
        {
            this.replyHandle.TrySetCanceled();
        });
        return this.replyHandle.Task;
    }
}
