/*
 * Exercises the GNP packet layer from bytes up to request dispatch. Packets round-trip through
 * GnpPacketSerializer and GnpPacketBuffer. HidGnpIo cuts a serialized packet into HID output
 * reports of the usage's report size, and InputFilter joins such reports back into packets.
 * ListSerialization reads a length-prefixed payload, GnpQueue hands a lock failure to its caller,
 * and NackException.Create maps each NACK subcommand to an exception type. Three small fakes at
 * the end replace the lock, the disconnect monitor and the HID channel, either recording output or
 * failing on purpose.
 */
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using Fenlario.NET.Sdk.Comm;
using Fenlario.NET.Sdk.ConnectionDetection;
using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.VELDAZO;
using Fenlario.NET.Sdk.VELDAZO.Serialization;
using Fenlario.NET.Sdk.VELDAZO.Types;
using Xunit;

namespace Fenlario.NET.Sdk.Tests;

public class GnpTests
{
    [Fact]
    public void PacketSurvivesSerializeBufferAndParse()
    {
        var packet = new GnpPacket(GnpAddress.Hs1Addr, GnpAddress.PcAddr, PacketType.Write, 0x07, 0x0A, new byte[] { 1, 2, 3 }, 5);
        var bytes = GnpPacketSerializer.Serialize(packet);

        var buffer = new GnpPacketBuffer();
        // With only the first four bytes the buffer must not report a full packet; it has to hold
        // the partial data and complete it from the rest.
        buffer.AppendData(bytes.Take(4).ToList());
        Assert.False(buffer.HasFullPacket());
        buffer.AppendData(bytes.Skip(4).ToList());

        Assert.True(buffer.HasFullPacket());
        // GetPacketAndReset hands out the packet and empties the buffer, which the next
        // HasFullPacket check confirms.
        Assert.Equal(packet, buffer.GetPacketAndReset());
        Assert.False(buffer.HasFullPacket());
    }

    [Fact]
    public void LongPacketIsSplitIntoReportsOfReportSize()
    {
        var hid = new RecordingHidChannel();
        // Report size 16 in the HidUsage sets the chunk length. The 34-byte payload serializes to
        // 40 bytes, which are sent as 16 + 16 + 8, and the last report is not padded.
        var io = new HidGnpIo("t1", hid, new HidUsage(0xFF00, 1, ReportType.Output, HidValueType.Absolute, 16), NullLogger.Instance);
        var packet = new GnpPacket(GnpAddress.Hs1Addr, GnpAddress.PcAddr, PacketType.Write, 1, 2, Enumerable.Range(0, 34).Select(i => (byte)i).ToArray());

        io.SendOutput(packet);

        Assert.Equal(new[] { 16, 16, 8 }, hid.Sent.Select(r => r.Length));
        // Joining the reports gives back the serialized bytes exactly, so the split neither pads
        // nor reorders them.
        Assert.Equal(GnpPacketSerializer.Serialize(packet), hid.Sent.SelectMany(r => r));
    }

    [Fact]
    public void ReportsMakeUpPacketsAndTheirEndIsPassedOn()
    {
        var reports = new Subject<HidReport>();
        var packets = new List<GnpPacket>();
        var completed = false;
        // The completion callback records whether InputFilter passes OnCompleted on after the
        // packets.
        reports.InputFilter().Subscribe(packets.Add, () => completed = true);
        var packet = new GnpPacket(GnpAddress.PcAddr, GnpAddress.Hs1Addr, PacketType.Reply, 1, 2, Enumerable.Range(0, 34).Select(i => (byte)i).ToArray());

        // Chunk(16) matches the report size HidGnpIo uses, so one 40-byte packet arrives in three
        // reports and the filter must join them before emitting.
        foreach (var report in GnpPacketSerializer.Serialize(packet).Chunk(16))
        {
            reports.OnNext(new HidReport { UsagePage = 0xFF00, Usage = 1, Values = report });
        }
        reports.OnCompleted();

        Assert.Equal(packet, Assert.Single(packets));
        Assert.True(completed);
    }

