/*
 * The internal form of one HID input event: transport id, usage page, usage and raw bytes copied
 * from EventHidInput. Its setters are internal, so only this assembly fills it.
 */
using System.Text;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Events;

namespace Fenlario.NET.Sdk.Comm
{
    internal class HidReport
    {
        public TransportId Id { get; internal set; }

        public int UsagePage { get; internal set; }
        public int Usage { get; internal set; }

        public byte[] Values { get; internal set; }

        internal static HidReport Deserialize(EventHidInput inputEvt)
        {
            return new()
            {
                Id = new TransportId(inputEvt.Id),
                UsagePage = inputEvt.UsagePage,
                Usage = inputEvt.Usage,
                Values = inputEvt.Value
            };
        }

        public override string ToString()
        {
            var valuesAsHex = new StringBuilder();
            // Writes each byte as two-digit hex, separated by dashes. For example, {0x0A, 0xFF}
            // gives 0A-FF, and an empty array gives nothing.
            for (var i = 0; i < Values.Length; i++)
            {
                valuesAsHex.Append(Values[i].ToString("X2"));
                if (i != Values.Length - 1) valuesAsHex.Append("-");
            }

            return $"HidReport:\nId: {Id}, UsagePage: {UsagePage}, Usage: {Usage},\nValues: {valuesAsHex}\n";
        }
    }
}
