/*
 * Runs one firmware upgrade for the single device that the command-line query selects. A busy
 * device is rejected with DeviceBusy. A PanaCast match goes to the PanaCast updater, and every
 * other match goes to the general updater process.
 */
using System;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices;
using CydaZo.Devices.Matching;
using CydaZo.Matching;

namespace CydaZo.FirmwareUpdate
{
    public class FirmwareUpdateService
    {
        private readonly Func<IPanaCastFirmwareUpdater> panaCastUpdaterFactory;
        private readonly Func<IFirmwareUpdaterProcess> fenlarioUpdaterFactory;
        private readonly ICommandLineQueryDeviceMatcher deviceMatcher;

        public FirmwareUpdateService(
            Func<IPanaCastFirmwareUpdater> panaCastUpdaterFactory,
            Func<IFirmwareUpdaterProcess> fenlarioUpdaterFactory,
            ICommandLineQueryDeviceMatcher deviceMatcher)
        {
            this.panaCastUpdaterFactory = panaCastUpdaterFactory;
            this.fenlarioUpdaterFactory = fenlarioUpdaterFactory;
            this.deviceMatcher = deviceMatcher;
        }

        public ExitCode PerformUpgrade()
        {
            var device = deviceMatcher.GetMatchingDevice();
            if (device.IsBusy)
            {
                return ExitCode.DeviceBusy;
            }

            // The PanaCast updater gets a device rebuilt from the serial number alone. Each
            // factory is called once per upgrade, so no updater instance is kept between calls.
            if (device is PanaCastMatchingDevice panaCastMatchingDevice)
            {
                var panaCastDevice = new PanaCastDevice(panaCastMatchingDevice.SerialNumber);
                return this.panaCastUpdaterFactory().PerformUpgrade(panaCastDevice);
            }

            return fenlarioUpdaterFactory().PerformUpgrade(device.GetUpdatableDevice());
        }
    }
}
