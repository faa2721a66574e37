/*
 * Runs the build-vector checks of IBuildVectorValidator and then, when asked, refuses a zip whose
 * version equals what the device runs now. The current version depends on the device's kind: a
 * property for a USB device, a GNP read at the headset address for an over-the-air device, and
 * Unknown for anything else.
 */
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Constraints;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation;
using GNAudio.DeviceApis.UsbDeviceInformation;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade
{
    public class FirmwareBuildVectorValidator : IFirmwareBuildVectorValidator
    {
        private readonly IBuildVectorValidator buildVectorValidator;

        public FirmwareBuildVectorValidator(IBuildVectorValidator buildVectorValidator)
        {
            this.buildVectorValidator = buildVectorValidator;
        }

        public FirmwareVersion Validate(FirmwareVersionConstraints constraints, string zipFilename, IUpdateableDevice device,
            int languageCode, int region, int tuneRegion, bool skipIfUpToDate)
        {
            var version = this.buildVectorValidator.ValidateBuildVectorFile(constraints, zipFilename, device, languageCode, region, tuneRegion);
            // The device is queried only when skipIfUpToDate is set, since && stops short
            // otherwise.
            if (skipIfUpToDate && version == CurrentVersion(device))
            {
                throw new FirmwareAlreadyUpToDateException($"The device already runs firmware {version}");
            }

            return version;
        }

        private static FirmwareVersion CurrentVersion(IUpdateableDevice device) => device switch
        {
            UsbUpdatableDevice usb => usb.FwuDevice.FirmwareVersion,
            OtaUpdatableDevice ota => ota.ParentDevice.GetFirmwareVersion((int)GnProtocol.Address.HS1),
            _ => FirmwareVersion.Unknown
        };
    }
}
