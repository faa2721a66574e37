/*
 * Holds the parsed command-line options for the precondition check command, bound by the parser
 * through the attributes on each property. Implementing the device-info, device-match and log
 * configuration interfaces lets CommandFactory register the device identification group as its own
 * service and configure logging from the Logging group.
 */
using System.IO;
using System.Reflection;
using GNAudio.CommandLineParser.ParameterAttributes;
using GNAudio.DeviceApis.FirmwareUpdate;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.FirmwareUpdateInfo;
using CydaZo.Configuration;
using CydaZo.Output;

namespace CydaZo.Commands
{
    public class CheckPreconditionsSettings : IDeviceInfoConfiguration, IDeviceMatchConfiguration, ILogConfiguration
    {
        /// <summary>
        /// This required switch is what selects the precondition check command on the command line;
        /// the property name does not change that.
        /// </summary>
        [Switch("check-preconditions")] 
        [Required]
        public bool ListDevices { get; set; }

        /// <summary>
        /// Defaults to DeviceInfo.xml in the directory of the executing assembly; if that directory
        /// is null, the empty fallback leaves the relative name DeviceInfo.xml, resolved against
        /// the working directory.
        /// </summary>
        [Parameter("x", Description = "List the attached devices that match an entry in the specified DeviceInfo.xml file")]
        public string DeviceInfoXmlFilename { get; set; } =
            Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty, "DeviceInfo.xml");


        [Parameter(new[] { "firmwareZip" }, Description = "Firmware zip filename")]
        public string FirmwareFile { get; set; }

        [Parameter(new[] { "format" }, Description = "Output Format")]
        public OutputFormat OutputFormat { get; set; }
        
        [Parameter(new[] { "protocol" }, Description = "Request specified firmware update protocol")]
        public FirmwareUpdateProtocolId Protocol { get; set; } = NoProtocolSpecified;

        [ParameterGroup(Description = "Device Identification")]
        public DeviceIdentificationSettings DeviceIdentificationSettings { get; set; }
        
        [ParameterGroup(Description = "Logging")]
        public LogSettings LogSettings { get; set; }

        [ParameterGroup(Description = "Firmware Configuration")]
        public FirmwareConfiguration FirmwareConfiguration { get; set; }

        /// <summary>
        /// Sentinel meaning no protocol was requested; it is the enum cast from -1 and is compared
        /// by value in CheckPreconditionsCommand.Invoke.
        /// </summary>
        public static FirmwareUpdateProtocolId NoProtocolSpecified = (FirmwareUpdateProtocolId)(-1);
    }
}
