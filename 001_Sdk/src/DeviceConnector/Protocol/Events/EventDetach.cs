namespace Fenlario.NET.Sdk.DeviceConnector.Protocol.Events
{
    /// <summary>
    /// Announces that a USB connection is gone.
    /// </summary>
    public class EventDetach : EventBase
    {
        /// <inheritdoc/>
        public override string Event => "detach";

        /// <summary>
        /// The transport id of the connection.
        /// </summary>
        public string Id { get; set; }
    }
}
