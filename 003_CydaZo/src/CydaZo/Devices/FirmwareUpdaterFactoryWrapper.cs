/*
 * Turns an updateable device into a firmware updater by checking its runtime type and passing the
 * matching pieces to the injected factory. A USB device hands over its FwuDevice, an over-the-air
 * device hands over its parent and child, and a recover device hands over its wrapped Device. The
 * two-argument overload only fills in the protocol from the device's own FirmwareUpdateProtocolId
 * and then takes the same path.
 */
using System;
using GNAudio.DeviceApis.FirmwareUpdate;
using GNAudio.DeviceApis.FirmwareUpdate.Facade;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices;

namespace CydaZo.Devices
{
    public class FirmwareUpdaterFactoryWrapper : IFirmwareUpdaterFactoryWrapper
    {
        private readonly IFirmwareUpdaterFactory firmwareUpdaterFactory;

        public FirmwareUpdaterFactoryWrapper(IFirmwareUpdaterFactory firmwareUpdaterFactory)
        {
            this.firmwareUpdaterFactory = firmwareUpdaterFactory;
        }

        public IFirmwareUpdater GetFirmwareUpdater(IUpdateableDevice device, string firmwareFile, FirmwareUpdateProtocolId protocolId)
        {
            // Type patterns never match null, so a null device skips every case and reaches the
            // default branch, where calling GetType on it throws a NullReferenceException rather
            // than the InvalidOperationException below.
            switch (device)
            {
                case UsbUpdatableDevice usb:
                    return GetUsbDeviceUpdater(usb, firmwareFile, protocolId);
                case OtaUpdatableDevice ota:
                    return GetOtaDeviceUpdater(ota, firmwareFile, protocolId);
                case RecoverDevice recover:
                    return GetRecoverDeviceUpdater(recover, firmwareFile, protocolId);
                default:
                    // Any other IUpdateableDevice type ends here, including a new one that has no
                    // case in this switch.
                    throw new InvalidOperationException($"Unknown device type: {device.GetType()}");
            }
        }

        /// <summary>
        /// Uses the device's own FirmwareUpdateProtocolId.
        /// </summary>
        public IFirmwareUpdater GetFirmwareUpdater(IUpdateableDevice device, string firmwareFile)
        {
            return GetFirmwareUpdater(device, firmwareFile, device.FirmwareUpdateProtocolId);
        }

        private IFirmwareUpdater GetUsbDeviceUpdater(UsbUpdatableDevice usb, string firmwareFile,
            FirmwareUpdateProtocolId protocolId)
        {
            return firmwareUpdaterFactory.GetFirmwareUpdater(usb.FwuDevice, firmwareFile, protocolId);
        }

        private IFirmwareUpdater GetOtaDeviceUpdater(OtaUpdatableDevice device, string firmwareFile,
            FirmwareUpdateProtocolId protocolId)
        {
            // The factory's argument order is parent, firmware file, child, then protocol.
            return firmwareUpdaterFactory.GetOverTheAirFirmwareUpdater(
                device.ParentDevice,
                firmwareFile,
                device.ChildDevice,
                protocolId);
        }

        private IFirmwareUpdater GetRecoverDeviceUpdater(RecoverDevice recover, string firmwareFile,
            FirmwareUpdateProtocolId protocolId)
        {
            return firmwareUpdaterFactory.GetFirmwareUpdater(recover.Device, firmwareFile, protocolId);
        }
    }
}
