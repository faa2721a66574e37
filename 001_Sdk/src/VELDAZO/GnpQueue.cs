/*
 * Sends packets to one device strictly one at a time through a background loop reading an
 * unbounded channel. Callers either queue a fire-and-forget packet or a request that waits for a
 * reply; the loop dispatches each item and, for replies, finishes waiting before taking the next.
 * SendWithReply turns the outcome into a result or an exception: disconnect cancellation, a
 * missing reply, or a NACK reply with command 0xFE. Dispose stops the loop and completes the
 * channel writer.
 */
using System.Reactive.Linq;
using System.Threading.Channels;
using Fenlario.NET.Sdk.ConnectionDetection;
using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.VELDAZO.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;
using ILogger = Fenlario.NET.Sdk.Core.Types.ILogger;

namespace Fenlario.NET.Sdk.VELDAZO;

/// <summary>
/// A single GNP queue handles input and output for a single GNP device.
/// </summary>
internal class GnpQueue : IGnpQueue, IDisposable
{
    private readonly IGnpIo gnpIo;
    private readonly IGnpLock gnpLock;

    private readonly IDisconnectMonitor disconnectMonitor;

    private readonly ILogger logger;
    /// <summary>
    /// Unbounded, so TryWrite succeeds while the writer is open; after Dispose completes the writer
    /// it returns false.
    /// </summary>
    private readonly Channel<PacketDispatchRequest> workQueue = Channel.CreateUnbounded<PacketDispatchRequest>();
    private readonly CancellationTokenSource cancellation = new();

    public GnpQueue(IGnpIo gnpIo, IGnpLock gnpLock, IDisconnectMonitor disconnectMonitor, ILogger logger = null)
    {
        this.gnpIo = gnpIo;
        this.gnpLock = gnpLock;
        this.disconnectMonitor = disconnectMonitor;
        this.logger = logger;

        // The processing loop starts in the constructor and runs until the cancellation source is
        // cancelled.
        Task.Run(() => this.StartQueueProcessor(this.cancellation.Token), this.cancellation.Token);
    }

    public void SendEvent(GnpPacket packet)
    {
        // Nothing waits for this packet; a failure while sending is only logged by the loop.
        this.workQueue.Writer.TryWrite(new PacketDispatchRequest(packet));
    }

    public IObservable<GnpPacket> SendWrite(GnpPacket packet, int timeoutMs = ConnectionGnpChannel.DefaultRequestTimeoutMs)
    {
        // FromAsync calls SendWithReply once per subscription, so nothing is queued until
        // subscribed and each resubscription, such as a retry, queues a new request.
        return Observable.FromAsync(() => this.SendWithReply(PacketWithReplyRequest.FromWrite(packet, timeoutMs)));
    }

    public IObservable<GnpPacket> SendRead(GnpPacket packet, int timeoutMs = ConnectionGnpChannel.DefaultRequestTimeoutMs)
    {
        return Observable.FromAsync(() => this.SendWithReply(PacketWithReplyRequest.FromRead(packet, timeoutMs)));
    }

    private async Task<GnpPacket> SendWithReply(PacketWithReplyRequest dispatch)
    {
        // Checked before queueing so no request is sent to a device the monitor already reports as
        // gone.
        if (this.disconnectMonitor.IsDisconnected) { throw new DeviceDisconnectedException(); }

        this.workQueue.Writer.TryWrite(dispatch);

        // When this token is cancelled, GetReplyAsync cancels the reply task, which is reported
        // below as a disconnect.
        using var cancellation = CancellationSubscription.From(this.disconnectMonitor);

        GnpPacket reply;

        try
        {
            reply = await dispatch.GetReplyAsync(cancellation.CancellationToken);
        }
        catch (TaskCanceledException)
        {
            throw new DeviceDisconnectedException();
        }

        // A null reply is how PacketWithReplyRequest reports that no matching reply came within
        // the timeout.
        if (reply == null) { throw GetDispatchFailedException(dispatch); }

        // Command 0xFE is a NACK; Matches accepts it for any request, so it arrives here in place
        // of the expected reply.
        if (reply.Command == 0xFE) { throw GetNackException(reply); }

        return reply;
    }

    private Exception GetDispatchFailedException(PacketWithReplyRequest dispatch)
    {
        // A missing reply is blamed on disconnection only if the monitor already reports it;
        // otherwise the exception carries command, subcommand and timeout.
        if (this.disconnectMonitor.IsDisconnected) { return new DeviceDisconnectedException(); }

        return new NoReplyException((GnpCommand)dispatch.Packet.Command, (GnpSubCommand)dispatch.Packet.SubCommand, dispatch.Timeout);
    }

    private Exception GetNackException(GnpPacket reply)
    {
        if (this.ReplyIndicatesDisconnect(reply)) { return new DeviceDisconnectedException(); }

        return NackException.Create((NackSubcommand)reply.SubCommand);
    }

    private bool ReplyIndicatesDisconnect(GnpPacket reply)
    {
        // A TransmitFailed NACK means disconnect only when the monitor agrees; otherwise it
        // becomes a NackException, which NoReplyRetryStrategy retries.
        return reply.SubCommand == (byte)NackSubcommand.TransmitFailed && this.disconnectMonitor.IsDisconnected;
    }

    private async Task StartQueueProcessor(CancellationToken cancellationToken)
    {
        while (!cancellationToken.IsCancellationRequested)
        {
            // One item at a time keeps packets in queue order; the next dispatch starts only after
            // this one, including its reply wait, has finished.
            var dispatch = await this.workQueue.Reader.ReadAsync(cancellationToken);

            try
            {
                await dispatch.DispatchOn(this.gnpIo, this.gnpLock);
            }
            catch (Exception e)
            {
                // The loop keeps running after a failure; reply requests get the exception so
                // their callers stop waiting.
                this.logger?.WriteException(e, StackLayer.NetLib);
                (dispatch as PacketWithReplyRequest)?.Fail(e);
            }
        }

        cancellationToken.ThrowIfCancellationRequested();
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Cancelling ends the pending ReadAsync with an exception, which ends the loop;
            // completing the writer stops further queueing.
            this.cancellation.Cancel();
            this.cancellation.Dispose();
            this.workQueue.Writer.Complete();
        }
    }
}
