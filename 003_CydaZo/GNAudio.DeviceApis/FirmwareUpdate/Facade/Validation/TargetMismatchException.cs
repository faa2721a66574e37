using System;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation
{
    /// <summary>
    /// The firmware file is for another device.
    /// </summary>
    public class TargetMismatchException : Exception
    {
        public TargetMismatchException(string message)
            : base(message)
        {
        }
    }
}
