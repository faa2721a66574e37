using System;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation
{
    /// <summary>
    /// The device identification parameters are in conflict with each other.
    /// </summary>
    public class DeviceMatchingException : Exception
    {
        public DeviceMatchingException(string message)
            : base(message)
        {
        }
    }
}
