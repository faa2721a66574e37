using GNAudio.DeviceApis.UsbDeviceInformation;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices
{
    /// <summary>
    /// A PanaCast camera, updated through the PanaCast API rather than the GN protocol.
    /// </summary>
    public class PanaCastDevice
    {
        public PanaCastDevice(SerialNumber serialNumber)
        {
            this.SerialNumber = serialNumber;
        }

        public SerialNumber SerialNumber { get; }
    }
}
