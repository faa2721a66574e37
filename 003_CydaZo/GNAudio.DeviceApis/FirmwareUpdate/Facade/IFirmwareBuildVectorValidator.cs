using GNAudio.DeviceApis.FirmwareUpdate.Facade.Constraints;
using GNAudio.DeviceApis.UsbDeviceInformation;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade
{
    public interface IFirmwareBuildVectorValidator
    {
        /// <summary>
        /// Validates the firmware zip for the device as <see cref="IBuildVectorValidator"/> does and, when
        /// <paramref name="skipIfUpToDate"/> is set, refuses firmware the device already runs.
        /// Returns the firmware version the zip holds.
        /// </summary>
        FirmwareVersion Validate(FirmwareVersionConstraints constraints, string zipFilename, IUpdateableDevice device,
            int languageCode, int region, int tuneRegion, bool skipIfUpToDate);
    }
}
