/*
 * Chooses the bundled Device Connector executable for the current operating system from a folder
 * next to the SDK assembly. It fails with InitException when the OS is unsupported or the file is
 * missing.
 */
using System.Runtime.InteropServices;
using System.Reflection;
using System.IO;

using Fenlario.NET.Sdk.Core;

namespace Fenlario.NET.Sdk.DeviceConnection
{
    internal class OsDeviceConnectorLocator : IDeviceConnectorLocator
    {
        /// <summary>
        /// Computed once, when the type is first used, from the directory of the assembly
        /// containing this code. For example, an assembly in /app/bin gives
        /// /app/bin/Fenlario.Utilities/DeviceConnector.
        /// </summary>
        private static readonly string ConsoleAppsFolder = Path.Combine(
            Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
            "Fenlario.Utilities",
            "DeviceConnector");
        public DeviceConnectorInfo GetDeviceConnectorInfo()
        {
            var info = GetOsSpecificDeviceConnector();

            // Only existence is checked here; whether the file can actually run is found out when
            // the factory starts it.
            if (File.Exists(info.Path))
            {
                return info;
            }
            else
            {
                throw new InitException($"The Fenlario Device Connector was not found in {info.Path}. Make sure your build copies the executable correctly.");
            }
        }

        private static DeviceConnectorInfo GetOsSpecificDeviceConnector()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                // Linux is the only platform whose connector is marked as writing debug output to
                // stderr.
                return new DeviceConnectorInfo(Path.Combine(ConsoleAppsFolder, "linux", "fenlario-device-connector"), true);
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return new DeviceConnectorInfo(Path.Combine(ConsoleAppsFolder, "darwin", "fenlario-device-connector"), false);
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return new DeviceConnectorInfo(Path.Combine(ConsoleAppsFolder, "win32", "fenlario-device-connector.exe"), false);
            }
            else
            {
                throw new InitException("Unsupported OS");
            }
        }
    }
}
