/*
 * Forwards IPanaCastApi calls to the SDK's managed API object it wraps, and disposes that object.
 */
using System;
using PanaCastAPI;

namespace GNAudio.DeviceApis.PanaCast
{
    /// <summary>
    /// <see cref="IPanaCastApi"/> over Altia's PanaCast SDK.
    /// </summary>
    internal class PanaCastApi : IPanaCastApi
    {
        private readonly PanaCastManagedApi api;

        public PanaCastApi(PanaCastManagedApi api)
        {
            this.api = api;
        }

        public PanaCastVersion GetFirmwareVersion(string serial)
        {
            // A string Version.TryParse rejects, such as "abc" or a lone "5", gives a
            // PanaCastVersion whose FirmwareVersion is null.
            return new PanaCastVersion(Version.TryParse(this.api.GetFirmwareVersion(serial), out var version) ? version : null);
        }

        public void UpdateFirmware(string serial, string firmwareFile, Action<int> progress)
        {
            this.api.UpgradeFirmware(serial, firmwareFile, progress);
        }

        public void Dispose()
        {
            this.api.Dispose();
        }
    }
}
