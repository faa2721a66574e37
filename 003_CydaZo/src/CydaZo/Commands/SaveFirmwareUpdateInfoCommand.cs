using System;
using System.Linq;
using System.Text;
using GNAudio.CommandLineParser;
using GNAudio.CommandLineParser.ParameterAttributes;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.FirmwareUpdateInfo;
using GNAudio.FirmwareUpdate.DeviceFirmwareUpdateInfo;
using Microsoft.Extensions.Logging;

namespace CydaZo.Commands
{
    [CommandInfo("Add device firmware update info")]
    public class SaveFirmwareUpdateInfoCommand : GNAudio.CommandLineParser.Command<ExitCode, SaveDeviceFirmwareUpdateInfoCommandSettings>
    {
        private readonly ILogger logger;
        private readonly IDeviceInfoParser deviceInfoParser;
        private readonly IDeviceInfoStore deviceInfoStore;
        private readonly IJsonFirmwareUpdateInfoConverter jsonConfigurationConverter;

        /// <summary>
        /// Creates an instance of <see cref="SaveFirmwareUpdateInfoCommand"/>.
        /// </summary>
        /// <param name="logger">The log device.</param>
        /// <param name="deviceInfoParser">Used to test that the specified file is valid.</param>
        /// <param name="deviceInfoStore">Used to save the device info files.</param>
        /// <param name="jsonConfigurationConverter">Used to handle the conversion of a device info json file.</param>
        public SaveFirmwareUpdateInfoCommand(ILogger logger, IDeviceInfoParser deviceInfoParser, IDeviceInfoStore deviceInfoStore, IJsonFirmwareUpdateInfoConverter jsonConfigurationConverter)
        {
            this.logger = logger;
            this.deviceInfoParser = deviceInfoParser;
            this.deviceInfoStore = deviceInfoStore;
            this.jsonConfigurationConverter = jsonConfigurationConverter;
        }

        /// <summary>
        /// The file is parsed before it is stored, so a file that fails to parse never reaches the
        /// store.
        /// </summary>
        public override ExitCode Invoke(SaveDeviceFirmwareUpdateInfoCommandSettings settings)
        {
            try
            {
                var filenameToSave = settings.DeviceInfoFilename;

                // A json file is swapped for the converted xml path, and that path, not the one
                // the user gave, is parsed and stored.
                if (jsonConfigurationConverter.IsJsonConfiguration(settings))
                {
                    filenameToSave = jsonConfigurationConverter.ConvertJsonConfigurationToXml(settings);
                }

                var deviceFwuInfoRepository = deviceInfoParser.LoadFrom(new[] { filenameToSave });

                deviceInfoStore.AddDeviceFwuInfoFile(filenameToSave);

                var stringBuilder = new StringBuilder();

                // Two parsed devices print "Added device firmware update info for 2 devices:"
                // followed by one " - name" line each.
                stringBuilder.AppendLine($"Added device firmware update info for {deviceFwuInfoRepository.Count()} devices:");

                foreach (var device in deviceFwuInfoRepository)
                {
                    stringBuilder.AppendLine(" - " + device.Name);
                }

                Console.WriteLine(stringBuilder.ToString());
                return ExitCode.Success;
            }
            catch (Exception ex)
            {
                // Every exception ends here, including missing-file or access errors from the
                // converter or the store, and all return DeviceInfoXmlFileSyntaxError. The message
                // shows the path as the user gave it.
                Console.WriteLine("Could not parse the specified device firmware update info file:");
                Console.WriteLine(settings.DeviceInfoFilename);
                Console.WriteLine("Please check that the format of the file is correct.");

                logger.LogWarning(ex, "Could not parse the specified device firmware update info file");

                return ExitCode.DeviceInfoXmlFileSyntaxError;
            }
            finally
            {
                // Runs on success and on failure, and also when no json convert happened, so
                // temporary files are removed only after AddDeviceFwuInfoFile has run.
                jsonConfigurationConverter.Cleanup();
            }
        }
    }

    public class SaveDeviceFirmwareUpdateInfoCommandSettings : ILogConfiguration
    {
        [Parameter( "addupdateinfo", Description = "Add device firmware update info.")]
        [Required]
        public string DeviceInfoFilename { get; set; }

        [ParameterGroup( Description = "Logging")]
        public Configuration.LogSettings LogSettings { get; set; }
    }
}
