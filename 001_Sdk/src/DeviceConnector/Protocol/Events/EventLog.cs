namespace Fenlario.NET.Sdk.DeviceConnector.Protocol.Events
{
    /// <summary>
    /// A log line of the Fenlario Device Connector.
    /// </summary>
    public class EventLog : EventBase
    {
        /// <inheritdoc/>
        public override string Event => "log";

        /// <summary>
        /// The log level, a <c>LogLevel</c> name.
        /// </summary>
        public string Level { get; set; }

        /// <summary>
        /// The log text.
        /// </summary>
        public string Message { get; set; }
    }
}
