using System;

namespace GNAudio.DeviceApis.PanaCast
{
    /// <summary>
    /// The PanaCast cameras, addressed by their USB serial number. Throws the exceptions of the PanaCast SDK
    /// (<c>PanaCastAPI.*ManagedException</c>).
    /// </summary>
    public interface IPanaCastApi : IDisposable
    {
        PanaCastVersion GetFirmwareVersion(string serial);

        /// <summary>
        /// Sends the image of the firmware zip to the camera, reporting the percentage sent; the camera then reboots.
        /// </summary>
        void UpdateFirmware(string serial, string firmwareFile, Action<int> progress);
    }
}
