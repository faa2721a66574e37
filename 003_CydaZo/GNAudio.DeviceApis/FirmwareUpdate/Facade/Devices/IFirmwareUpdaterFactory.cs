namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices
{
    /// <summary>
    /// Chooses the firmware updater for a device and firmware update protocol.
    /// </summary>
    public interface IFirmwareUpdaterFactory
    {
        /// <exception cref="Validation.UnknownFirmwareUpdateProtocolException">The protocol cannot update the device.</exception>
        IFirmwareUpdater GetFirmwareUpdater(IDevice device, string firmwareFile, FirmwareUpdateProtocolId protocolId);

        IFirmwareUpdater GetFirmwareUpdater(IRecoverableDevice device, string firmwareFile, FirmwareUpdateProtocolId protocolId);

        /// <exception cref="Validation.BatteryTooLowForOtaUpdateException">The headset's battery is too low.</exception>
        /// <exception cref="Validation.ChargingCaseBatteryLevelTooLowException">The charging case's battery is too low.</exception>
        /// <exception cref="Validation.HeadsetNotDockedException">The headset is not docked.</exception>
        IFirmwareUpdater GetOverTheAirFirmwareUpdater(IDevice parent, string firmwareFile, IOtaDevice child, FirmwareUpdateProtocolId protocolId);
    }
}
