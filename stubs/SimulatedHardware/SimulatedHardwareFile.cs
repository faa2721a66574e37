// Part of the PanaCastAPI and BluecorePsKeyApi stand-ins (Altia's camera SDK, the CSR PS-key library), compiled
// into both: finds the simulated-hardware file of the Fenlario Device Connector stand-in and edits its devices.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimulatedHardware
{
    /// <summary>
    /// The simulated-hardware file: <c>DeviceConnector.Arguments</c> of <c>fenlario.config.json</c> beside this
    /// assembly, else <c>simulated-hardware.json</c> beside it. The Device Connector stand-in writes the same file,
    /// so only the fields that are edited change.
    /// </summary>
    internal static class SimulatedHardwareFile
    {
        private static readonly object Sync = new();
        private static readonly JsonSerializerOptions WriteOptions = new() { WriteIndented = true };

        /// <summary>
        /// Passes the file's <c>devices</c> to <paramref name="edit"/> and writes the file back if it changed them.
        /// A missing file has no devices.
        /// </summary>
        public static T Edit<T>(Func<JsonArray, T> edit)
        {
            lock (Sync)
            {
                var path = Locate();
                if (!File.Exists(path))
                {
                    return edit(new JsonArray());
                }

                var hardware = JsonNode.Parse(File.ReadAllText(path));
                var before = hardware.ToJsonString();
                var result = edit(hardware["devices"]?.AsArray() ?? new JsonArray());
                if (hardware.ToJsonString() != before)
                {
                    File.WriteAllText(path, hardware.ToJsonString(WriteOptions));
                }

                return result;
            }
        }

        private static string Locate()
        {
            var config = Path.Combine(AppContext.BaseDirectory, "fenlario.config.json");
            if (File.Exists(config))
            {
                var options = new JsonNodeOptions { PropertyNameCaseInsensitive = true };
                var arguments = (string)JsonNode.Parse(File.ReadAllText(config), options)?["DeviceConnector"]?["Arguments"];
                if (!string.IsNullOrWhiteSpace(arguments))
                {
                    return Path.Combine(AppContext.BaseDirectory, Environment.ExpandEnvironmentVariables(arguments));
                }
            }

            return Path.Combine(AppContext.BaseDirectory, "simulated-hardware.json");
        }
    }
}
