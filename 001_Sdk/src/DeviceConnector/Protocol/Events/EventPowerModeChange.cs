namespace Fenlario.NET.Sdk.DeviceConnector.Protocol.Events
{
    /// <summary>
    /// Announces that the computer suspends or resumes.
    /// </summary>
    public class EventPowerModeChange : EventBase
    {
        /// <inheritdoc/>
        public override string Event => "powerModeChange";

        /// <summary>
        /// The new power mode.
        /// </summary>
        public PowerMode PowerMode { get; set; }
    }
}
