/*
 * Represents a device that is already in firmware update mode, where no serial or firmware version
 * can be read, so it reports fixed invalid and unknown values. Its only update protocol is the one
 * the recoverable device names, and updating goes through a recover wrapper around that device.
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
	public class RecoverableMatchingDevice : MatchingDevice, IDeviceInfo
	{
		private readonly UsbDeviceInfo deviceInfo;
		private readonly IRecoverableDevice recoverableDevice;

		public RecoverableMatchingDevice(UsbDeviceInfo deviceInfo, IRecoverableDevice recoverableDevice)
		{
			this.deviceInfo = deviceInfo;
			this.recoverableDevice = recoverableDevice;
		}

		/// <inheritdoc />
		public override bool IsBusy => false;

		public override string Name => "Device in firmware update mode.";
		public override VendorId VendorId => deviceInfo.VendorId;
		public override ProductId ProductId => deviceInfo.ProductId;
		public override DeviceInstanceId DeviceInstanceId => deviceInfo.DeviceInstanceId;

		public override ProductId DfuProductId => deviceInfo.ProductId;
		public override SerialNumber SerialNumber => SerialNumber.Invalid;
		public override FirmwareVersion FirmwareVersion => FirmwareVersion.Unknown;

		public override IReadOnlyList<FirmwareUpdateProtocolId> FirmwareUpdateProtocolIds => new List<FirmwareUpdateProtocolId>
			{recoverableDevice.FirmwareUpdateProtocolId};

		public override bool Equals(MatchingDevice other)
		{
			// Matches by vendor id and product id alone, against any kind of matching device. Two
			// recovering units of the same model count as equal, and so does a normal device with
			// the same ids.
			return other != null && VendorId == other.VendorId && ProductId == other.ProductId;
		}

		internal override IUpdateableDevice GetUpdatableDevice()
		{
			return new RecoverDevice(recoverableDevice);
		}
	}
}
