/*
 * Runs a firmware update after checking that the configured firmware file exists on disk.
 */
using System.IO;
using GNAudio.CommandLineParser;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation;
using GNAudio.FirmwareUpdate.DeviceFirmwareUpdateInfo;
using CydaZo.Configuration;
using CydaZo.FirmwareUpdate;

namespace CydaZo.Commands
{
    [CommandInfo("Firmware Update", Description = "At least one product ID and a firmware file must be specified.\r\nA file called DeviceInfo.xml must be present in the folder or included as a command line argument.\r\n")]
    public class FirmwareUpdateCommand : Command<ExitCode, FwuConfiguration>
    {
        private readonly FirmwareUpdateService firmwareUpdateService;

        public FirmwareUpdateCommand(FirmwareUpdateService firmwareUpdateService)
        {
            this.firmwareUpdateService = firmwareUpdateService;
        }

        /// <summary>
        /// The args array is not read here; the service works from state it already holds.
        /// </summary>
        public override ExitCode Invoke(FwuConfiguration configuration, string[] args)
        {
            // Checking for the file here makes a missing file throw
            // CannotOpenFirmwareFileException before any device work begins.
            if (!File.Exists(configuration.FirmwareFile))
            {
                throw new CannotOpenFirmwareFileException(configuration.FirmwareFile);
            }

            return firmwareUpdateService.PerformUpgrade();
        }
    }
}
