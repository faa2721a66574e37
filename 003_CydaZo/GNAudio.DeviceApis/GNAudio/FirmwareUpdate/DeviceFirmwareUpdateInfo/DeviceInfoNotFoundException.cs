using System;

namespace GNAudio.FirmwareUpdate.DeviceFirmwareUpdateInfo
{
    /// <summary>
    /// A DeviceInfo file does not exist.
    /// </summary>
    public class DeviceInfoNotFoundException : Exception
    {
        /// <summary>
        /// The message quotes the path exactly as it was passed.
        /// </summary>
        public DeviceInfoNotFoundException(string filename)
            : base($"DeviceInfo file not found: '{filename}'")
        {
        }
    }
}
