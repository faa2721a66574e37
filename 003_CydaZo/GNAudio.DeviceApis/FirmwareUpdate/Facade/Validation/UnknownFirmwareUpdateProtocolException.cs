using System;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation
{
    /// <summary>
    /// The firmware update protocol is not known.
    /// </summary>
    public class UnknownFirmwareUpdateProtocolException : Exception
    {
        public UnknownFirmwareUpdateProtocolException(string message)
            : base(message)
        {
        }
    }
}
