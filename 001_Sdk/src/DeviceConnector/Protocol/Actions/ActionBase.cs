namespace Fenlario.NET.Sdk.DeviceConnector.Protocol.Actions
{
    /// <summary>
    /// A message from the SDK to the Fenlario Device Connector.
    /// </summary>
    public abstract class ActionBase
    {
        /// <summary>
        /// The message tag, which selects the concrete action class; written as <c>action</c>.
        /// </summary>
        public abstract string Action { get; }
    }
}
