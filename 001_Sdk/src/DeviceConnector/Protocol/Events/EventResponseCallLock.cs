namespace Fenlario.NET.Sdk.DeviceConnector.Protocol.Events
{
    /// <summary>
    /// Answers an <c>ActionRequestCallLock</c>.
    /// </summary>
    public class EventResponseCallLock : EventBase
    {
        /// <inheritdoc/>
        public override string Event => "responseCallLock";

        /// <summary>
        /// The transport id of the connection.
        /// </summary>
        public string TransportId { get; set; }

        /// <summary>
        /// Whether the call lock was granted.
        /// </summary>
        public bool Acquired { get; set; }
    }
}
