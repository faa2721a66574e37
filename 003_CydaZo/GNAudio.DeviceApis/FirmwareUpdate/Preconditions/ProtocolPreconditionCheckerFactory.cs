/*
 * Builds ProtocolPreconditionCheckers and decides up front whether the requested protocol is
 * supported. USB checks read the device at its primary address; over-the-air checks read the
 * headset at HS1 through the parent device.
 */
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices;
using GNAudio.DeviceApis.GnProtocol;

namespace GNAudio.DeviceApis.FirmwareUpdate.Preconditions
{
    public class ProtocolPreconditionCheckerFactory : IProtocolPreconditionCheckerFactory
    {
        public ProtocolPreconditionChecker CreateUsbPreconditionChecker(IDevice device) =>
            this.CreateUsbPreconditionChecker(device, device.FirmwareUpdateProtocolId);

        public ProtocolPreconditionChecker CreateUsbPreconditionChecker(IDevice device, FirmwareUpdateProtocolId protocolId)
        {
            // The device's own protocol counts at once; an alternative one must be listed in the
            // device info and also reported by the device, which is only asked when the list has
            // it.
            var supported = protocolId == device.FirmwareUpdateProtocolId
                || (device.AlternativeFirmwareUpdateProtocolIds.Contains(protocolId)
                    && device.GetFirmwareUpdateProtocols(device.PrimaryGnpAddress).Contains(protocolId));
            return new ProtocolPreconditionChecker(device, device.PrimaryGnpAddress, supported, overTheAir: false);
        }

        public ProtocolPreconditionChecker CreateOtaPreconditionChecker(IDevice parent, IOtaDevice child) =>
            this.CreateOtaPreconditionChecker(parent, child, child.FirmwareUpdateProtocolId);

        public ProtocolPreconditionChecker CreateOtaPreconditionChecker(IDevice parent, IOtaDevice child, FirmwareUpdateProtocolId protocolId)
        {
            // A child without the over-the-air protocol throws before any checker exists, whatever
            // protocolId is asked for.
            if (child.FirmwareUpdateProtocolId != FirmwareUpdateProtocolId.OverTheAir)
            {
                throw new OtaNotSupportedException();
            }

            // After the check above this is true only when protocolId is OverTheAir.
            return new ProtocolPreconditionChecker(parent, Address.HS1, protocolId == child.FirmwareUpdateProtocolId, overTheAir: true);
        }
    }
}
