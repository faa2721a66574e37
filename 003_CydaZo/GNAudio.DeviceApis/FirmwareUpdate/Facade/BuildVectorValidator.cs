/*
 * Checks a firmware zip against the device it is meant for and returns the firmware's version. The
 * product id in the file must equal the device's normal-mode product id; language, region and tune
 * region are checked only when nonzero; then the minimum-version constraints are applied. Each
 * failing check throws its own exception, and the order decides which one is reported when several
 * fail, a product mismatch first.
 */
using System.Linq;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Constraints;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation;
using GNAudio.DeviceApis.GnProtocol;
using GNAudio.DeviceApis.UsbDeviceInformation;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade
{
    public class BuildVectorValidator : IBuildVectorValidator
    {
        public FirmwareVersion ValidateBuildVectorFile(FirmwareVersionConstraints constraints, string zipFilename, IUpdateableDevice device,
            int languageCode, int region, int tuneRegion)
        {
            var file = FirmwareFile.Read(zipFilename);
            var target = TargetProductId(device);
            if (file.ProductId != target)
            {
                throw new TargetMismatchException($"The firmware is for product {file.ProductId}, the device is product {target}");
            }

            // Zero means no language was asked for; e.g. 1033 appears in the message as 0409
            // through the X4 format.
            if (languageCode != 0 && !file.Languages.Contains(languageCode))
            {
                throw new LanguageNotFoundInBuildVectorException($"Language {languageCode:X4} is not in the firmware");
            }

            if (region != 0 && !file.Regions.Contains(region))
            {
                throw new RegionNotFoundInBuildVectorException($"Region {region} is not in the firmware");
            }

            if (tuneRegion != 0 && !file.TuneRegions.Contains(tuneRegion))
            {
                throw new TuneRegionNotFoundInBuildVectorException($"Tune region {tuneRegion} is not in the firmware");
            }

            // Null constraints skip the check, and a product without an entry in them allows every
            // version.
            if (constraints != null && !constraints.IsAllowed(target, file.Version))
            {
                throw new DowngradeNotAllowedException($"Firmware {file.Version} is below the minimum version allowed for product {target}");
            }

            return file.Version;
        }

        /// <summary>
        /// The normal-mode product id of the device the firmware must be built for.
        /// </summary>
        private static ProductId TargetProductId(IUpdateableDevice device) => device switch
        {
            UsbUpdatableDevice usb => usb.FwuDevice.NormalModeProductId,
            OtaUpdatableDevice ota => ota.ParentDevice.GetProductId(Address.HS1),
            RecoverDevice recover => ((GnpRecoverableDevice)recover.Device).NormalModeProductId,
            _ => null
        };
    }
}
