using System;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation
{
    /// <summary>
    /// The firmware update driver could not be loaded.
    /// </summary>
    public class DfuDriverLoadingException : Exception
    {
    }
}
