/*
 * Holds the number of files a clear deleted; it is zero when the folder did not exist.
 */
namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.FirmwareUpdateInfo
{
    /// <summary>
    /// What <see cref="IDeviceInfoStore.Clear"/> removed.
    /// </summary>
    public class ClearResult
    {
        public ClearResult(int deletedFiles)
        {
            this.DeletedFiles = deletedFiles;
        }

        public int DeletedFiles { get; }
    }
}
