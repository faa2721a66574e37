namespace Fenlario.NET.Sdk.DeviceConnector.Protocol.Actions
{
    /// <summary>
    /// Sends a HID output report to a connection.
    /// </summary>
    public class ActionHidOutput : ActionBase
    {
        /// <inheritdoc/>
        public override string Action => "hidOutput";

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
