/*
 * Holds a headset reached through a dongle: its name, the vendor and product ids it shows in
 * firmware-update mode, and its protocol, all fixed at construction.
 */
using GNAudio.DeviceApis.UsbDeviceInformation;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices
{
    internal class OtaDevice : IOtaDevice
    {
        public OtaDevice(string name, VendorId vendorId, ProductId productId, FirmwareUpdateProtocolId protocolId)
        {
            this.Name = name;
            this.FirmwareUpdateModeVendorId = vendorId;
            this.FirmwareUpdateModeProductId = productId;
            this.FirmwareUpdateProtocolId = protocolId;
        }

        public string Name { get; }
        public VendorId FirmwareUpdateModeVendorId { get; }
        public ProductId FirmwareUpdateModeProductId { get; }
        public FirmwareUpdateProtocolId FirmwareUpdateProtocolId { get; }
    }
}
