namespace Fenlario.NET.Sdk.DeviceConnector.Protocol.Actions
{
    /// <summary>
    /// Asks for the value of a HID feature report; answered by an <c>EventResponseHidFeature</c> with the same token.
    /// </summary>
    public class ActionRequestHidFeature : ActionBase
    {
        /// <inheritdoc/>
        public override string Action => "requestHidFeature";

        /// <summary>
        /// The transport id of the connection.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Matches the answer to this request.
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// The HID usage page of the feature.
        /// </summary>
        public int UsagePage { get; set; }

        /// <summary>
        /// The HID usage of the feature.
        /// </summary>
        public int Usage { get; set; }
    }
}
