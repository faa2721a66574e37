using System;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation
{
    /// <summary>
    /// The device is busy in a call or streaming.
    /// </summary>
    public class DeviceBusyException : Exception
    {
    }
}
