/*
 * Checks StreamProtocolPort on in-memory text. It reads newline-separated JSON, picks the event
 * type from the "event" tag, and falls back to EventUnknown for tags it does not know. End of
 * input is signalled by OtherEndClosedStreamException, and actions are written with their "action"
 * tag.
 */
using Fenlario.NET.Sdk.DeviceConnector.Protocol;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Actions;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Events;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Port;
using Xunit;

namespace Fenlario.NET.Sdk.Tests;

public class ProtocolPortTests
{
    /// <summary>
    /// The tag name comes from nameof(EventBase.Event), and the fallback factory builds an
    /// EventUnknown from an unmatched tag. When no writer is given, output goes to a StringWriter
    /// that nothing reads.
    /// </summary>
    private static StreamProtocolPort<EventBase, ActionBase> Port(string input, TextWriter output = null) =>
        new(new StringReader(input), output ?? new StringWriter(), nameof(EventBase.Event), tag => new EventUnknown(tag));

    [Fact]
    public async Task ReadsEventsByTagAndWritesActionsWithTheirTag()
    {
        var output = new StringWriter();
        var port = Port("{\"event\":\"detach\",\"id\":\"usb-1\"}\n{\"event\":\"brandNew\"}\n", output);

        var detach = Assert.IsType<EventDetach>(await port.Read());
        Assert.Equal("usb-1", detach.Id);
        Assert.Equal("brandNew", Assert.IsType<EventUnknown>(await port.Read()).Event);
        await Assert.ThrowsAsync<OtherEndClosedStreamException>(() => port.Read());

        await port.Write(new ActionRequestGnpLock { Id = "usb-1", Token = "t" });
        Assert.Contains("\"action\":\"requestGnpLock\"", output.ToString());
    }

    [Fact]
    public async Task LineWithoutTagCarriesItsJson()
    {
        // A line without the tag fails, and the exception keeps that line, minus its newline, in
        // JsonString.
        var exception = await Assert.ThrowsAsync<MissingMessageTagException>(() => Port("{\"id\":\"x\"}\n").Read());

        Assert.Equal("{\"id\":\"x\"}", exception.JsonString);
    }
}
