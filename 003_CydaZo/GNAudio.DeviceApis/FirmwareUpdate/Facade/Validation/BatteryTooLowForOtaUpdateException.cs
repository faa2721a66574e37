using System;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation
{
    /// <summary>
    /// The headset's battery is too low for an update over the air.
    /// </summary>
    public class BatteryTooLowForOtaUpdateException : Exception
    {
    }
}
