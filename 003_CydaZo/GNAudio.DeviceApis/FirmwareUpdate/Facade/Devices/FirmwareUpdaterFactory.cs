/*
 * Builds the updater for each way a device can be reached: a USB device in normal mode, a device
 * already in recovery mode, or a headset over the air through its dongle. Each call returns a
 * GnpFirmwareUpdater holding the file name and a delegate that picks the matching GnpImageTransfer
 * method, so no device is touched until UpdateFirmware runs. The requested protocol must equal the
 * one that path supports, and the over-the-air path also checks preconditions before any updater
 * is made.
 */
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation;
using GNAudio.DeviceApis.FirmwareUpdate.Preconditions;
using GNAudio.DeviceApis.GnProtocol.UsbHid;
using GNAudio.DeviceApis.UsbDeviceScanning;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices
{
    public class FirmwareUpdaterFactory : IFirmwareUpdaterFactory
    {
        /// <summary>
        /// Passed only to the USB normal-mode path, which needs it to find the device again after
        /// it re-enumerates.
        /// </summary>
        private readonly FenlarioDeviceSession session;
        private readonly IProtocolPreconditionCheckerFactory preconditionCheckerFactory;

        public FirmwareUpdaterFactory(FenlarioDeviceSession session, IProtocolPreconditionCheckerFactory preconditionCheckerFactory)
        {
            this.session = session;
            this.preconditionCheckerFactory = preconditionCheckerFactory;
        }

        public IFirmwareUpdater GetFirmwareUpdater(IDevice device, string firmwareFile, FirmwareUpdateProtocolId protocolId)
        {
            Require(FirmwareUpdateProtocolId.UsbGnp, protocolId);
            // The cast needs the device to be a UsbHidGnpDevice; any other IDevice fails with
            // InvalidCastException when the update runs, not here.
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
            // Throws for the first of the three known codes in the list's order; any other missing
            // precondition is passed over, so an updater is still returned.
            foreach (var missing in this.preconditionCheckerFactory.CreateOtaPreconditionChecker(parent, child, protocolId)
                .CheckFirmwareUpdatePreconditions().MissingPreconditions)
            {
                switch (missing)
                {
                    case PreconditionStatusCode.BatteryTooLowForUpdate:
                        throw new BatteryTooLowForOtaUpdateException();
                    case PreconditionStatusCode.ChargingCaseBatteryTooLow:
                        throw new ChargingCaseBatteryLevelTooLowException();
                    case PreconditionStatusCode.HeadsetNotDocked:
                        throw new HeadsetNotDockedException();
                }
            }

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
