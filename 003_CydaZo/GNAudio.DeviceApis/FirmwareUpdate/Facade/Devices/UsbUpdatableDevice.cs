/*
 * Wraps a normal-mode USB device as an updateable device; its protocol and current version come
 * from that device.
 */
namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices
{
    public class UsbUpdatableDevice : IUpdateableDevice
    {
        public UsbUpdatableDevice(IDevice fwuDevice)
        {
            this.FwuDevice = fwuDevice;
        }

        public IDevice FwuDevice { get; }

        public FirmwareUpdateProtocolId FirmwareUpdateProtocolId => this.FwuDevice.FirmwareUpdateProtocolId;
    }
}
