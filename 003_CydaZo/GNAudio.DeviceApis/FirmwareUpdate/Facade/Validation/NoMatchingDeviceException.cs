using System;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation
{
    /// <summary>
    /// No attached device matches the device identification parameters.
    /// </summary>
    public class NoMatchingDeviceException : Exception
    {
        public NoMatchingDeviceException()
            : base("No attached device matches the device identification parameters.")
        {
        }
    }
}
