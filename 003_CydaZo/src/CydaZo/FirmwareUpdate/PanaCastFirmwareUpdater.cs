/*
 * Runs a firmware update on a PanaCast device and turns the outcome into an ExitCode instead of an
 * exception. Each call builds a new reboot checker and a PanaCastFwUpdater from the injected API
 * factory and progress monitor. It then updates the device with the configured firmware file and
 * disposes the updater afterwards. Known failure types each map to their own exit code; anything
 * else becomes UnknownError, the only case logged at error level with the exception attached.
 */
using System;
using System.Runtime.InteropServices;
using GNAudio.DeviceApis.FirmwareUpdate.Facade;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.PanaCast;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation;
using GNAudio.DeviceApis.PanaCast;
using Microsoft.Extensions.Logging;
using PanaCastAPI;

namespace CydaZo.FirmwareUpdate
{
    public class PanaCastFirmwareUpdater : IPanaCastFirmwareUpdater
    {
        private readonly ILogger logger;
        private readonly IPanaCastApiFactory panaCastApiFactory;
        private readonly FwuConfiguration configuration;
        private readonly IProgressMonitor progressMonitor;

        public PanaCastFirmwareUpdater(ILogger logger, IPanaCastApiFactory panaCastApiFactory,
            FwuConfiguration configuration, IProgressMonitor progressMonitor)
        {
            this.logger = logger;
            this.panaCastApiFactory = panaCastApiFactory;
            this.configuration = configuration;
            this.progressMonitor = progressMonitor;
        }

        public ExitCode PerformUpgrade(PanaCastDevice device)
        {
            try
            {
                // Built fresh on each call with fixed values of 10 and 60 seconds, then handed to
                // the updater.
                var rebootChecker = new PanaCastRebootChecker(
                    panaCastApiFactory,
                    TimeSpan.FromSeconds(10),
                    TimeSpan.FromSeconds(60));
                // The using block disposes the updater whether the update returns or throws,
                // before any catch below runs.
                using (var fwUpdater = new PanaCastFwUpdater(
                    logger,
                    panaCastApiFactory,
                    rebootChecker,
                    progressMonitor))
                {
                    // Only the serial number is passed on, not the device object itself.
                    fwUpdater.UpdateFirmware(
                        device.SerialNumber, configuration.FirmwareFile);
                    logger.LogDebug("Update successful.");

                    return ExitCode.Success;
                }
            }
            catch (ImageFileNotFoundManagedException exception)
            {
                logger.LogDebug("Failed to start update. " + exception.Message);
                return ExitCode.CannotOpenFirmwareFile;
            }
            catch (InvalidImageFileManagedException exception)
            {
                logger.LogDebug("Failed to start update. " + exception.Message);
                return ExitCode.InvalidFirmwareFile;
            }
            catch (DeviceBusyManagedException exception)
            {
                logger.LogDebug("Failed to start update. " + exception.Message);
                // A busy report from the managed API maps to FailedToStartFwUpdate, not to
                // DeviceBusy.
                return ExitCode.FailedToStartFwUpdate;
            }
            catch (GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation.DeviceBusyException exception)
            {
                // This busy exception comes from the validation namespace and is separate from
                // DeviceBusyManagedException above; only this one yields DeviceBusy.
                logger.LogDebug("The device is currently busy in a call or streaming. Firmware update aborted. " +
                                exception.Message);
                return ExitCode.DeviceBusy;
            }
            catch (DeviceNotFoundManagedException exception)
            {
                logger.LogDebug("Failed to start update. " + exception.Message);
                return ExitCode.NoMatchingDeviceAttached;
            }
            catch (SEHException exception)
            {
                // The runtime raises SEHException for an unhandled native structured exception, so
                // failures inside native code end up here.
                logger.LogDebug("Update failed. " + exception.Message);
                return ExitCode.FirmwareUpdateFailed;
            }
            catch (RebootTimeoutException exception)
            {
                logger.LogDebug("Return to normal mode failed. " + exception.Message);
                return ExitCode.ReturnToNormalModeTimeout;
            }
            catch (Exception exception)
            {
                // This general handler must stay last; placed earlier, it would catch every
                // exception before the specific mappings above.
                logger.LogError(exception, "Update failed. " + exception.Message);
                return ExitCode.UnknownError;
            }
        }
    }
}
