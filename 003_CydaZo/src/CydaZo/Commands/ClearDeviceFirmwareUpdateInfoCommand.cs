/*
 * Deletes all stored device firmware update info through the device info store and prints how many
 * files were removed. The settings class holds only the required switch that selects the command
 * and the logging group, so logging can still be set up for it.
 */
using System;
using GNAudio.CommandLineParser;
using GNAudio.CommandLineParser.ParameterAttributes;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.FirmwareUpdateInfo;
using CydaZo.Configuration;

namespace CydaZo.Commands
{
    [CommandInfo("Remove all added device firmware update info.")]
    public class ClearDeviceFirmwareUpdateInfoCommand : Command<ExitCode, ClearDeviceFirmwareUpdateInfoCommandSettings>
    {
        private readonly IDeviceInfoStore deviceInfoStore;

        public ClearDeviceFirmwareUpdateInfoCommand(IDeviceInfoStore deviceInfoStore)
        {
            this.deviceInfoStore = deviceInfoStore;
        }

        public override ExitCode Invoke(ClearDeviceFirmwareUpdateInfoCommandSettings settings)
        {
            // The store's result carries the number of deleted files; that count is the only part
            // of the result used here.
            var result = deviceInfoStore.Clear();
            // Write rather than WriteLine, so no newline follows the message.
            Console.Write($"Removed {result.DeletedFiles} device firmware update info files.");
            return ExitCode.Success;
        }
    }

    public class ClearDeviceFirmwareUpdateInfoCommandSettings : ILogConfiguration
    {
        [GNAudio.CommandLineParser.ParameterAttributes.Switch("clearupdateinfo", Description = "Remove all added device firmware update info.")]
        [Required]
        public bool ClearUpdateInfo { get; set; }

        [ParameterGroup(Description = "Logging")]
        public LogSettings LogSettings { get; set; }
    }
}
