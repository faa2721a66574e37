/*
 * An immutable HID report that holds a transport id, a resolved Usage and the raw data bytes.
 * Deserialize builds one straight from an EventHidInput, and ToString prints the data as hex for
 * logging.
 */
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Events;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Comm.Hid
{
    public class Report : IReport
    {
        public Report(TransportId transportId, Usage usage, byte[] data)
        {
            TransportId = transportId;
            Usage = usage;
            Data = data;
        }

        internal static Report Deserialize(EventHidInput inputEvt) => new(new TransportId(inputEvt.Id), Usage.Get(inputEvt.UsagePage, inputEvt.Usage), inputEvt.Value);

        public TransportId TransportId { get; }

        public Usage Usage { get; }

        public byte[] Data { get; }

        public override string ToString()
        {
            return $"HID Report for {TransportId}: {Usage} = {Data.ToHex()}";
        }
    }
}
