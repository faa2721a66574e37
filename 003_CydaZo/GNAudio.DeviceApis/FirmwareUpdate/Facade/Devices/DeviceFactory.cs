/*
 * Builds the device objects of the firmware update facade from repository entries found by product
 * id. USB HID devices are looked up in the session by transport id and wrapped with their entry;
 * OTA devices are found by firmware-update-mode product id among non-dongle entries; recoverable
 * devices get the session, their entry and a predicate that picks their session device.
 */
using System;
using System.Linq;
using GNAudio.DeviceApis.GnProtocol.UsbHid;
using GNAudio.DeviceApis.UsbDeviceInformation;
using GNAudio.DeviceApis.UsbDeviceScanning;
using GNAudio.FirmwareUpdate.DeviceFirmwareUpdateInfo;
using Device = GNAudio.FirmwareUpdate.DeviceFirmwareUpdateInfo.Device;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices
{
    public class DeviceFactory : IDeviceFactory
    {
        private readonly FenlarioDeviceSession session;
        private readonly IDeviceFwuInfoRepository repository;

        public DeviceFactory(FenlarioDeviceSession session, IDeviceFwuInfoRepository repository)
        {
            this.session = session;
            this.repository = repository;
        }

        /// <summary>
        /// A device is known if its product id is a normal-mode id, or failing that a
        /// firmware-update-mode id, of some entry. Only the normal-mode match sets
        /// isFirmwareUpdateSupported, so a device seen in update mode is known but reports false;
        /// hasRecoveryMode comes from whichever entry was found.
        /// </summary>
        public bool IsKnownDevice(UsbDeviceInfo deviceInfo, out bool isFirmwareUpdateSupported, out bool hasRecoveryMode)
        {
            var normal = this.ByProductId(deviceInfo.ProductId);
            var device = normal ?? this.repository.FirstOrDefault(d => d.FirmwareUpdateModeProductId == deviceInfo.ProductId);
            isFirmwareUpdateSupported = normal != null;
            hasRecoveryMode = device?.HasRecoveryMode ?? false;
            return device != null;
        }

        /// <summary>
        /// An unknown product id counts as no dongle.
        /// </summary>
        public bool IsDongleDevice(UsbHidDeviceInfo deviceInfo) => this.ByProductId(deviceInfo.ProductId)?.IsDongle ?? false;

        public IDevice CreateFwuDevice(UsbHidDeviceInfo deviceInfo)
        {
            // Both the repository entry and the session device must exist, otherwise
            // InvalidOperationException; the device instance id is the session's transport id.
            var info = this.ByProductId(deviceInfo.ProductId)
                ?? throw new InvalidOperationException($"No device info for product {deviceInfo.ProductId}");
            var device = this.session.FindByTransportId(deviceInfo.DeviceInstanceId.Value)
                ?? throw new InvalidOperationException($"The device '{deviceInfo.DeviceInstanceId}' is not reachable over the GN protocol");
            return new UsbHidGnpDevice(device, info);
        }

        public IOtaDevice CreateOtaDevice(ProductId dfuPid)
        {
            // Dongle entries are skipped; null when no entry has this firmware-update-mode product
            // id.
            var info = this.repository.FirstOrDefault(d => !d.IsDongle && d.FirmwareUpdateModeProductId == dfuPid);
            return info == null ? null : new OtaDevice(info.Name, VendorId.Fenlario, dfuPid, info.Protocol.Id);
        }

        public IRecoverableDevice CreateRecoverableDevice(UsbDeviceInfo deviceInfo)
        {
            // The entry must support recovery and list the connected id as its update-mode id but
            // not as its normal id, i.e. the device is enumerated in update mode. The lambda
            // selects session devices with a current connection on this device's transport id.
            var info = this.repository.FirstOrDefault(d =>
                d.HasRecoveryMode && d.FirmwareUpdateModeProductId == deviceInfo.ProductId && d.ProductId != deviceInfo.ProductId);
            return info == null
                ? null
                : new GnpRecoverableDevice(this.session, info, d => d.CurrentConnections.Any(c => c.Id.TransportId == deviceInfo.DeviceInstanceId.Value));
        }

        public IRecoverableDevice CreateFenlarioMotionOffice()
        {
            // First throws InvalidOperationException when neither MotionOffice product is in the
            // repository.
            var info = this.repository.First(d => d.ProductId == ProductId.MotionOffice || d.ProductId == ProductId.MotionOfficeMs);
            return new GnpRecoverableDevice(this.session, info,
                d => d.ProductId == ProductId.MotionOffice.Value || d.ProductId == ProductId.MotionOfficeMs.Value);
        }

        /// <summary>
        /// With several entries for one product id, the first in repository order is used.
        /// </summary>
        private Device ByProductId(ProductId productId) => this.repository.FirstOrDefault(d => d.ProductId == productId);
    }
}
