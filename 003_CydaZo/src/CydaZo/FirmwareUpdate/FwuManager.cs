/*
 * Runs one firmware update from start to exit code. PerformUpgrade loads the constraints, has the
 * validator check the file against the device and picks an updater. It reads the serial number and
 * firmware-update product id before flashing, sends the firmware, and then passes both values to
 * UpdateSerialNumber. That method drives a CsrSerialNumberModifier through its ProgressChanged
 * event and blocks until a final status arrives or five minutes pass. The results are
 * FirmwareAlreadyUpToDate, Success, or SuccessButSerialNumberUpdateFailed when only the serial
 * step fails; other failures surface as exceptions.
 */
using System;
using System.Threading.Tasks;
using CydaZo.Devices;
using CydaZo.Helpers;
using GNAudio.DeviceApis.FirmwareUpdate;
using GNAudio.DeviceApis.FirmwareUpdate.Facade;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Constraints;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation;
using GNAudio.DeviceApis.UsbDeviceInformation;
using GNAudio.DeviceApis.UsbDeviceScanning;
using Microsoft.Extensions.Logging;

namespace CydaZo.FirmwareUpdate
{
    /// <summary>
    /// Updates a Fenlario device: validates the firmware file against the device and the version constraints,
    /// sends it with the updater of the device's (or the requested) protocol and then, for a USB device, appends
    /// the new firmware version to the CSR serial number.
    /// </summary>
    public class FwuManager : IFirmwareUpdaterProcess
    {
        /// <summary>
        /// Bounds the wait for a final status from the modifier; once it passes, the firmware is
        /// already flashed but the result is SuccessButSerialNumberUpdateFailed.
        /// </summary>
        private static readonly TimeSpan SerialNumberUpdateTimeout = TimeSpan.FromMinutes(5);

        private readonly ILogger logger;
        private readonly FwuConfiguration configuration;
        private readonly IFirmwareUpdaterFactoryWrapper updaterFactory;
        private readonly IFirmwareBuildVectorValidator buildVectorValidator;
        private readonly IFirmwareConstraintsService constraintsService;
        private readonly IEnvironmentInfo environmentInfo;
        private readonly IProgressMonitor progressMonitor;
        private readonly IUsbDeviceInfoService deviceInfoService;
        private readonly IDeviceFactory deviceFactory;
        private readonly IDriverService driverService;

        public FwuManager(
            ILogger logger,
            FwuConfiguration configuration,
            IFirmwareUpdaterFactoryWrapper updaterFactory,
            IFirmwareBuildVectorValidator buildVectorValidator,
            IFirmwareConstraintsService constraintsService,
            IEnvironmentInfo environmentInfo,
            IProgressMonitor progressMonitor,
            IUsbDeviceInfoService deviceInfoService,
            IDeviceFactory deviceFactory,
            IDriverService driverService)
        {
            this.logger = logger;
            this.configuration = configuration;
            this.updaterFactory = updaterFactory;
            this.buildVectorValidator = buildVectorValidator;
            this.constraintsService = constraintsService;
            this.environmentInfo = environmentInfo;
            this.progressMonitor = progressMonitor;
            this.deviceInfoService = deviceInfoService;
            this.deviceFactory = deviceFactory;
            this.driverService = driverService;
        }

