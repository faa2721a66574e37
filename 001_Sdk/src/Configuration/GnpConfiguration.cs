/*
 * GNP settings; SourceAddress is parsed from JSON by GnpAddressConverter.
 */
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.Configuration
{
    internal class GnpConfiguration
    {
        public GnpAddress SourceAddress { get; set; }
    }
}
