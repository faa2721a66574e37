namespace Fenlario.NET.Sdk.DeviceConnector.Protocol.Events
{
    /// <summary>
    /// A message from the Fenlario Device Connector to the SDK.
    /// </summary>
    public abstract class EventBase
    {
        /// <summary>
        /// The message tag, which selects the concrete event class; written as <c>event</c>.
        /// </summary>
        public abstract string Event { get; }
    }
}