        public ExitCode PerformUpgrade(IUpdateableDevice device)
        {
            var firmwareFile = configuration.FirmwareFile;
            var firmwareConfiguration = configuration.FirmwareConfiguration;
            // The flag only produces a log line; it changes nothing in validation.
            if (configuration.AllowDowngrade)
            {
                logger.LogDebug("The -d switch is deprecated: downgrades are allowed per default.");
            }

            var constraints = constraintsService.LoadConstraintsFromFile(configuration.FwVersionConstraintsXmlFilename);
            FirmwareVersion version;
            try
            {
                // The returned version is used only in the log line; only the up-to-date exception
                // is caught, and every other validation exception propagates.
                version = buildVectorValidator.Validate(constraints, firmwareFile, device, firmwareConfiguration.LanguageCode,
                    firmwareConfiguration.Region, firmwareConfiguration.TuneRegion, configuration.SkipSubtargets);
            }
            catch (FirmwareAlreadyUpToDateException exception)
            {
                logger.LogDebug(exception.Message);
                // Reports 100% with UpToDate, so the monitor ends in a final state even though
                // nothing was sent.
                progressMonitor.ProgressChanged(100, ProgressState.UpToDate);
                return ExitCode.FirmwareAlreadyUpToDate;
            }

            // The check follows validation, so an up-to-date device on ARM still returns
            // FirmwareAlreadyUpToDate instead of throwing.
            if (environmentInfo.IsArmProcessor)
            {
                throw new FirmwareUpdateNotSupportedOnArmException();
            }

            // With no protocol configured the factory chooses by device and file; otherwise an
            // unknown name throws before anything is sent.
            var updater = string.IsNullOrEmpty(configuration.Protocol)
                ? updaterFactory.GetFirmwareUpdater(device, firmwareFile)
                : updaterFactory.GetFirmwareUpdater(device, firmwareFile, ParseProtocol(configuration.Protocol));

            // The CSR serial number is read before the update: the device re-attaches during it.
            var usbDevice = configuration.SkipSerialNumberUpdate ? null : device as UsbUpdatableDevice;
            // The values are null when serial updating is skipped or the device is not a
            // UsbUpdatableDevice.
            var serialNumber = usbDevice?.FwuDevice.GetSerialNumber((int)usbDevice.FwuDevice.PrimaryGnpAddress);
            var dfuProductId = usbDevice?.FwuDevice.FirmwareUpdateModeProductId;

            logger.LogDebug($"Updating {device.GetType().Name} with '{firmwareFile}' to firmware {version}");
            updater.UpdateFirmware(progressMonitor);
            logger.LogDebug("Firmware update finished.");

            // Non-USB devices, and runs that skip the serial step, finish here.
            if (usbDevice == null)
            {
                return ExitCode.Success;
            }

            return UpdateSerialNumber(serialNumber, dfuProductId) ? ExitCode.Success : ExitCode.SuccessButSerialNumberUpdateFailed;
        }

        private static FirmwareUpdateProtocolId ParseProtocol(string protocol)
        {
            // Matching ignores case; IsDefined rejects numeric strings such as "42", which
            // TryParse accepts, unless a member has that value.
            if (Enum.TryParse(protocol, true, out FirmwareUpdateProtocolId protocolId) && Enum.IsDefined(protocolId))
            {
                return protocolId;
            }

            throw new UnknownFirmwareUpdateProtocolException($"Unknown firmware update protocol '{protocol}'");
        }

        /// <summary>
        /// Appends the new firmware version to the CSR serial number of the device; true when that succeeded.
        /// </summary>
        private bool UpdateSerialNumber(SerialNumber serialNumber, ProductId dfuProductId)
        {
            // Bridges the event callbacks to a blocking wait; TrySetResult keeps the first final
            // status and ignores later ones.
            var result = new TaskCompletionSource<CsrSerialNumberModifier.ProgressStatus>();
            var modifier = new CsrSerialNumberModifier(logger, false, deviceInfoService, deviceFactory, serialNumber, driverService);
            modifier.ProgressChanged += status =>
            {
                // DetectingDeviceInDfuMode is an intermediate step, and every other status counts
                // as final.
                if (status != CsrSerialNumberModifier.ProgressStatus.DetectingDeviceInDfuMode)
                {
                    result.TrySetResult(status);
                }
            };

            modifier.AppendFirmwareVersionToSerialNumber(dfuProductId.Value);
            // Blocks this thread for up to the timeout; it returns false if no final status
            // arrived.
            var finished = result.Task.Wait(SerialNumberUpdateTimeout);
            logger.LogDebug($"Serial number update: {(finished ? result.Task.Result.ToString() : "timed out")}");
            // Any final status other than Completed, or a timeout, yields false.
            return finished && result.Task.Result == CsrSerialNumberModifier.ProgressStatus.Completed;
        }
    }
}
