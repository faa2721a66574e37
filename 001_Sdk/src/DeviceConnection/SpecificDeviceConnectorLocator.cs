/*
 * Builds launch info from user configuration instead of the bundled executables, expanding
 * environment variables such as %HOME% in the path and the arguments.
 */
using Fenlario.NET.Sdk.Configuration;
using Fenlario.NET.Sdk.Core;

using System;

namespace Fenlario.NET.Sdk.DeviceConnection
{
    internal class SpecificDeviceConnectorLocator : IDeviceConnectorLocator
    {
        private readonly DeviceConnectorConfiguration config;

        public SpecificDeviceConnectorLocator(DeviceConnectorConfiguration config)
        {
            this.config = config;
        }

        public DeviceConnectorInfo GetDeviceConnectorInfo()
        {
            // Unlike the OS locator, this does no existence check, so a bad path only shows up
            // when the factory starts the process. Null or blank arguments become an empty string.
            return new DeviceConnectorInfo(
                Environment.ExpandEnvironmentVariables(this.config.Path),
                // This is expected to be false as this is the custom journey.
                false,
                string.IsNullOrWhiteSpace(this.config.Arguments)
                ? string.Empty
                : Environment.ExpandEnvironmentVariables(this.config.Arguments)
                );
        }
    }
}
