namespace Fenlario.NET.Sdk.DeviceConnector.Protocol.Events
{
    /// <summary>
    /// Sent once the Fenlario Device Connector is ready to serve the SDK.
    /// </summary>
    public class EventReady : EventBase
    {
        /// <inheritdoc/>
        public override string Event => "ready";

        /// <summary>
        /// The version of the Fenlario Device Connector.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Whether Fenlario Direct is installed.
        /// </summary>
        public bool FenlarioDirectInstalled { get; set; }
    }
}
