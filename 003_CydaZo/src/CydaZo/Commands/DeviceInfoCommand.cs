/*
 * Prints details of every device the command-line query matches, or a notice when none match, in
 * the format picked by the format option. Invoke asks the matcher for all matches, and
 * OutputDevices wraps each one in a DeviceInfo and hands the sequence to a formatter made by the
 * factory. Device-matching errors print their message and other exceptions are logged, and both
 * are turned into an exit code by ExitCodeExceptionMapping. DeviceInfoSettings carries the
 * switches and option groups that the parser fills in for this command.
 */
using System;
using System.Linq;
using GNAudio.CommandLineParser;
using GNAudio.CommandLineParser.ParameterAttributes;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation;
using CydaZo.Configuration;
using CydaZo.Matching;
using CydaZo.Output;
using Microsoft.Extensions.Logging;

namespace CydaZo.Commands
{
    [CommandInfo("Info About Matching Devices")]
    public class DeviceInfoCommand : Command<ExitCode, DeviceInfoSettings>
    {
        private readonly ILogger logger;
        private readonly ICommandLineQueryDeviceMatcher matcher;

        private readonly IDeviceInfoFormatterFactory formatterFactory;

        public DeviceInfoCommand(ILogger logger, ICommandLineQueryDeviceMatcher matcher, IDeviceInfoFormatterFactory formatterFactory)
        {
            this.logger = logger;
            this.matcher = matcher;
            this.formatterFactory = formatterFactory;
        }

        public override ExitCode Invoke(DeviceInfoSettings settings)
        {
            try
            {
                // ToList runs the matcher once, so the emptiness check and the output both see the
                // same devices without querying the hardware twice.
                var matchingDevices = matcher.GetAllMatchingDevices().ToList();
                if (!matchingDevices.Any())
                {
                    Console.WriteLine("No matching devices found");
                }
                else
                {
                    OutputDevices(matchingDevices, settings);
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

        private void OutputDevices(System.Collections.Generic.List<Devices.Matching.MatchingDevice> matchingDevices, DeviceInfoSettings settings)
        {
            // Select is lazy, so each DeviceInfo is built only when the formatter enumerates the
            // sequence, and errors from its construction surface inside Format, still within
            // Invoke's try.
            var deviceInfos = matchingDevices.Select(d => new DeviceInfo(d));

            // The formatter is chosen from settings.OutputFormat, which is the enum default when
            // the format option is not given.
            var formatter = formatterFactory.Create(settings.OutputFormat);
            Console.WriteLine(formatter.Format(deviceInfos));
        }
    }

    public class DeviceInfoSettings : ILogConfiguration, IDeviceMatchConfiguration, GNAudio.DeviceApis.FirmwareUpdate.Facade.FirmwareUpdateInfo.IDeviceInfoConfiguration
    {
        [Switch("info")]
        [Required]
        public bool ListDevices { get; set; }

        [ParameterGroup(Description = "Device Identification")]
        public DeviceIdentificationSettings DeviceIdentificationSettings { get; set; }
        [ParameterGroup(Description = "Logging")]
        public LogSettings LogSettings { get; set; }

        [Parameter("format", Description = "Output Format")]
        public OutputFormat OutputFormat { get; set; }

        /// <summary>
        /// The default path is DeviceInfo.xml next to the running assembly; if the directory cannot
        /// be resolved, the bare file name is used, relative to the working directory.
        /// </summary>
        [Parameter("x", Description = "Include the specified DeviceInfo.xml file")]
        public string DeviceInfoXmlFilename { get; set; } = System.IO.Path.Combine(
            System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) ??
            string.Empty,
            "DeviceInfo.xml");
    }
}
