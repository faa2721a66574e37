/*
 * Holds the vendor id, product id, serial number and device instance id of one attached USB
 * device, set once by the constructor; UsbDeviceInfoService creates it as its HID subclass.
 */
namespace GNAudio.DeviceApis.UsbDeviceInformation
{
    /// <summary>
    /// An attached USB device.
    /// </summary>
    public class UsbDeviceInfo
    {
        public UsbDeviceInfo(VendorId vendorId, ProductId productId, SerialNumber serialNumber, DeviceInstanceId deviceInstanceId)
        {
            this.VendorId = vendorId;
            this.ProductId = productId;
            this.SerialNumber = serialNumber;
            this.DeviceInstanceId = deviceInstanceId;
        }

        public VendorId VendorId { get; }
        public ProductId ProductId { get; }
        public SerialNumber SerialNumber { get; }
        public DeviceInstanceId DeviceInstanceId { get; }
    }
}
