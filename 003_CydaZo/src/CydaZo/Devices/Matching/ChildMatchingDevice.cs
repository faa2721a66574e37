/*
 * Presents a device reached over the air through a parent device as a matchable device. Serial
 * number, product id and firmware version are read from the parent at address HS1 and cached after
 * the first read. Name, vendor id, DFU product id and update protocol come from the OTA device
 * description. Busy state is read from the parent at address BASE on every access, and updating
 * goes through an OtaUpdatableDevice that pairs the OTA device with its parent.
 */
using System.Collections.Generic;
using GNAudio.DeviceApis.FirmwareUpdate;
using GNAudio.DeviceApis.FirmwareUpdate.Facade;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices;
using GNAudio.DeviceApis.GnProtocol;
using GNAudio.DeviceApis.UsbDeviceInformation;

namespace CydaZo.Devices.Matching
{
    public class ChildMatchingDevice : MatchingDevice, IGnpDevice
    {
        private readonly IDevice parent;
        private IOtaDevice otaDevice;
        /// <summary>
        /// These three start null and are filled on first read; if the parent returns null, the
        /// field stays null and the next access queries the parent again.
        /// </summary>
        private SerialNumber serialNumber;
        private ProductId productId;
        private FirmwareVersion firmwareVersion;

        public ChildMatchingDevice(IDevice parent, IOtaDevice otaDevice)
        {
            this.parent = parent;
            this.otaDevice = otaDevice;
        }

        public override bool IsBusy
        {
            get
            {
                bool isBusy = false;
                // A NACK from the parent is swallowed, so the property reports not busy instead of
                // throwing to the caller.
                try
                {
                    isBusy = GNAudio.DeviceApis.FirmwareUpdate.DeviceExtensions.IsBusy(parent, Address.BASE);
                }
                catch (GnpNackException)
                {
                }

                return isBusy;
            }
        }

        public override SerialNumber SerialNumber
        {
            get { return serialNumber ?? (serialNumber = parent.GetSerialNumber((int)Address.HS1)); }
        }

        public override VendorId VendorId
        {
            get { return otaDevice.FirmwareUpdateModeVendorId; }
        }

        public override ProductId ProductId
        {
            get
            {
                if (productId == null)
                {
                    productId = GNAudio.DeviceApis.FirmwareUpdate.DeviceExtensions.GetProductId(parent, Address.HS1);
                }

                return productId;
            }
        }

        public override string Name
        {
            get { return otaDevice.Name; }
        }

        public override DeviceInstanceId DeviceInstanceId
        {
            // Always None, so a query that names a specific instance id matches this device only
            // if that id equals None.
            get { return DeviceInstanceId.None; }
        }

        public override ProductId DfuProductId
        {
            get { return otaDevice.FirmwareUpdateModeProductId; }
        }

        public override FirmwareVersion FirmwareVersion
        {
            get
            {
                if (firmwareVersion == null)
                {
                    firmwareVersion = parent.GetFirmwareVersion((int)Address.HS1);
                }

                return firmwareVersion;
            }
        }

        public override IReadOnlyList<FirmwareUpdateProtocolId> FirmwareUpdateProtocolIds
        {
            // Builds a new one-element list on each access, holding only the OTA device's
            // protocol.
            get { return new List<FirmwareUpdateProtocolId> { otaDevice.FirmwareUpdateProtocolId }; }
        }

        public override string ToString()
        {
            return otaDevice.Name;
        }

        public override bool Equals(MatchingDevice other)
        {
            // Only another IGnpDevice can be equal; any other MatchingDevice, or null, becomes
            // null after the cast and gives false.
            return Equals(other as IGnpDevice);
        }

        public bool Equals(IGnpDevice other)
        {
            // Equality rests on the serial number alone, and the first comparison triggers the
            // read from the parent.
            return other != null && SerialNumber == other.SerialNumber;
        }

        internal override IUpdateableDevice GetUpdatableDevice()
        {
            return new OtaUpdatableDevice(otaDevice, parent);
        }
    }
}
