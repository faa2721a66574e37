namespace Fenlario.NET.Sdk.DeviceConnector.Protocol.Events
{
    /// <summary>
    /// A HID input report from a connection.
    /// </summary>
    public class EventHidInput : EventBase
    {
        /// <inheritdoc/>
        public override string Event => "hidInput";

        /// <summary>
        /// The transport id of the connection.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The HID usage page of the report.
        /// </summary>
        public int UsagePage { get; set; }

        /// <summary>
        /// The HID usage of the report.
        /// </summary>
        public int Usage { get; set; }

        /// <summary>
        /// The report data.
        /// </summary>
        public byte[] Value { get; set; }
    }
}
