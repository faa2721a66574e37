/*
 * Serializes device records as indented JSON with camelCase property names. A single device is
 * wrapped in a one-element array, so both overloads produce a JSON array.
 */
using System.Collections.Generic;
using System.Text.Json;

namespace CydaZo.Output
{
    public class JsonDeviceInfoFormatter : IDeviceInfoFormatter
    {
        public string Format(DeviceInfo device)
        {
            return Format(new[] {device});
        }

        public string Format(IEnumerable<DeviceInfo> devices)
        {
            return JsonSerializer.Serialize(devices, SerializeOptions);
        }

        private static readonly JsonSerializerOptions SerializeOptions = new JsonSerializerOptions
        {
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            WriteIndented = true
        };
    }
}
