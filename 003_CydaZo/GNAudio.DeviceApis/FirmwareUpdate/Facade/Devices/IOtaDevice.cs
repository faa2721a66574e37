using GNAudio.DeviceApis.UsbDeviceInformation;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices
{
    /// <summary>
    /// A headset reached over the air through its dongle.
    /// </summary>
    public interface IOtaDevice
    {
        string Name { get; }
        VendorId FirmwareUpdateModeVendorId { get; }
        ProductId FirmwareUpdateModeProductId { get; }
        FirmwareUpdateProtocolId FirmwareUpdateProtocolId { get; }
    }
}
