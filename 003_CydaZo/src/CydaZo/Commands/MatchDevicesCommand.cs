/*
 * Prints the name of every device the command-line query matches, one per line, or a notice when
 * none match. Invoke gets all matches once from the matcher and writes them out; matching errors
 * print their message, and other exceptions are printed generically and logged, with both mapped
 * to an exit code by ExitCodeExceptionMapping. DeviceMatchSettings supplies the switch, device
 * identification and logging groups, and the DeviceInfo.xml path.
 */
using System;
using System.Linq;
using GNAudio.CommandLineParser;
using GNAudio.CommandLineParser.ParameterAttributes;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation;
using GNAudio.FirmwareUpdate.DeviceFirmwareUpdateInfo;
using CydaZo.Configuration;
using CydaZo.Matching;
using Microsoft.Extensions.Logging;

namespace CydaZo.Commands
{
    [CommandInfo("List Matching Devices")]
    public class MatchDevicesCommand : Command<ExitCode, DeviceMatchSettings>
    {
        private readonly ILogger logger;
        private readonly ICommandLineQueryDeviceMatcher matcher;

        public MatchDevicesCommand(ILogger logger, ICommandLineQueryDeviceMatcher matcher)
        {
            this.logger = logger;
            this.matcher = matcher;
        }

        public override ExitCode Invoke(DeviceMatchSettings settings)
        {
            try
            {
                // ToList queries the matcher once, so the emptiness check and the loop both read
                // the same devices.
                var matchingDevices = matcher.GetAllMatchingDevices().ToList();
                // No early return is needed: with an empty list the loop below writes nothing, so
                // only the notice is printed.
                if (!matchingDevices.Any())
                {
                    Console.WriteLine("No matching devices found");
                }

                foreach (var matchingDevice in matchingDevices)
                {
                    // Each name gets a leading " - " so the output reads as a bullet list.
                    Console.WriteLine($" - {matchingDevice.Name}");
                }
            }
            catch (DeviceMatchingException e)
            {
                Console.WriteLine($"Error: {e.Message}");
                return ExitCodeExceptionMapping.GetExitCode(e);
            }
            catch (Exception e)
            {
                Console.WriteLine("An unexpected error occurred");
                logger.LogError(e, "An unexpected error occurred: " + e.Message);
                return ExitCodeExceptionMapping.GetExitCode(e);
            }

            return ExitCode.Success;
        }
    }

    public class DeviceMatchSettings : ILogConfiguration, GNAudio.DeviceApis.FirmwareUpdate.Facade.FirmwareUpdateInfo.IDeviceInfoConfiguration, IDeviceMatchConfiguration
    {
        /// <summary>
        /// The switch property is named ListDevices, but on the command line it is set with
        /// "match".
        /// </summary>
        [Switch("match")]
        [Required]
        public bool ListDevices { get; set; }

        [ParameterGroup(Description = "Device Identification")]
        public DeviceIdentificationSettings DeviceIdentificationSettings { get; set; }
        [ParameterGroup(Description = "Logging")]
        public LogSettings LogSettings { get; set; }

        [Parameter("x", Description = "Include the specified DeviceInfo.xml file")]
        public string DeviceInfoXmlFilename { get; set; } = System.IO.Path.Combine(
            System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) ??
            string.Empty,
            "DeviceInfo.xml");
    }
}
