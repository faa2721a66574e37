using System.Collections.Generic;

namespace GNAudio.FirmwareUpdate.DeviceFirmwareUpdateInfo
{
    /// <summary>
    /// Reads DeviceInfo.xml files.
    /// </summary>
    public interface IDeviceInfoParser
    {
        /// <summary>
        /// Reads the files in order; a device replaces an earlier one with the same ProductId.
        /// </summary>
        /// <exception cref="DeviceInfoNotFoundException">A file does not exist.</exception>
        /// <exception cref="DeviceInfoFormatException">A file is not a valid DeviceInfo file.</exception>
        IDeviceFwuInfoRepository LoadFrom(IEnumerable<string> filenames);
    }
}
