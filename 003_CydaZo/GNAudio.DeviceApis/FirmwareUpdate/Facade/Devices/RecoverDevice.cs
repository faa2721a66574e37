/*
 * Wraps a device attached in recovery mode as an updateable device, taking its protocol from the
 * wrapped device.
 */
namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices
{
    public class RecoverDevice : IUpdateableDevice
    {
        public RecoverDevice(IRecoverableDevice device)
        {
            this.Device = device;
        }

        public IRecoverableDevice Device { get; }

        public FirmwareUpdateProtocolId FirmwareUpdateProtocolId => this.Device.FirmwareUpdateProtocolId;
    }
}
