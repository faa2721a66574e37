/*
 * Exception for a firmware update that failed, carrying only the caller's message.
 */
using System;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation
{
    /// <summary>
    /// The firmware update failed.
    /// </summary>
    public class FirmwareUpdateFailedException : Exception
    {
        public FirmwareUpdateFailedException(string message)
            : base(message)
        {
        }
    }
}
