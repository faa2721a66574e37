/*
 * Prints a table of the supported USB devices attached now, with name, vendor and product ids in
 * hex, instance id and firmware version. ListAttachedDevices lazily flattens the repository's
 * devices, giving every member of a DeviceGroup its own row, and Invoke copies those rows into a
 * list before choosing between a notice and a TablePrinter table. Errors are printed and logged
 * inside Invoke.
 */
using System;
using System.Collections.Generic;
using GNAudio.CommandLineParser;
using GNAudio.CommandLineParser.ParameterAttributes;
using CydaZo.Configuration;
using CydaZo.Devices.Matching;
using CydaZo.View;
using Microsoft.Extensions.Logging;

namespace CydaZo.Commands
{
    [CommandInfo("List Attached Supported Devices", Description = "Get a list of all USB devices attached to the system.")]
    public class ListAttachedDevicesCommand : Command<ExitCode, AttachedDeviceListSettings>
    {
        private readonly IMatchingDeviceRepository deviceRepository;
        private readonly ILogger logger;

        public ListAttachedDevicesCommand(ILogger logger, IMatchingDeviceRepository deviceRepository)
        {
            this.deviceRepository = deviceRepository;
            this.logger = logger;
        }

        public override ExitCode Invoke(AttachedDeviceListSettings settings)
        {
            try
            {

                // X4 gives four upper-case hex digits with zero padding, so a vendor id of 1151
                // prints as "047F".
                var columnConfiguration = new ColumnConfiguration<PrintableDevice>
                {
                    {"Name", d => d.Name},
                    {"VID (hex)", d => d.Vid.ToString("X4")},
                    {"PID (hex)", d => d.Pid.ToString("X4")},
                    {"Device Instance Id", d => d.DeviceInstanceId},
                    {"FW", d => d.FirmwareVersion}
                };

                // Copying into a list runs the lazy iterator here, inside the try, so exceptions
                // from reading devices are caught below and the count is known before printing.
                var printableDevices = new List<PrintableDevice>(ListAttachedDevices());
                if (printableDevices.Count == 0)
                {
                    Console.WriteLine("No supported devices attached");
                }
                else
                {
                    var printer = new TablePrinter();
                    Console.WriteLine(printer.PrintTable(printableDevices, columnConfiguration));
                }


            }
            catch (Exception e)
            {
                Console.WriteLine("An unexpected error occurred");
                logger.LogError(e, "An unexpected error occurred: " + e.Message);
            }

            return ExitCode.Success;
        }

        /// <summary>
        /// Being an iterator, this does no work until enumerated, and each repository device is
        /// visited once per enumeration.
        /// </summary>
        private IEnumerable<PrintableDevice> ListAttachedDevices()
        {
            var devices = deviceRepository.GetAvailableDevices();

            foreach (var device in devices)
            {
                // A group contributes one row per sub-device, all labelled with the name of the
                // first sub-device whose name is not null; rows before that one carry a null name.
                // For sub-devices named "Headset" and "Dongle", both rows read "Headset".
                if (device is DeviceGroup deviceGroup)
                {
                    string name = null;
                    foreach (var subDevice in deviceGroup)
                    {
                        if (name == null)
                        {
                            name = subDevice.Name;
                        }

                        yield return new PrintableDevice(name, subDevice.VendorId, subDevice.ProductId, subDevice.DeviceInstanceId, subDevice.FirmwareVersion);
                    }

                    name = null;
                }
                else
                {
                    // A device outside any group becomes one row built from the device itself.
                    yield return new PrintableDevice(device);
                }
            }
        }
    }

    /// <summary>
    /// This settings type has no device identification group, because the command lists every
    /// attached supported device rather than filtering by a query.
    /// </summary>
    public class AttachedDeviceListSettings : ILogConfiguration, GNAudio.DeviceApis.FirmwareUpdate.Facade.FirmwareUpdateInfo.IDeviceInfoConfiguration
    {
        [Switch("listattacheddevices", "attached")]
        [Required]
        public bool ListAttachedDevices { get; set; }

        [ParameterGroup(Description = "Logging")]
        public LogSettings LogSettings { get; set; }

        [Parameter("x", Description = "List the attached devices that match an entry in the specified DeviceInfo.xml file")]
        public string DeviceInfoXmlFilename { get; set; } = System.IO.Path.Combine(
            System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) ??
            string.Empty,
            "DeviceInfo.xml");
    }
}
