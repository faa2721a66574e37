using System;

namespace GNAudio.DeviceApis.PanaCast
{
    /// <summary>
    /// The versions a PanaCast camera reports.
    /// </summary>
    public class PanaCastVersion
    {
        public PanaCastVersion(Version firmwareVersion)
        {
            this.FirmwareVersion = firmwareVersion;
        }

        /// <summary>
        /// The firmware version; <c>null</c> when the camera reports none.
        /// </summary>
        public Version FirmwareVersion { get; }
    }
}
