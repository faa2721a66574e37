/*
 * Optional path and arguments for the device connector; both are null unless configured.
 */
namespace Fenlario.NET.Sdk.Configuration
{
    internal class DeviceConnectorConfiguration
    {
        public string? Path { get; set; }
        public string? Arguments { get; set; }
    }
}
