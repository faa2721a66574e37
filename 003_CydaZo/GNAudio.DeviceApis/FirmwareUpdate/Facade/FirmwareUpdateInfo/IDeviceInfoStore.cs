namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.FirmwareUpdateInfo
{
    /// <summary>
    /// The per-user store of added device firmware update info (DeviceInfo.xml) files.
    /// </summary>
    public interface IDeviceInfoStore
    {
        /// <summary>
        /// Copies the file into the store, replacing an added file of the same name.
        /// </summary>
        void AddDeviceFwuInfoFile(string filename);

        /// <summary>
        /// Deletes every added file.
        /// </summary>
        ClearResult Clear();
    }
}
