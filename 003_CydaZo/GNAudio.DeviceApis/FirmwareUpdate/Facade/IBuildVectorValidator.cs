using GNAudio.DeviceApis.FirmwareUpdate.Facade.Constraints;
using GNAudio.DeviceApis.UsbDeviceInformation;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade
{
    public interface IBuildVectorValidator
    {
        /// <summary>
        /// Checks that the firmware zip is meant for the device, holds the language and regions asked for (0: any),
        /// and is allowed by the constraints (null: none). Returns the firmware version the zip holds.
        /// </summary>
        FirmwareVersion ValidateBuildVectorFile(FirmwareVersionConstraints constraints, string zipFilename, IUpdateableDevice device,
            int languageCode, int region, int tuneRegion);
    }
}
