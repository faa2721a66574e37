using System;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation
{
    /// <summary>
    /// Firmware update is not supported on an ARM processor.
    /// </summary>
    public class FirmwareUpdateNotSupportedOnArmException : Exception
    {
    }
}
