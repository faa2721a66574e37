using System;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation
{
    /// <summary>
    /// The charging case's battery is too low for an update.
    /// </summary>
    public class ChargingCaseBatteryLevelTooLowException : Exception
    {
    }
}
