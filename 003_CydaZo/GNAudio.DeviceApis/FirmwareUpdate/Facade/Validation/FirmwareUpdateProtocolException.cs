using System;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation
{
    /// <summary>
    /// The requested firmware update protocol cannot be used for the device.
    /// </summary>
    public class FirmwareUpdateProtocolException : Exception
    {
    }
}
