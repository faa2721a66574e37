/*
 * Flattens a matched device into printable values: vendor and product IDs become integers, and a
 * dash stands in for a missing instance id or an unknown firmware version.
 */
using CydaZo.Devices.Matching;
using GNAudio.DeviceApis.UsbDeviceInformation;

namespace CydaZo.View
{
    internal class PrintableDevice
    {
        private const string NoValue = "-";

        public PrintableDevice(MatchingDevice device) :
            this(device.Name, device.VendorId, device.ProductId, device.DeviceInstanceId, device.FirmwareVersion)
        {
        }

        public PrintableDevice(string name, VendorId vid, ProductId pid, DeviceInstanceId deviceInstanceId,
            FirmwareVersion firmwareVersion)
        {
            Name = name;
            Vid = vid.Value;
            Pid = pid.Value;
            DeviceInstanceId = deviceInstanceId.Value ?? NoValue;
            FirmwareVersion = firmwareVersion.IsUnknown ? NoValue : firmwareVersion.ToString();
        }

        public string Name { get; }
        public int Vid { get; }
        public int Pid { get; }
        public string DeviceInstanceId { get; }
        /// <summary>
        /// Virtual, so a subclass can change the firmware version text that is displayed.
        /// </summary>
        public virtual string FirmwareVersion { get; }
    }
}
