using System;

namespace GNAudio.FirmwareUpdate.DeviceFirmwareUpdateInfo
{
    /// <summary>
    /// A DeviceInfo file is not valid.
    /// </summary>
    public class DeviceInfoFormatException : Exception
    {
        /// <summary>
        /// innerException is null when a Device entry lacks a required value.
        /// </summary>
        public DeviceInfoFormatException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
