/*
 * Hands the parser one sequence of file names: the configured DeviceInfo file first, then the
 * files found in the settings' FirmwareUpdateInfoPath folder. A missing or invalid file surfaces
 * as the parser's exception, since nothing here catches it.
 */
using System;
using System.IO;
using System.Linq;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.FirmwareUpdateInfo;

namespace GNAudio.FirmwareUpdate.DeviceFirmwareUpdateInfo
{
    /// <summary>
    /// Loads the '-x' file, then the added files in name order, so an added device replaces one of the same PID.
    /// </summary>
    public class DeviceFwuInfoLoader : IDeviceFwuInfoLoader
    {
        private readonly IDeviceInfoConfiguration configuration;
        private readonly IFirmwareUpdateInfoSettings settings;
        private readonly IDeviceInfoParser parser;

        public DeviceFwuInfoLoader(IDeviceInfoConfiguration configuration, IFirmwareUpdateInfoSettings settings,
            IDeviceInfoParser parser)
        {
            this.configuration = configuration;
            this.settings = settings;
            this.parser = parser;
        }

        public IDeviceFwuInfoRepository LoadDefaultDeviceFwuInfo()
        {
            // Ordinal ordering compares character codes, so upper-case names sort before
            // lower-case ones ('Z.xml' before 'a.xml') whatever the culture. A folder that does
            // not exist gives no added files rather than an error. Every file directly in the
            // folder is taken, whatever its extension.
            var addedFiles = Directory.Exists(this.settings.FirmwareUpdateInfoPath)
                ? Directory.GetFiles(this.settings.FirmwareUpdateInfoPath).OrderBy(f => f, StringComparer.Ordinal)
                : Enumerable.Empty<string>();

            return this.parser.LoadFrom(new[] { this.configuration.DeviceInfoXmlFilename }.Concat(addedFiles));
        }
    }
}
