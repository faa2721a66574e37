using System;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.PanaCast
{
    /// <summary>
    /// The camera did not come back after its firmware update.
    /// </summary>
    public class RebootTimeoutException : Exception
    {
        public RebootTimeoutException(string message)
            : base(message)
        {
        }
    }
}
