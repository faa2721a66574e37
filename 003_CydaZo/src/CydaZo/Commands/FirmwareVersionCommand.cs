/*
 * Prints the firmware version of the one device the command-line query matches. Any exception from
 * matching or reading the version is printed as a generic error, logged with its message, and
 * turned into an exit code by ExitCodeExceptionMapping. FirmwareVersionSettings holds the switch,
 * device identification and logging groups, and the DeviceInfo.xml path for this command.
 */
using System;
using GNAudio.CommandLineParser;
using GNAudio.CommandLineParser.ParameterAttributes;
using GNAudio.FirmwareUpdate.DeviceFirmwareUpdateInfo;
using CydaZo.Configuration;
using CydaZo.Matching;
using Microsoft.Extensions.Logging;

namespace CydaZo.Commands
{
    [CommandInfo("Get Device Firmware Version")]
    public class FirmwareVersionCommand : Command<ExitCode, FirmwareVersionSettings>
    {
        private readonly ICommandLineQueryDeviceMatcher deviceMatcher;
        private readonly ILogger logger;

        public FirmwareVersionCommand(ILogger logger, ICommandLineQueryDeviceMatcher deviceMatcher)
        {
            this.deviceMatcher = deviceMatcher;
            this.logger = logger;
        }

        public override ExitCode Invoke(FirmwareVersionSettings parameters)
        {
            try
            {
                // GetMatchingDevice returns a single device, so failures such as no match or
                // several matches arrive as exceptions and are handled by the catch below.
                Console.WriteLine(deviceMatcher.GetMatchingDevice().FirmwareVersion);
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

    public class FirmwareVersionSettings : ILogConfiguration, GNAudio.DeviceApis.FirmwareUpdate.Facade.FirmwareUpdateInfo.IDeviceInfoConfiguration, IDeviceMatchConfiguration
    {
        [Switch("firmwareversion")]
        [Required]
        public bool FirmwareVersion { get; set; }

        [ParameterGroup(Description = "Device Identification")]
        public DeviceIdentificationSettings DeviceIdentificationSettings { get; set; }
        [ParameterGroup(Description = "Logging")]
        public LogSettings LogSettings { get; set; }

        /// <summary>
        /// Defaults to DeviceInfo.xml in the folder of the running assembly, falling back to the
        /// bare file name if that folder cannot be resolved.
        /// </summary>
        [Parameter("x", Description = "Include the specified DeviceInfo.xml file")]
        public string DeviceInfoXmlFilename { get; set; } = System.IO.Path.Combine(
            System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) ??
            string.Empty,
            "DeviceInfo.xml");
    }
}
