using GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation;
using GNAudio.DeviceApis.GnProtocol.UsbHid;
using GNAudio.DeviceApis.UsbDeviceScanning;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices
{
    public class FirmwareUpdaterFactory : IFirmwareUpdaterFactory
    {
        private readonly FenlarioDeviceSession session;

        public FirmwareUpdaterFactory(FenlarioDeviceSession session)
        {
            this.session = session;
        }

        public IFirmwareUpdater GetFirmwareUpdater(IDevice device, string firmwareFile, FirmwareUpdateProtocolId protocolId)
        {
            Require(FirmwareUpdateProtocolId.UsbGnp, protocolId);
            return new GnpFirmwareUpdater(firmwareFile, transfer => transfer.UpdateUsbDevice(this.session, (UsbHidGnpDevice)device));
        }

        public IFirmwareUpdater GetFirmwareUpdater(IRecoverableDevice device, string firmwareFile, FirmwareUpdateProtocolId protocolId)
        {
            Require(FirmwareUpdateProtocolId.UsbGnp, protocolId);
            return new GnpFirmwareUpdater(firmwareFile, transfer => transfer.UpdateRecoverableDevice((GnpRecoverableDevice)device));
        }

        public IFirmwareUpdater GetOverTheAirFirmwareUpdater(IDevice parent, string firmwareFile, IOtaDevice child, FirmwareUpdateProtocolId protocolId)
        {
            Require(FirmwareUpdateProtocolId.OverTheAir, protocolId);
            return new GnpFirmwareUpdater(firmwareFile, transfer => transfer.UpdateOverTheAir((UsbHidGnpDevice)parent));
        }

        private static void Require(FirmwareUpdateProtocolId supported, FirmwareUpdateProtocolId requested)
        {
            if (requested != supported)
            {
                throw new UnknownFirmwareUpdateProtocolException($"Firmware update protocol {(int)requested} cannot update this device");
            }
        }
    }
}
