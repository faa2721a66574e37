using GNAudio.DeviceApis.UsbDeviceInformation;

namespace CydaZo.Devices.Matching
{
    /// <summary>
    /// Required device identification info
    /// </summary>
    public interface IDeviceInfo
    {
        /// <summary>
        /// Vendor and product id name a USB product, not an individual unit.
        /// </summary>
        VendorId VendorId { get; }

        ProductId ProductId { get; }
    }
}
