namespace Fenlario.NET.Sdk.DeviceConnector.Protocol.Actions
{
    /// <summary>
    /// Releases the call lock of a connection.
    /// </summary>
    public class ActionReleaseCallLock : ActionBase
    {
        /// <summary>
        /// Instance constructor.
        /// </summary>
        /// <param name="transportId">The transport id of the connection.</param>
        public ActionReleaseCallLock(string transportId)
        {
            this.TransportId = transportId;
        }

        /// <inheritdoc/>
        public override string Action => "releaseCallLock";

        /// <summary>
        /// The transport id of the connection.
        /// </summary>
        public string TransportId { get; }
    }
}
