using System;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation
{
    /// <summary>
    /// The firmware file cannot be opened.
    /// </summary>
    public class CannotOpenFirmwareFileException : Exception
    {
        public CannotOpenFirmwareFileException(string fileName)
            : base($"Cannot open the firmware file '{fileName}'.")
        {
        }
    }
}
