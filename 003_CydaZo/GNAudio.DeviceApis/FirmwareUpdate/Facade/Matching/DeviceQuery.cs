/*
 * Collects, by chained calls on one mutable instance, the identification devices are matched
 * against, and turns it into a DeviceIdentifier. Each With… call replaces its field and returns
 * the same object, so a later call wins and every holder of the query sees it.
 */
using System.Collections.Generic;
using System.Linq;
using GNAudio.DeviceApis.UsbDeviceInformation;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Matching
{
    /// <summary>
    /// The identification a device is matched against. The With… methods change this query.
    /// </summary>
    public class DeviceQuery
    {
        private ProductId[] productIds = new ProductId[0];
        private ProductId[] dfuProductIds = new ProductId[0];
        private SerialNumber serialNumber;
        private DeviceInstanceId instanceId;

        public DeviceQuery WithProductIds(IEnumerable<ProductId> productIds)
        {
            // ToArray snapshots the sequence, so later changes to the caller's collection don't
            // reach the query.
            this.productIds = productIds.ToArray();
            return this;
        }

        public DeviceQuery WithDfuProductIds(IEnumerable<ProductId> dfuProductIds)
        {
            this.dfuProductIds = dfuProductIds.ToArray();
            return this;
        }

        public DeviceQuery WithSerialNumber(SerialNumber serialNumber)
        {
            this.serialNumber = serialNumber;
            return this;
        }

        public DeviceQuery WithInstanceId(DeviceInstanceId instanceId)
        {
            this.instanceId = instanceId;
            return this;
        }

        public DeviceIdentifier GetIdentifier()
        {
            // An instance id never set is null and gives an absent Option; DeviceInstanceId.None
            // is an object, so it gives a present one.
            return new DeviceIdentifier(
                new Option<SerialNumber>(this.serialNumber),
                this.productIds,
                new Option<DeviceInstanceId>(this.instanceId),
                this.dfuProductIds);
        }
    }
}
