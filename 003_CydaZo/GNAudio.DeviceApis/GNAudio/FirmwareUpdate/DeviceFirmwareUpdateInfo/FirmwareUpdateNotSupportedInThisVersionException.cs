using System;

namespace GNAudio.FirmwareUpdate.DeviceFirmwareUpdateInfo
{
    /// <summary>
    /// The device's firmware needs a newer version of this application to be updated.
    /// </summary>
    public class FirmwareUpdateNotSupportedInThisVersionException : Exception
    {
    }
}
