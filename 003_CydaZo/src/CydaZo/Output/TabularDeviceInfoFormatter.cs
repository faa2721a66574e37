/*
 * Renders devices as a fixed-width text table. One pass per column finds the longest value,
 * counting the header label, and then a header line and one line per device are padded to those
 * widths and joined with three spaces. Protocol IDs appear as their integer values separated by
 * commas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using GNAudio.DeviceApis.FirmwareUpdate;

namespace CydaZo.Output
{
    public class TabularDeviceInfoFormatter : IDeviceInfoFormatter
    {
        private const string Spacing = "   ";

        private static readonly string[] DeviceInfoHeader =
            {"Name", "Serial Number", "Firmware Version", "Protocol ID"};

        public string Format(IEnumerable<DeviceInfo> devices)
        {
            // Materializes the input once because it is enumerated four times for widths and again
            // for the rows; a lazy source would otherwise be re-evaluated on each pass.
            devices = devices.ToArray();
            var nameWidth = MaxLength(devices, d => d.Name, DeviceInfoHeader[0]);
            var serialNumberWidth = MaxLength(devices, d => d.SerialNumber, DeviceInfoHeader[1]);
            var firmwareVersionWidth = MaxLength(devices, d => d.FirmwareVersion, DeviceInfoHeader[2]);
            // Example: a device whose protocol IDs have integer values 1 and 3 prints as "1,3" (3
            // chars), so this column stays at the 11-char width of "Protocol ID".
            var protocolIdsWidth = MaxLength(devices, d => FormatProtocolIds(d.FirmwareUpdateProtocolIds), DeviceInfoHeader[3]);

            var builder = new StringBuilder();

            builder.AppendLine(DeviceInfoHeader[0].PadRight(nameWidth) + Spacing
                               + DeviceInfoHeader[1].PadRight(serialNumberWidth) + Spacing
                               + DeviceInfoHeader[2].PadRight(firmwareVersionWidth) + Spacing
                               + DeviceInfoHeader[3].PadRight(protocolIdsWidth));
            foreach (var device in devices)
            {
                builder.AppendLine(device.Name.PadRight(nameWidth) + Spacing
                                   + device.SerialNumber.PadRight(serialNumberWidth) + Spacing
                                   + device.FirmwareVersion.PadRight(firmwareVersionWidth) + Spacing
                                   + FormatProtocolIds(device.FirmwareUpdateProtocolIds).PadRight(protocolIdsWidth));
            }

            return builder.ToString();
        }

        private string FormatProtocolIds(IEnumerable<FirmwareUpdateProtocolId> protocolIds)
        {
            return string.Join(",", protocolIds.Select(p => (int) p));
        }

        private int MaxLength(IEnumerable<DeviceInfo> devices, Func<DeviceInfo, string> selector,
            string headerLabel)
        {
            // Starting from the header length means an empty device list still yields the header
            // width, so the header row alone prints correctly.
            var result = headerLabel.Length;
            foreach (var device in devices)
            {
                var value = selector(device);
                result = Math.Max(result, value.Length);
                result = Math.Max(result, headerLabel.Length);
            }

            return result;
        }
    }
}
