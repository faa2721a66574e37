/*
 * Pairs a headset with the dongle that reaches it; the protocol comes from the headset, while the
 * current version is read through the parent.
 */
namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices
{
    public class OtaUpdatableDevice : IUpdateableDevice
    {
        public OtaUpdatableDevice(IOtaDevice childDevice, IDevice parentDevice)
        {
            this.ChildDevice = childDevice;
            this.ParentDevice = parentDevice;
        }

        public IOtaDevice ChildDevice { get; }

        public IDevice ParentDevice { get; }

        public FirmwareUpdateProtocolId FirmwareUpdateProtocolId => this.ChildDevice.FirmwareUpdateProtocolId;
    }
}
