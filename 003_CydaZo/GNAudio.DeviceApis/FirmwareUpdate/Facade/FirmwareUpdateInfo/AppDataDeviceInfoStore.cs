/*
 * Copies added files into the configured folder and deletes them again on Clear.
 */
using System.IO;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.FirmwareUpdateInfo
{
    /// <summary>
    /// Keeps the added files in <see cref="IFirmwareUpdateInfoSettings.FirmwareUpdateInfoPath"/>.
    /// </summary>
    public class AppDataDeviceInfoStore : IDeviceInfoStore
    {
        private readonly IFirmwareUpdateInfoSettings settings;

        public AppDataDeviceInfoStore(IFirmwareUpdateInfoSettings settings)
        {
            this.settings = settings;
        }

        public void AddDeviceFwuInfoFile(string filename)
        {
            // Creating the folder first lets the first add work; the call does nothing if the
            // folder exists.
            Directory.CreateDirectory(this.settings.FirmwareUpdateInfoPath);
            // Overwrite is on, so adding a file whose name is already stored replaces it.
            File.Copy(filename, Path.Combine(this.settings.FirmwareUpdateInfoPath, Path.GetFileName(filename)), true);
        }

        public ClearResult Clear()
        {
            if (!Directory.Exists(this.settings.FirmwareUpdateInfoPath))
            {
                return new ClearResult(0);
            }

            // Only files directly in the folder are deleted and counted; subfolders stay.
            var files = Directory.GetFiles(this.settings.FirmwareUpdateInfoPath);
            foreach (var file in files)
            {
                File.Delete(file);
            }

            return new ClearResult(files.Length);
        }
    }
}
