namespace Fenlario.NET.Sdk.DeviceConnector.Protocol.Events
{
    /// <summary>
    /// Grants the GNP lock asked for by an <c>ActionRequestGnpLock</c>.
    /// </summary>
    public class EventResponseGnpLock : EventBase
    {
        /// <inheritdoc/>
        public override string Event => "responseGnpLock";

        /// <summary>
        /// The token of the request.
        /// </summary>
        public string Token { get; set; }
    }
}
