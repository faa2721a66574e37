using GNAudio.DeviceApis.UsbDeviceInformation;

namespace CydaZo.Devices.Matching
{
    /// <summary>
    /// The serial number tells apart units that share the same vendor and product id.
    /// </summary>
    public interface IGnpDevice
    {
        /// <summary>
        /// Gets the serial number of the device
        /// </summary>
        SerialNumber SerialNumber { get; }
    }
}
