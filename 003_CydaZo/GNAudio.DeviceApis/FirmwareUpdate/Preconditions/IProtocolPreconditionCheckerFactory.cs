using GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices;

namespace GNAudio.DeviceApis.FirmwareUpdate.Preconditions
{
    public interface IProtocolPreconditionCheckerFactory
    {
        ProtocolPreconditionChecker CreateUsbPreconditionChecker(IDevice device);

        ProtocolPreconditionChecker CreateUsbPreconditionChecker(IDevice device, FirmwareUpdateProtocolId protocolId);

        /// <exception cref="OtaNotSupportedException">The headset cannot be updated over the air.</exception>
        ProtocolPreconditionChecker CreateOtaPreconditionChecker(IDevice parent, IOtaDevice child);

        /// <exception cref="OtaNotSupportedException">The headset cannot be updated over the air.</exception>
        ProtocolPreconditionChecker CreateOtaPreconditionChecker(IDevice parent, IOtaDevice child, FirmwareUpdateProtocolId protocolId);
    }
}