    [Fact]
    public void LengthPrefixedListEndsAtItsLength()
    {
        // In payload {2, 7, 8, 9} the first byte 2 is the element count, so ParseList with an
        // identity element parser returns 7 and 8 and ignores 9.
        var reply = new GnpPacket(GnpAddress.PcAddr, GnpAddress.Hs1Addr, PacketType.Reply, 1, 2, new byte[] { 2, 7, 8, 9 });

        Assert.Equal(new byte[] { 7, 8 }, ListSerialization.ParseList(b => b)(reply));
    }

    [Fact]
    public async Task ARequestWhoseDispatchFailsFailsItsCaller()
    {
        var io = new HidGnpIo("t1", new RecordingHidChannel(), new HidUsage(0xFF00, 1, ReportType.Output, HidValueType.Absolute, 16), NullLogger.Instance);
        // FailingGnpLock fails CreateGnpLockContext with an IOException, and ConnectedMonitor
        // never reports a disconnect. The test expects that IOException to reach SendRead's
        // caller, and the five-second timeout turns a request left hanging into a failure.
        using var queue = new GnpQueue(io, new FailingGnpLock(), new ConnectedMonitor());
        var request = new GnpPacket(GnpAddress.Hs1Addr, GnpAddress.PcAddr, PacketType.Read, 1, 2, new byte[0]);

        await Assert.ThrowsAsync<IOException>(() => queue.SendRead(request).Timeout(TimeSpan.FromSeconds(5)).ToTask());
    }

    [Fact]
    public void NackMapsToItsException()
    {
        // AccessDenied maps to the base NackException itself, while UnknownCmd and UnknownSubCmd
        // share UnsupportedRequestException. Assert.IsType checks the exact type, so a subclass
        // would not pass.
        var expected = new Dictionary<NackSubcommand, Type>
        {
            [NackSubcommand.BadState] = typeof(BadStateException),
            [NackSubcommand.IllegalParam] = typeof(IllegalParamException),
            [NackSubcommand.UnknownCmd] = typeof(UnsupportedRequestException),
            [NackSubcommand.UnknownSubCmd] = typeof(UnsupportedRequestException),
            [NackSubcommand.AccessDenied] = typeof(NackException),
        };

        foreach (var (nack, type) in expected)
        {
            var exception = NackException.Create(nack);
            Assert.IsType(type, exception);
            // Every created exception keeps the subcommand it was made from.
            Assert.Equal(nack, exception.SubCommand);
        }
    }

    /// <summary>
    /// Only CreateGnpLockContext returns, and it gives an already-faulted task. The other two
    /// members throw NotSupportedException if called.
    /// </summary>
    private sealed class FailingGnpLock : IGnpLock
    {
        public IObservable<string> AcquireGnpLock(string transportId) => throw new NotSupportedException();
        public void ReleaseGnpLock(string transportId, string token) => throw new NotSupportedException();
        public Task<IDisposable> CreateGnpLockContext(string transportId) => Task.FromException<IDisposable>(new IOException("HID output failed"));
    }

    private sealed class ConnectedMonitor : IDisconnectMonitor
    {
        public bool IsDisconnected => false;
        public IObservable<Unit> Disconnect => Observable.Never<Unit>();
    }

    /// <summary>
    /// Output only records each report's bytes in Sent. Input is a subject nothing feeds, and the
    /// descriptor members return null.
    /// </summary>
    private sealed class RecordingHidChannel : IHidChannel
    {
        public List<byte[]> Sent { get; } = new();
        public HidDescriptor Descriptor => null;
        public IObservable<HidReport> Input { get; } = new Subject<HidReport>();
        public void Output(int usagePage, int usage, byte[] values) => this.Sent.Add(values);
        public IObservable<int> GetFeatureReport(int usagePage, int usage) => throw new NotSupportedException();
        public void SetFeatureReport(int usagePage, int usage, byte value) => throw new NotSupportedException();
        public HidUsage FindDescriptor(int usagePage, int usage, ReportType type) => null;
    }
}
