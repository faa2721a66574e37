namespace GNAudio.DeviceApis.UsbDeviceInformation
{
    /// <summary>
    /// An attached USB HID device, with its product name and whether it speaks the GN protocol.
    /// </summary>
    public class UsbHidDeviceInfo : UsbDeviceInfo
    {
        public UsbHidDeviceInfo(VendorId vendorId, ProductId productId, SerialNumber serialNumber,
            DeviceInstanceId deviceInstanceId, string name, bool isGnProtocolSupported)
            : base(vendorId, productId, serialNumber, deviceInstanceId)
        {
            this.Name = name;
            this.IsGnProtocolSupported = isGnProtocolSupported;
        }

        public string Name { get; }
        public bool IsGnProtocolSupported { get; }
    }
}
