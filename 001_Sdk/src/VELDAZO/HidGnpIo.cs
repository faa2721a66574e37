/*
 * Carries GNP packets over a HID channel using the output report with usage page 0xFF00 and usage
 * 1. Outgoing packets are serialized and split into report-sized pieces; incoming packets come
 * from the channel's input through InputFilter. Create looks up the report descriptor and returns
 * null when the device has none, and the constructor rejects any other report. Sent and received
 * packets are logged at debug level.
 */
using Fenlario.NET.Sdk.Comm;
using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.VELDAZO.Types;
using ILogger = Fenlario.NET.Sdk.Core.Types.ILogger;

namespace Fenlario.NET.Sdk.VELDAZO;

internal class HidGnpIo : IGnpIo
{
    private readonly IHidChannel hidChannel;
    private readonly HidUsage report;
    private readonly ILogger logger;

    public HidGnpIo(string transportId, IHidChannel hidChannel, HidUsage report, ILogger logger)
    {
        // Same page and usage that Create searches for and SendOutput writes to; 0xFF00 lies in
        // the HID vendor-defined range.
        if (report.UsagePage != 0xFF00 || report.Usage != 1)
        {
            throw new ArgumentException("Invalid HID report for GNP communication.", nameof(report));
        }

        this.TransportId = transportId;
        this.hidChannel = hidChannel;
        this.report = report;
        this.logger = logger;

        // Logs every received packet for the life of this object.
        this.Input.Subscribe(p => logger.Write(new LogEvent($"GNP RX ( {p} )", LogLevel.Debug, StackLayer.NetLib)));
    }

    public string TransportId { get; }

    /// <summary>
    /// A new filtered stream is built on each access of this property.
    /// </summary>
    public IObservable<GnpPacket> Input => this.hidChannel.Input.InputFilter();

    public void SendOutput(GnpPacket packet)
    {
        var packetBytes = GnpPacketSerializer.Serialize(packet);

        var bytesSent = 0;
        do
        {
            // Handle multi report messages by splitting the data and then sending one report at a time
            var bytesRemaining = packetBytes.Length - bytesSent;
            // E.g. a 20-byte packet with ReportSize 8 goes out as pieces of 8, 8 and 4 bytes.
            var bytesInNextReport = Math.Min(bytesRemaining, this.report.ReportSize);
            var nextReportData = packetBytes.Skip(bytesSent).Take(bytesInNextReport).ToArray();
            bytesSent += nextReportData.Length;
            // Each piece is written in order; the loop runs at least once, and a serialized packet
            // always has its six header bytes.
            this.hidChannel.Output(0xFF00, 1, nextReportData);
        } while (bytesSent < packetBytes.Length);

        logger.Write(new LogEvent($"GNP TX ( {packet} )", LogLevel.Debug, StackLayer.NetLib));
    }

    public static IGnpIo? Create(IHidChannel hidChannel, string transportId, ILogger logger)
    {
        var report = hidChannel.FindDescriptor(0xFF00, 1, ReportType.Output);

        // Null lets callers treat a device without this report as having no GNP support.
        if (report == null) { return null; }

        return new HidGnpIo(transportId, hidChannel, report, logger);
    }
}
