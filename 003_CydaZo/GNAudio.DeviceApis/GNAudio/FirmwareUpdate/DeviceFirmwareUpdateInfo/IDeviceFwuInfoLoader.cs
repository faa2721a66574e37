namespace GNAudio.FirmwareUpdate.DeviceFirmwareUpdateInfo
{
    /// <summary>
    /// Loads the device firmware update info in use.
    /// </summary>
    public interface IDeviceFwuInfoLoader
    {
        /// <summary>
        /// Loads the configured DeviceInfo.xml file ('-x') and then every file added to the store.
        /// </summary>
        IDeviceFwuInfoRepository LoadDefaultDeviceFwuInfo();
    }
}
