namespace Fenlario.NET.Sdk.DeviceConnector.Protocol.Events
{
    /// <summary>
    /// Answers an <c>ActionRequestHidFeature</c>.
    /// </summary>
    public class EventResponseHidFeature : EventBase
    {
        /// <inheritdoc/>
        public override string Event => "responseHidFeature";

        /// <summary>
        /// The token of the request.
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// The value of the feature.
        /// </summary>
        public int Value { get; set; }
    }
}
