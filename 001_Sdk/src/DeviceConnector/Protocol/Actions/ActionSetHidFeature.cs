namespace Fenlario.NET.Sdk.DeviceConnector.Protocol.Actions
{
    /// <summary>
    /// Sets the value of a HID feature report.
    /// </summary>
    public class ActionSetHidFeature : ActionBase
    {
        /// <inheritdoc/>
        public override string Action => "setHidFeature";

        /// <summary>
        /// The transport id of the connection.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The HID usage page of the feature.
        /// </summary>
        public int UsagePage { get; set; }

        /// <summary>
        /// The HID usage of the feature.
        /// </summary>
        public int Usage { get; set; }

        /// <summary>
        /// The new value.
        /// </summary>
        public byte Value { get; set; }
    }
}
