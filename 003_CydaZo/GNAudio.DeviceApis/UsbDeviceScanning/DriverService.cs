namespace GNAudio.DeviceApis.UsbDeviceScanning
{
    /// <summary>
    /// Devices are reached through the Fenlario Device Connector, which needs no driver installation.
    /// </summary>
    internal class DriverService : IDriverService
    {
        public bool IsDriverInstallationInProgress() => false;
    }
}
