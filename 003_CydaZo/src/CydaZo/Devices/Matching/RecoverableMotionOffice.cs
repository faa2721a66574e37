/*
 * Represents a HID device found in firmware update mode. Its name comes from the recoverable
 * device, and its ids and serial come from the HID info. The firmware version is always unknown,
 * the only update protocol is the recoverable device's own, and updates go through a recover
 * wrapper.
 */
using System.Collections.Generic;
using GNAudio.DeviceApis.FirmwareUpdate;
using GNAudio.DeviceApis.FirmwareUpdate.Facade;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices;
using GNAudio.DeviceApis.UsbDeviceInformation;

namespace CydaZo.Devices.Matching
{
	/// <summary>
	/// The device in recovery mode exists in firmware update mode.
	/// GN Protocol commands cannot be used to retrieve
	/// </summary> 
	public class RecoverableMotionOffice : MatchingDevice, IDeviceInfo
	{
		private readonly UsbHidDeviceInfo deviceInfo;
		private readonly IRecoverableDevice recoverableDevice;

		public RecoverableMotionOffice(UsbHidDeviceInfo deviceInfo, IRecoverableDevice recoverableDevice)
		{
			this.deviceInfo = deviceInfo;
			this.recoverableDevice = recoverableDevice;
		}

		/// <inheritdoc />
		public override bool IsBusy => false;

		public override string Name => recoverableDevice.Name;
		public override VendorId VendorId => deviceInfo.VendorId;
		public override ProductId ProductId => deviceInfo.ProductId;
		public override DeviceInstanceId DeviceInstanceId => deviceInfo.DeviceInstanceId;
		/// <summary>
		/// The device is already in update mode, so its current product id also serves as the
		/// update mode id.
		/// </summary>
		public override ProductId DfuProductId => ProductId;
		public override SerialNumber SerialNumber => deviceInfo.SerialNumber;
		public override FirmwareVersion FirmwareVersion => FirmwareVersion.Unknown;
		public override IReadOnlyList<FirmwareUpdateProtocolId> FirmwareUpdateProtocolIds => new List<FirmwareUpdateProtocolId>() { recoverableDevice.FirmwareUpdateProtocolId };

		public override bool Equals(MatchingDevice other)
		{
			// Null, or a device without the device info interface, compares as unequal. Otherwise
			// only the vendor and product ids decide; the serial is not compared.
			return Equals(other as IDeviceInfo);
		}

		public bool Equals(IDeviceInfo other)
		{
			return other != null && VendorId == other.VendorId && ProductId == other.ProductId;
		}

		internal override IUpdateableDevice GetUpdatableDevice()
		{
			return new RecoverDevice(recoverableDevice);
		}
	}
}
