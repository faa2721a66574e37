/*
 * Holds the command-line options for a firmware update run, declared through the parser's
 * Parameter, Switch and ParameterGroup attributes. It also serves as the log, device-info and
 * device-match configuration. It forwards device identification values from its
 * DeviceIdentificationSettings group and derives SkipSubtargets from the alltargets switch.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GNAudio.CommandLineParser.ParameterAttributes;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.FirmwareUpdateInfo;
using CydaZo.Commands;
using CydaZo.Configuration;

namespace CydaZo
{
    public class FwuConfiguration : ILogConfiguration, IDeviceInfoConfiguration, IDeviceMatchConfiguration
    {
        [Parameter(new string[] { "f", "firmware" },
            Description = "Firmware filename")]
        [Required]
        public string FirmwareFile { get; set; }

        /// <summary>
        /// The switch is still parsed, so passing -d is accepted. Nothing in this class reads the
        /// value.
        /// </summary>
        [Switch(new string[] { "d" },
            Description = "[Deprecated] This switch has been deprected, downgrades are now allowed per default.")]
        public bool AllowDowngrade { get; set; }

        [Switch(new string[] { "nosnupdate" },
            Description = "Skip update of CSR serial number")]
        public bool SkipSerialNumberUpdate { get; set; }

        [Switch(new string[] { "alltargets" },
            Description = "Update all targets. Default is to skip subtargets that are already up to date")]
        public bool AllTargets { get; set; }

        /// <summary>
        /// By default the file is looked for next to the running assembly. If GetDirectoryName
        /// returns null, the empty string makes the result plain "DeviceInfo.xml", which resolves
        /// against the current directory.
        /// </summary>
        [Parameter(new string[] { "x" },
            Description = "Include the specified DeviceInfo.xml file")]
        public string DeviceInfoXmlFilename { get; set; } = 
            Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty, "DeviceInfo.xml");

        [Parameter(new string[] { "protocol" },
            Description = "Request specified firmware update protocol")]
        public string Protocol { get; set; }

        [Parameter(new string[] { "c" },
            Description = "Include the specified FwVersionConstraints.xml file")]
        public string FwVersionConstraintsXmlFilename { get; set; }

        [ParameterGroup(Description = "Device Identification")]
        public DeviceIdentificationSettings DeviceIdentificationSettings { get; set; }

        /// <summary>
        /// With no -alltargets switch, AllTargets is false, so SkipSubtargets is true and
        /// subtargets that are already up to date are skipped.
        /// </summary>
        public bool SkipSubtargets => !this.AllTargets;
        /// <summary>
        /// These pass-throughs read DeviceIdentificationSettings with no null check. That group
        /// must be assigned before any of them is read, or a NullReferenceException is thrown.
        /// </summary>
        public string DeviceInstanceId => this.DeviceIdentificationSettings.DeviceInstanceId;

        public List<int> ProductIds => this.DeviceIdentificationSettings.ProductIds;

        public int[] DfuProductIds => this.DeviceIdentificationSettings.DfuProductIds;

        [ParameterGroup(Description = "Firmware Configuration")]
        public FirmwareConfiguration FirmwareConfiguration { get; set; }

        [ParameterGroup(Description = "Logging")]
        public LogSettings LogSettings { get; set; }
    }
}
