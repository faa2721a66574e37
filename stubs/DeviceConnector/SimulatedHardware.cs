// Stand-in for the Fenlario Device Connector: the simulated-hardware file it reads and writes back.
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Events;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.DeviceConnector.Stub
{
    /// <summary>
    /// The attached devices, as described in the simulated-hardware file.
    /// </summary>
    internal class SimulatedHardware
    {
        private static readonly JsonSerializerOptions Options = new()
        {
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            WriteIndented = true,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            Converters = { new JsonStringEnumConverter() }
        };

        public string Version { get; set; } = "1.0.0";
        public bool FenlarioDirectInstalled { get; set; }
        public List<SimulatedDevice> Devices { get; set; } = new();

        public static SimulatedHardware Load(string path) =>
            JsonSerializer.Deserialize<SimulatedHardware>(File.ReadAllText(path), Options);

        /// <summary>
        /// Writes the device's entry back to the file, leaving the entries other programs edit as they are.
        /// </summary>
        public static void Save(string path, SimulatedDevice device)
        {
            lock (Options)
            {
                var file = JsonNode.Parse(File.ReadAllText(path))!;
                var devices = file["devices"]!.AsArray();
                var index = devices.Select((d, i) => (d, i)).First(x => (string)x.d!["transportId"] == device.TransportId).i;
                devices[index] = JsonSerializer.SerializeToNode(device, Options);
                File.WriteAllText(path, file.ToJsonString(Options));
            }
        }
    }

    /// <summary>
    /// One USB device. A device with GNP nodes speaks GNP over HID usage 0xFF00/0x0001; the first node answers
    /// on the USB connection, the others are headsets behind a dongle.
    /// </summary>
    internal class SimulatedDevice
    {
        public string TransportId { get; set; }
        public int Vid { get; set; }
        public int Pid { get; set; }
        public string Name { get; set; }
        public string SerialNumber { get; set; }
        public int ReportSize { get; set; } = 63;
        public List<HidUsage> Usages { get; set; } = new();
        public Dictionary<string, int> Features { get; set; } = new();
        public List<GnpNode> Nodes { get; set; } = new();

        /// <summary>
        /// Attached in firmware-update mode (with the first node's DFU PID), waiting for a firmware image.
        /// </summary>
        public bool FirmwareUpdateMode { get; set; }

        /// <summary>
        /// The device whose entry is written back in place of this one (a hub attached on its own in firmware-update mode).
        /// </summary>
        [JsonIgnore]
        public SimulatedDevice Owner { get; set; }

        /// <summary>
        /// Fields other programs keep in the entry (the PanaCast camera's), written back unchanged.
        /// </summary>
        [JsonExtensionData]
        public Dictionary<string, JsonElement> Other { get; set; }
    }

    /// <summary>
    /// One GNP node of a device (the headset, the dongle's base, a headset behind the dongle).
    /// </summary>
    internal class GnpNode
    {
        public GnpAddress Address { get; set; }
        public DeviceType Type { get; set; }
        public string SerialNumber { get; set; }
        public int Pid { get; set; }
        public string Name { get; set; }
        public string FirmwareVersion { get; set; }
        public byte Variant { get; set; }
        public bool CanReboot { get; set; } = true;
        public bool Busy { get; set; }
        public List<byte> Softphones { get; set; } = new();
        public byte PreferredSoftphone { get; set; }
        public int DfuPid { get; set; }
        public List<byte> Protocols { get; set; } = new();
        public bool CameraBusy { get; set; }

        /// <summary>
        /// Battery levels in percent and whether the headset is docked; absent on a device without them.
        /// </summary>
        public byte? Battery { get; set; }
        public byte? ChargingCaseBattery { get; set; }
        public bool? Docked { get; set; }

        /// <summary>
        /// Setting values, read and written with GNP command Setting and the setting's subcommand.
        /// </summary>
        public Dictionary<GnpSubCommand, byte> Settings { get; set; } = new();

        /// <summary>
        /// Settings that are written only in config mode.
        /// </summary>
        public List<GnpSubCommand> ConfigModeSettings { get; set; } = new();

        /// <summary>
        /// Settings whose changes are also sent as a HID input report on the usage ("usagePage:usage").
        /// </summary>
        public Dictionary<GnpSubCommand, string> HidInputs { get; set; } = new();
    }
}
