// Stand-in for the CSR BlueCore PS-key library: the BlueCore chip is the Fenlario device (vid 2830) of the
// simulated-hardware file that is in firmware-update mode ("firmwareUpdateMode": true); its USB serial number
// and that of its first node are the serial-number PS key.
using System.Text.Json.Nodes;
using SimulatedHardware;

namespace BluecorePsKeyApi
{
    /// <summary>
    /// Writes PS keys of a CSR BlueCore device in firmware-update mode.
    /// </summary>
    public class PsKeyApi
    {
        private const int FenlarioVendorId = 2830;

        /// <summary>
        /// Appends <paramref name="appendix"/> to the serial number; the device then leaves firmware-update mode
        /// and comes back in normal mode when it is attached next.
        /// </summary>
        public ReturnCode UpdateSerialNumber(string appendix)
        {
            return SimulatedHardwareFile.Edit(devices =>
            {
                var device = devices.FirstOrDefault(d => (int?)d["vid"] == FenlarioVendorId && (bool?)d["firmwareUpdateMode"] == true);
                if (device == null)
                {
                    return ReturnCode.NoDeviceFound;
                }

                device["serialNumber"] = (string)device["serialNumber"] + appendix;
                if (device["nodes"]?.AsArray().FirstOrDefault() is JsonNode node)
                {
                    node["serialNumber"] = (string)node["serialNumber"] + appendix;
                }

                device["firmwareUpdateMode"] = false;
                return ReturnCode.Success;
            });
        }
    }
}
