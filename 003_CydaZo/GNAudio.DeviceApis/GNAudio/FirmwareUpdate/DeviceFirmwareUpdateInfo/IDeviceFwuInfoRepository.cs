using System.Collections.Generic;

namespace GNAudio.FirmwareUpdate.DeviceFirmwareUpdateInfo
{
    /// <summary>
    /// The devices of the loaded DeviceInfo files.
    /// </summary>
    public interface IDeviceFwuInfoRepository : IEnumerable<Device>
    {
    }
}
