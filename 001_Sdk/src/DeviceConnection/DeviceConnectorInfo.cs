/*
 * Holds the executable path, launch arguments and stderr mode the factory uses to start the Device
 * Connector. Arguments default to empty and can be changed within the assembly after creation.
 */
namespace Fenlario.NET.Sdk.DeviceConnection
{
    internal class DeviceConnectorInfo
    {
        public DeviceConnectorInfo(string path, bool stdErrIsDebug, string arguments = "")
        {
            this.Path = path;
            this.StdErrIsDebug = stdErrIsDebug;
            this.Arguments = arguments;
        }

        public string Path { get; }

        public bool StdErrIsDebug { get; }

        public string Arguments { get; internal set; }
    }
}
