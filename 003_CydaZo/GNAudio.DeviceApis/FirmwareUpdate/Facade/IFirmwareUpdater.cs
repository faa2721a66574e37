namespace GNAudio.DeviceApis.FirmwareUpdate.Facade
{
    /// <summary>
    /// Sends one firmware file to one device.
    /// </summary>
    public interface IFirmwareUpdater
    {
        /// <summary>
        /// Transfers the firmware image, reporting progress, and returns once the device runs the new firmware.
        /// </summary>
        /// <exception cref="Validation.FailedToStartUpdateException">The device did not enter firmware-update mode.</exception>
        /// <exception cref="Validation.FirmwareUpdateFailedException">The transfer failed or the device did not come back.</exception>
        void UpdateFirmware(IProgressMonitor progressMonitor);
    }
}
