/*
 * Prints a table of the devices described in the DeviceInfo file, with name, product id in hex and
 * decimal, and the firmware update protocol ids. The repository is copied to an array and rendered
 * by TablePrinter using the column setup in Invoke.
 */
using System.Linq;
using System.Text;
using GNAudio.CommandLineParser;
using GNAudio.CommandLineParser.ParameterAttributes;
using GNAudio.FirmwareUpdate.DeviceFirmwareUpdateInfo;
using CydaZo.Configuration;
using CydaZo.View;

namespace CydaZo.Commands
{
    [CommandInfo("List Supported Devices")]
    public class ListDevicesCommand : Command<ExitCode, DeviceListSettings>
    {
        private readonly IDeviceFwuInfoRepository deviceInfo;

        public ListDevicesCommand(IDeviceFwuInfoRepository deviceInfo)
        {
            this.deviceInfo = deviceInfo;
        }

        public override ExitCode Invoke(DeviceListSettings settings)
        {
            // Each column pairs a header with a function that turns a Device into the cell value,
            // and TablePrinter calls these per row.
            var columnConfiguration = new ColumnConfiguration<Device>
            {
                {"Name", d => d.Name},
                {"PID (hex)", d => d.ProductId.Value.ToString("X4")},
                {"PID (dec)", d => d.ProductId},
                {"FWU protocol id", PrintProtocolIds}
            };

            var tablePrinter = new TablePrinter();
            // ToArray enumerates the repository once so the printer works on a fixed set of
            // devices.
            System.Console.WriteLine(tablePrinter.PrintTable(deviceInfo.ToArray(), columnConfiguration));
            return ExitCode.Success;
        }

        /// <summary>
        /// The main protocol id comes first, then each alternative after a comma, so ids 3, 5 and 7
        /// print as "3, 5, 7".
        /// </summary>
        private static string PrintProtocolIds(Device d)
        {
            var sb = new StringBuilder();
            sb.Append(d.Protocol.Id);

            foreach (var devAlternativeProtocol in d.AlternativeProtocols)
            {
                sb.Append($", {devAlternativeProtocol.Id}");
            }

            return sb.ToString();
        }
    }

    /// <summary>
    /// Unlike the other settings types, this one has no logging or device identification group,
    /// only the switch and the DeviceInfo.xml path.
    /// </summary>
    public class DeviceListSettings : GNAudio.DeviceApis.FirmwareUpdate.Facade.FirmwareUpdateInfo.IDeviceInfoConfiguration
    {
        [Switch("listdevices")]
        [Required]
        public bool ListDevices { get; set; }

        [Parameter("x", Description = "List the devices in the specified DeviceInfo.xml file")]
        public string DeviceInfoXmlFilename { get; set; } = System.IO.Path.Combine(
            System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) ??
            string.Empty,
            "DeviceInfo.xml");
    }
}
