using GNAudio.DeviceApis.UsbDeviceInformation;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices
{
    /// <summary>
    /// Decides from the device info which attached devices are known, and creates their device objects.
    /// </summary>
    public interface IDeviceFactory
    {
        bool IsKnownDevice(UsbDeviceInfo deviceInfo, out bool isFirmwareUpdateSupported, out bool hasRecoveryMode);

        bool IsDongleDevice(UsbHidDeviceInfo deviceInfo);

        IDevice CreateFwuDevice(UsbHidDeviceInfo deviceInfo);

        /// <summary>
        /// The headset behind a dongle whose firmware-update-mode product id is given; null if it is not known.
        /// </summary>
        IOtaDevice CreateOtaDevice(ProductId dfuPid);

        /// <summary>
        /// The device if it is attached in firmware-update (recovery) mode; else null.
        /// </summary>
        IRecoverableDevice CreateRecoverableDevice(UsbDeviceInfo deviceInfo);

        IRecoverableDevice CreateFenlarioMotionOffice();
    }
}
