using System;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation
{
    /// <summary>
    /// The device manager could not be initialized.
    /// </summary>
    public class DeviceManagementException : Exception
    {
    }
}
