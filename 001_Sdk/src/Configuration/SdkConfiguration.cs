/*
 * Root of the configuration file. Each section starts non-null, so a section missing from the JSON
 * keeps its defaults.
 */
namespace Fenlario.NET.Sdk.Configuration
{
    internal class SdkConfiguration
    {
        public TransportLoggingConfiguration TransportLogging { get; set; } = new();
        public DeviceConnectorConfiguration DeviceConnector { get; set; } = new();
        public GnpConfiguration Gnp { get; set; } = new();
    }
}
