/*
 * Holds the four values the output formatters print for one device. They are either given directly
 * or taken from a matched device, whose serial number and firmware version are turned into text
 * with ToString.
 */
using System.Collections.Generic;
using System.Linq;
using GNAudio.DeviceApis.FirmwareUpdate;
using CydaZo.Devices.Matching;

namespace CydaZo.Output
{
    public class DeviceInfo
    {
        public DeviceInfo(string name, string serialNumber, string firmwareVersion,
            IEnumerable<FirmwareUpdateProtocolId> protocolIds)
        {
            Name = name;
            SerialNumber = serialNumber;
            FirmwareVersion = firmwareVersion;
            // ToArray enumerates the protocol sequence once and keeps its own array, so a lazy
            // query is not re-run on each read.
            FirmwareUpdateProtocolIds = protocolIds.ToArray();
        }

        public DeviceInfo(MatchingDevice device) : this(device.Name,
            device.SerialNumber.ToString(), device.FirmwareVersion.ToString(), device.FirmwareUpdateProtocolIds)
        {
        }

        public string Name { get; }
        public string SerialNumber { get; }
        public string FirmwareVersion { get; }

        public IReadOnlyList<FirmwareUpdateProtocolId> FirmwareUpdateProtocolIds { get; }
    }
}
