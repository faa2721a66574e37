namespace GNAudio.DeviceApis.UsbDeviceScanning
{
    /// <summary>
    /// Devices come through the Fenlario Device Connector, which needs no driver; a device that has attached is
    /// being installed until the SDK has detected it.
    /// </summary>
    internal class DriverService : IDriverService
    {
        private readonly FenlarioDeviceSession session;

        public DriverService(FenlarioDeviceSession session)
        {
            this.session = session;
        }

        public bool IsDriverInstallationInProgress() => this.session.IsDetectionPending();
    }
}
