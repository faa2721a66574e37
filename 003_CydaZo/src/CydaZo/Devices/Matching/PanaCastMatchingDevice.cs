/*
 * Presents a USB camera, found by its vendor id, as a matching device. Identity comes from the USB
 * info, and the firmware version is read through a camera API created only when needed. It reports
 * no firmware update protocols and refuses to give an updatable device, so it can be listed and
 * compared but not updated here. Two instances match when their serial numbers are equal.
 */
using System;
using System.Collections.Generic;
using GNAudio.DeviceApis.FirmwareUpdate;
using GNAudio.DeviceApis.FirmwareUpdate.Facade;
using GNAudio.DeviceApis.PanaCast;
using GNAudio.DeviceApis.UsbDeviceInformation;

namespace CydaZo.Devices.Matching
{
	public class PanaCastMatchingDevice : MatchingDevice
	{
		public const int PanaCastVendorId = 0x2B93;
		private readonly UsbDeviceInfo device;
		private readonly IPanaCastApiFactory panaCastApiFactory;
		private FirmwareVersion firmwareVersion;

		public PanaCastMatchingDevice(UsbDeviceInfo device, IPanaCastApiFactory panaCastApiFactory)
		{
			this.device = device;
			this.panaCastApiFactory = panaCastApiFactory;
		}

		/// <inheritdoc />
		public override bool IsBusy => false;

		public override SerialNumber SerialNumber => device.SerialNumber;
		public override string Name => "Fenlario PanaCast";
		public override VendorId VendorId => device.VendorId;
		public override ProductId ProductId => device.ProductId;
		public override DeviceInstanceId DeviceInstanceId => device.DeviceInstanceId;

		public override ProductId DfuProductId => device.ProductId;

		public override FirmwareVersion FirmwareVersion
		{
			get
			{
				// The version is queried once per instance. The API is disposed right after the
				// query, and later reads return the cached value.
				if (firmwareVersion == null)
				{
					using (IPanaCastApi api = panaCastApiFactory.CreateApi())
					{
						PanaCastVersion version = api.GetFirmwareVersion(SerialNumber.Value);
						firmwareVersion = FirmwareVersion.From(version.FirmwareVersion);
					}
				}

				return firmwareVersion;
			}
		}

		public override IReadOnlyList<FirmwareUpdateProtocolId> FirmwareUpdateProtocolIds => new List<FirmwareUpdateProtocolId>();

		public override bool Equals(MatchingDevice other)
		{
			return Equals(other as PanaCastMatchingDevice);
		}

		public bool Equals(PanaCastMatchingDevice other)
		{
			// Null, or another device type, gives false, because the cast in the overload above
			// yields null.
			return other != null && SerialNumber == other.SerialNumber;
		}

		internal override IUpdateableDevice GetUpdatableDevice()
		{
			throw new NotSupportedException();
		}
	}
}
