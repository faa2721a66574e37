/*
 * Reports whether the single matched device's firmware is older than, newer than or equal to a
 * version given on the command line. Invoke parses the target version first and rejects it before
 * any device is touched, then asks the matcher for one device and compares in two steps. It always
 * prints one tagged line and returns Success once the version has parsed.
 */
using System;
using GNAudio.CommandLineParser;
using GNAudio.CommandLineParser.ParameterAttributes;
using GNAudio.DeviceApis.UsbDeviceInformation;
using GNAudio.FirmwareUpdate.DeviceFirmwareUpdateInfo;
using CydaZo.Configuration;
using CydaZo.Matching;

namespace CydaZo.Commands
{
    [CommandInfo("Check Device Firmware", Description = "Check if the matched device is on at least the specified firmware version")]
    public class FirmwareStatusCheckCommand : Command<ExitCode, FirmwareStatusCheckSettings>
    {
        private readonly ICommandLineQueryDeviceMatcher deviceMatcher;

        public FirmwareStatusCheckCommand(ICommandLineQueryDeviceMatcher deviceMatcher)
        {
            this.deviceMatcher = deviceMatcher;
        }

        public override ExitCode Invoke(FirmwareStatusCheckSettings parameters)
        {
            // Parse signals bad input by returning FirmwareVersion.Unknown instead of throwing, so
            // the result is compared against that value.
            var targetFwVersion = FirmwareVersion.Parse(parameters.FirmwareVersion);
            if (targetFwVersion == FirmwareVersion.Unknown)
            {
                Console.WriteLine($"Invalid firmware version '{parameters.FirmwareVersion}'");
                return ExitCode.InvalidArguments;
            }

            // No try block surrounds this call, so any exception from matching, such as no device
            // or several devices, leaves Invoke uncaught.
            var matchingDevice = deviceMatcher.GetMatchingDevice();

            string responseMessage;
            // The upgrade test comes first: if the target counts as an upgrade from the device's
            // version, the device is reported as older; if it counts as a downgrade, as newer;
            // otherwise the two are treated as equal.
            if (targetFwVersion.IsUpgradeFrom(matchingDevice.FirmwareVersion))
            {
                responseMessage = $"[Older]: Device is on an older firmware version: {matchingDevice.FirmwareVersion}";
            }
            else if(targetFwVersion.IsDowngradeFrom(matchingDevice.FirmwareVersion))
            {
                responseMessage = $"[Newer]: Device is on a newer firmware version: {matchingDevice.FirmwareVersion}";
            }
            else
            {
                responseMessage = $"[OK]: Device is up to date.";
            }

            Console.WriteLine(responseMessage);

            return ExitCode.Success;
        }
    }

    public class FirmwareStatusCheckSettings : ILogConfiguration, GNAudio.DeviceApis.FirmwareUpdate.Facade.FirmwareUpdateInfo.IDeviceInfoConfiguration, IDeviceMatchConfiguration
    {
        /// <summary>
        /// The text is parsed by FirmwareVersion.Parse, and a value it cannot read leads to the
        /// InvalidArguments exit code.
        /// </summary>
        [Parameter("checkversion", Description = "The firmware version to check against. Must be on the format '2.22.22'")]
        [Required]
        public string FirmwareVersion { get; set; }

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
