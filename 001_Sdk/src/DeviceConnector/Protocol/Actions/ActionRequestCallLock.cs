namespace Fenlario.NET.Sdk.DeviceConnector.Protocol.Actions
{
    /// <summary>
    /// Asks for the call lock of a connection; answered by an <c>EventResponseCallLock</c> for the same transport id.
    /// </summary>
    public class ActionRequestCallLock : ActionBase
    {
        /// <summary>
        /// Instance constructor.
        /// </summary>
        /// <param name="transportId">The transport id of the connection.</param>
        public ActionRequestCallLock(string transportId)
        {
            this.TransportId = transportId;
        }

        /// <inheritdoc/>
        public override string Action => "requestCallLock";

        /// <summary>
        /// The transport id of the connection.
        /// </summary>
        public string TransportId { get; }
    }
}
