namespace Fenlario.NET.Sdk.DeviceConnector.Protocol.Events
{
    /// <summary>
    /// Stands for an event whose tag no event class carries.
    /// </summary>
    public class EventUnknown : EventBase
    {
        /// <summary>
        /// Instance constructor.
        /// </summary>
        /// <param name="event">The tag that was read.</param>
        public EventUnknown(string @event)
        {
            this.Event = @event;
        }

        /// <inheritdoc/>
        public override string Event { get; }
    }
}
