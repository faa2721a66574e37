namespace GNAudio.DeviceApis.UsbDeviceScanning
{
    public interface IDriverService
    {
        /// <summary>
        /// Whether the operating system is installing a device driver, during which devices are not yet usable.
        /// </summary>
        bool IsDriverInstallationInProgress();
    }
}
