using System;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation
{
    /// <summary>
    /// The headset is not connected to its base or dongle.
    /// </summary>
    public class HeadsetNotConnectedException : Exception
    {
    }
}
