namespace Fenlario.NET.Sdk.DeviceConnector.Protocol.Actions
{
    /// <summary>
    /// Asks for the GNP lock of a connection; granted by an <c>EventResponseGnpLock</c> with the same token.
    /// </summary>
    public class ActionRequestGnpLock : ActionBase
    {
        /// <inheritdoc/>
        public override string Action => "requestGnpLock";

        /// <summary>
        /// The transport id of the connection.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Identifies the lock holder.
        /// </summary>
        public string Token { get; set; }
    }
}
