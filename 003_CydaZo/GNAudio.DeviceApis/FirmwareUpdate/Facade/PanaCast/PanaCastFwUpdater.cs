using System;
using GNAudio.DeviceApis.PanaCast;
using GNAudio.DeviceApis.UsbDeviceInformation;
using Microsoft.Extensions.Logging;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.PanaCast
{
    /// <summary>
    /// Updates the firmware of a PanaCast camera through the PanaCast API.
    /// </summary>
    public class PanaCastFwUpdater : IDisposable
    {
        private readonly ILogger logger;
        private readonly PanaCastRebootChecker rebootChecker;
        private readonly IProgressMonitor progressMonitor;
        private readonly IPanaCastApi api;

        public PanaCastFwUpdater(ILogger logger, IPanaCastApiFactory panaCastApiFactory,
            PanaCastRebootChecker rebootChecker, IProgressMonitor progressMonitor)
        {
            this.logger = logger;
            this.rebootChecker = rebootChecker;
            this.progressMonitor = progressMonitor;
            this.api = panaCastApiFactory.CreateApi();
        }

        /// <summary>
        /// Sends the image of the firmware zip to the camera, reporting progress, and returns once the camera
        /// answers again after its reboot.
        /// </summary>
        /// <exception cref="PanaCastAPI.ImageFileNotFoundManagedException">The firmware file does not exist.</exception>
        /// <exception cref="PanaCastAPI.InvalidImageFileManagedException">The file holds no image for this camera.</exception>
        /// <exception cref="PanaCastAPI.DeviceBusyManagedException">The camera is busy.</exception>
        /// <exception cref="PanaCastAPI.DeviceNotFoundManagedException">No camera with this serial number is attached.</exception>
        /// <exception cref="RebootTimeoutException">The camera did not come back.</exception>
        public void UpdateFirmware(SerialNumber serial, string firmwareFile)
        {
            var percentage = 0;
            this.progressMonitor.ProgressChanged(percentage, ProgressState.Starting);
            try
            {
                this.logger.LogDebug($"Sending '{firmwareFile}' to PanaCast camera {serial}");
                this.api.UpdateFirmware(serial.Value, firmwareFile, sent =>
                {
                    percentage = sent;
                    this.progressMonitor.ProgressChanged(percentage, ProgressState.UpdateInProgress);
                });

                this.logger.LogDebug("Image sent; waiting for the camera to reboot");
                var version = this.rebootChecker.WaitForReboot(serial);
                this.logger.LogDebug($"The camera runs firmware {version.FirmwareVersion}");
                this.progressMonitor.ProgressChanged(100, ProgressState.Finished);
            }
            catch (Exception)
            {
                this.progressMonitor.ProgressChanged(percentage, ProgressState.Failed);
                throw;
            }
        }

        public void Dispose()
        {
            this.api.Dispose();
        }
    }
}
