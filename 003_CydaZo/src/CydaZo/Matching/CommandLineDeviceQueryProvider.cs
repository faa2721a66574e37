/*
 * Turns the device identification settings into a new DeviceQuery on each call. Product IDs and
 * DFU product IDs are always added. The serial number and device instance ID are parsed and added
 * only when they are not null.
 */
using System.Linq;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Matching;
using GNAudio.DeviceApis.UsbDeviceInformation;
using CydaZo.Configuration;

namespace CydaZo.Matching
{
    internal class CommandLineDeviceQueryProvider : IDeviceQueryProvider
    {
        private readonly DeviceIdentificationSettings settings;

        public CommandLineDeviceQueryProvider(DeviceIdentificationSettings settings)
        {
            this.settings = settings;
        }

        public DeviceQuery GetDeviceQuery()
        {
            var query = new DeviceQuery();

            query.WithProductIds(settings.ProductIds.Select(pid => new ProductId(pid)));
            query.WithDfuProductIds(settings.DfuProductIds.Select(pid => new ProductId(pid)));

            if (settings.SerialNumber != null)
            {
                query.WithSerialNumber(SerialNumber.Parse(settings.SerialNumber));
            }

            if (settings.DeviceInstanceId != null)
            {
                query.WithInstanceId(DeviceInstanceId.Parse(settings.DeviceInstanceId));
            }

            return query;
        }
    }
}
