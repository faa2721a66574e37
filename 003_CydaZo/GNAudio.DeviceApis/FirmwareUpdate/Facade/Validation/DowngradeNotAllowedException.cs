using System;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation
{
    /// <summary>
    /// The firmware version constraints do not allow this firmware on the device.
    /// </summary>
    public class DowngradeNotAllowedException : Exception
    {
        public DowngradeNotAllowedException(string message)
            : base(message)
        {
        }
    }
}
