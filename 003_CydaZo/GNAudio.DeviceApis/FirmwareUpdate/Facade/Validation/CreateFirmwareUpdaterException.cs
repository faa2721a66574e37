using System;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation
{
    /// <summary>
    /// No firmware updater could be created for the device.
    /// </summary>
    public class CreateFirmwareUpdaterException : Exception
    {
    }
}
