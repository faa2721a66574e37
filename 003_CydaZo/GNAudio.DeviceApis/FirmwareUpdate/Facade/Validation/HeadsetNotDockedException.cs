using System;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation
{
    /// <summary>
    /// The headset is not docked in its base.
    /// </summary>
    public class HeadsetNotDockedException : Exception
    {
    }
}
