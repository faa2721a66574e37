using System;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation
{
    /// <summary>
    /// The requested region is not in the firmware file's build vector.
    /// </summary>
    public class RegionNotFoundInBuildVectorException : Exception
    {
        public RegionNotFoundInBuildVectorException(string message)
            : base(message)
        {
        }
    }
}
