using System;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation
{
    /// <summary>
    /// The requested language is not in the firmware file's build vector.
    /// </summary>
    public class LanguageNotFoundInBuildVectorException : Exception
    {
        public LanguageNotFoundInBuildVectorException(string message)
            : base(message)
        {
        }
    }
}
