using System;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation
{
    /// <summary>
    /// More than one attached device matches the device identification parameters.
    /// </summary>
    public class AmbiguousDeviceIdentificationException : Exception
    {
        public AmbiguousDeviceIdentificationException()
            : base("More than one attached device matches the device identification parameters.")
        {
        }
    }
}
