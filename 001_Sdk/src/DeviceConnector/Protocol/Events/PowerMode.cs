using System.Text.Json.Serialization;

namespace Fenlario.NET.Sdk.DeviceConnector.Protocol.Events
{
    /// <summary>
    /// The power mode of the computer; written by name.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter<PowerMode>))]
    public enum PowerMode
    {
        POWER_SUSPEND,
        POWER_RESUME
    }
}
