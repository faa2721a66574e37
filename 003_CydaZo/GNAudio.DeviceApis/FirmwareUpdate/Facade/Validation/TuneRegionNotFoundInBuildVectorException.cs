using System;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation
{
    /// <summary>
    /// The requested tune region is not in the firmware file's build vector.
    /// </summary>
    public class TuneRegionNotFoundInBuildVectorException : Exception
    {
        public TuneRegionNotFoundInBuildVectorException(string message)
            : base(message)
        {
        }
    }
}
