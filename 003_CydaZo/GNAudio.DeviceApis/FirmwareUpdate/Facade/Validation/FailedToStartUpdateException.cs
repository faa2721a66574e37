using System;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation
{
    /// <summary>
    /// The firmware update could not be started.
    /// </summary>
    public class FailedToStartUpdateException : Exception
    {
        public FailedToStartUpdateException(string message)
            : base(message)
        {
        }
    }
}
