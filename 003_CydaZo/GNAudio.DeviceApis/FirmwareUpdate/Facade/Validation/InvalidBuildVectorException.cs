using System;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation
{
    /// <summary>
    /// The build vector of the firmware file is missing or not valid.
    /// </summary>
    public class InvalidBuildVectorException : Exception
    {
        public InvalidBuildVectorException(string message)
            : base(message)
        {
        }
    }
}
