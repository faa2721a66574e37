namespace Fenlario.NET.Sdk.DeviceConnector.Protocol.Events
{
    /// <summary>
    /// Tells whether this softphone has the focus in Fenlario Direct.
    /// </summary>
    public class EventSoftphoneInFocus : EventBase
    {
        /// <inheritdoc/>
        public override string Event => "softphoneInFocus";

        /// <summary>
        /// Whether this softphone has the focus.
        /// </summary>
        public bool InFocus { get; set; }
    }
}
