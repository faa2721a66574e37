using System;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation
{
    /// <summary>
    /// The device already runs the firmware of the firmware file.
    /// </summary>
    public class FirmwareAlreadyUpToDateException : Exception
    {
        public FirmwareAlreadyUpToDateException(string message)
            : base(message)
        {
        }
    }
}
