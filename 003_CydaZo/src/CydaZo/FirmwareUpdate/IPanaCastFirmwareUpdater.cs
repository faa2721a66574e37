using GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices;

namespace CydaZo.FirmwareUpdate
{
    /// <summary>
    /// Kept apart from IFirmwareUpdaterProcess because it takes a PanaCastDevice rather than an
    /// IUpdateableDevice.
    /// </summary>
    public interface IPanaCastFirmwareUpdater
    {
        /// <summary>
        /// Performs a firmware upgrade on the specified device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The <see cref="ExitCode"/> of the upgrade.</returns>
        ExitCode PerformUpgrade(PanaCastDevice device);
    }
}
