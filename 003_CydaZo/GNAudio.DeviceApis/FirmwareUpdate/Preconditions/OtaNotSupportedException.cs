using System;

namespace GNAudio.DeviceApis.FirmwareUpdate.Preconditions
{
    /// <summary>
    /// The device cannot be updated over the air; connect it with a USB cable.
    /// </summary>
    public class OtaNotSupportedException : Exception
    {
    }
}
