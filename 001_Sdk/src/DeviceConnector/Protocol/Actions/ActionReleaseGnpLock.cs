namespace Fenlario.NET.Sdk.DeviceConnector.Protocol.Actions
{
    /// <summary>
    /// Releases the GNP lock of a connection.
    /// </summary>
    public class ActionReleaseGnpLock : ActionBase
    {
        /// <inheritdoc/>
        public override string Action => "releaseGnpLock";

        /// <summary>
        /// The transport id of the connection.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The token the lock was granted with.
        /// </summary>
        public string Token { get; set; }
    }
}
