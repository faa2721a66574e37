using System;
using GNAudio.DeviceApis.UsbDeviceInformation;
using GNAudio.DeviceApis.UsbDeviceScanning;
using Device = GNAudio.FirmwareUpdate.DeviceFirmwareUpdateInfo.Device;
using SdkDevice = Fenlario.NET.Sdk.Core.Types.IDevice;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices
{
    /// <summary>
    /// A device attached in firmware-update mode, which takes a firmware image over the GN protocol.
    /// </summary>
    internal class GnpRecoverableDevice : IRecoverableDevice
    {
        private readonly Device info;

        /// <param name="session">The SDK session that reaches the device.</param>
        /// <param name="info">The device info of the device in normal mode.</param>
        /// <param name="isDevice">Tells the SDK device that is this device in firmware-update mode.</param>
        /// <param name="installedVersion">Reads the firmware version once the device is back in normal mode;
        /// null when the device comes back as a USB device with the same serial number.</param>
        public GnpRecoverableDevice(FenlarioDeviceSession session, Device info, Func<SdkDevice, bool> isDevice,
            Func<FirmwareVersion> installedVersion = null)
        {
            this.Session = session;
            this.info = info;
            this.IsDevice = isDevice;
            this.InstalledVersion = installedVersion;
        }

        public string Name => this.info.Name;

        public FirmwareUpdateProtocolId FirmwareUpdateProtocolId => this.info.Protocol.Id;

        public ProductId NormalModeProductId => this.info.ProductId;

        public FenlarioDeviceSession Session { get; }

        public Func<SdkDevice, bool> IsDevice { get; }

        public Func<FirmwareVersion> InstalledVersion { get; }
    }
}
