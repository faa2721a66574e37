// Stand-in for the Fenlario Device Connector: the simulated-hardware file it reads and writes back.
using System.Text.Json;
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

        public void Save(string path) => File.WriteAllText(path, JsonSerializer.Serialize(this, Options));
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
