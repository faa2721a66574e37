using System;

namespace GNAudio.FirmwareUpdate.DeviceFirmwareUpdateInfo
{
    /// <summary>
    /// The device's firmware cannot be updated.
    /// </summary>
    public class FirmwareUpdateNotSupportedForDeviceException : Exception
    {
    }
}
