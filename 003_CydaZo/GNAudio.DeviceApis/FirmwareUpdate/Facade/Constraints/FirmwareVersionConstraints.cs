using System.Collections.Generic;
using GNAudio.DeviceApis.UsbDeviceInformation;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Constraints
{
    /// <summary>
    /// The lowest firmware version each product may be given, read from FwVersionConstraints.xml.
    /// </summary>
    public class FirmwareVersionConstraints
    {
        private readonly IReadOnlyDictionary<ProductId, FirmwareVersion> minimumVersions;

        public FirmwareVersionConstraints(IReadOnlyDictionary<ProductId, FirmwareVersion> minimumVersions)
        {
            this.minimumVersions = minimumVersions;
        }

        /// <summary>
        /// Whether a device with <paramref name="productId"/> may be given firmware <paramref name="version"/>.
        /// </summary>
        public bool IsAllowed(ProductId productId, FirmwareVersion version)
        {
            return !this.minimumVersions.TryGetValue(productId, out var minimumVersion)
                   || !version.IsDowngradeFrom(minimumVersion);
        }
    }
}
