/*
 * Bundles the four criteria a query matches a device by. The sequences are kept as passed, so a
 * lazy sequence is evaluated again on each enumeration, and nothing here checks for null.
 */
using System.Collections.Generic;
using GNAudio.DeviceApis.UsbDeviceInformation;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Matching
{
    /// <summary>
    /// What a <see cref="DeviceQuery"/> identifies a device by; an empty list or option means "any".
    /// </summary>
    public class DeviceIdentifier
    {
        public DeviceIdentifier(Option<SerialNumber> serialNumber, IEnumerable<ProductId> productIds,
            Option<DeviceInstanceId> deviceInstanceId, IEnumerable<ProductId> dfuProductIds)
        {
            this.SerialNumber = serialNumber;
            this.ProductIds = productIds;
            this.DeviceInstanceId = deviceInstanceId;
            this.DfuProductIds = dfuProductIds;
        }

        public Option<SerialNumber> SerialNumber { get; }
        public IEnumerable<ProductId> ProductIds { get; }
        public Option<DeviceInstanceId> DeviceInstanceId { get; }
        public IEnumerable<ProductId> DfuProductIds { get; }
    }
}
