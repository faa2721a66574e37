using System;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices
{
    /// <summary>
    /// Updates a device by sending the image of a firmware zip over the GN protocol.
    /// </summary>
    internal class GnpFirmwareUpdater : IFirmwareUpdater
    {
        private readonly string firmwareFile;
        private readonly Action<GnpImageTransfer> update;

        public GnpFirmwareUpdater(string firmwareFile, Action<GnpImageTransfer> update)
        {
            this.firmwareFile = firmwareFile;
            this.update = update;
        }

        public void UpdateFirmware(IProgressMonitor progressMonitor)
        {
            progressMonitor.ProgressChanged(0, ProgressState.Starting);
            this.update(new GnpImageTransfer(FirmwareFile.Read(this.firmwareFile).Image, progressMonitor));
            progressMonitor.ProgressChanged(100, ProgressState.Finished);
        }
    }
}
