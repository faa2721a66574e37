using System;
using System.Diagnostics;
using System.Threading;
using GNAudio.DeviceApis.PanaCast;
using GNAudio.DeviceApis.UsbDeviceInformation;
using PanaCastAPI;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.PanaCast
{
    /// <summary>
    /// Waits for a PanaCast camera that reboots to answer again.
    /// </summary>
    public class PanaCastRebootChecker
    {
        private readonly IPanaCastApiFactory panaCastApiFactory;
        private readonly TimeSpan pollInterval;
        private readonly TimeSpan timeout;

        public PanaCastRebootChecker(IPanaCastApiFactory panaCastApiFactory, TimeSpan pollInterval, TimeSpan timeout)
        {
            this.panaCastApiFactory = panaCastApiFactory;
            this.pollInterval = pollInterval;
            this.timeout = timeout;
        }

        /// <summary>
        /// Asks the camera for its version every poll interval until it answers, and returns that version.
        /// </summary>
        /// <exception cref="RebootTimeoutException">The camera did not answer within the timeout.</exception>
        public PanaCastVersion WaitForReboot(SerialNumber serial)
        {
            var stopwatch = Stopwatch.StartNew();
            do
            {
                Thread.Sleep(this.pollInterval);
                try
                {
                    using (var api = this.panaCastApiFactory.CreateApi())
                    {
                        return api.GetFirmwareVersion(serial.Value);
                    }
                }
                catch (DeviceNotFoundManagedException)
                {
                    // Still rebooting.
                }
            }
            while (stopwatch.Elapsed < this.timeout);

            throw new RebootTimeoutException($"The camera '{serial}' did not come back within {this.timeout.TotalSeconds} s");
        }
    }
}
