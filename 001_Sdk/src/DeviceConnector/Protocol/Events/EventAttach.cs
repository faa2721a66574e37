using System.Collections.Generic;

namespace Fenlario.NET.Sdk.DeviceConnector.Protocol.Events
{
    /// <summary>
    /// Announces a new USB connection.
    /// </summary>
    public class EventAttach : EventBase
    {
        /// <inheritdoc/>
        public override string Event => "attach";

        /// <summary>
        /// The transport id of the connection.
        /// </summary>
        public string TransportId { get; set; }

        /// <summary>
        /// The USB vendor id.
        /// </summary>
        public int Vid { get; set; }

        /// <summary>
        /// The USB product id.
        /// </summary>
        public int Pid { get; set; }

        /// <summary>
        /// The product name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The USB serial number.
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// The HID usages the connection supports.
        /// </summary>
        public IEnumerable<HidUsage> Descriptor { get; set; }
    }
}
