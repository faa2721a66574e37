using System.Text.Json.Serialization;
using Fenlario.NET.Sdk.Comm;

namespace Fenlario.NET.Sdk.DeviceConnector.Protocol.Events
{
    /// <summary>
    /// One HID usage of a connection's descriptor, as sent in an <see cref="EventAttach"/>.
    /// </summary>
    public class HidUsage
    {
        /// <summary>
        /// The HID usage page.
        /// </summary>
        public int UsagePage { get; set; }

        /// <summary>
        /// The HID usage.
        /// </summary>
        public int Usage { get; set; }

        /// <summary>
        /// The report kind; written by name.
        /// </summary>
        [JsonConverter(typeof(JsonStringEnumConverter<ReportType>))]
        public ReportType ReportType { get; set; }

        /// <summary>
        /// Whether the value is absolute or relative; written by name.
        /// </summary>
        [JsonConverter(typeof(JsonStringEnumConverter<HidValueType>))]
        public HidValueType HidValueType { get; set; }

        /// <summary>
        /// The report size in bytes.
        /// </summary>
        public int ReportSize { get; set; }
    }
}
