/*
 * Wraps a USB HID device as a matching device, combining static HID info with live queries to the
 * device. Busy state, serial number and extra update protocols are asked of the device only when
 * the HID info says the protocol is supported. Otherwise they fall back to not busy, an invalid
 * serial and the primary protocol alone.
 */
using System.Collections.Generic;
using System.Linq;
using GNAudio.DeviceApis.FirmwareUpdate;
using GNAudio.DeviceApis.FirmwareUpdate.Facade;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices;
using GNAudio.DeviceApis.GnProtocol;
using GNAudio.DeviceApis.UsbDeviceInformation;

namespace CydaZo.Devices.Matching
{
	public class UsbMatchingDevice : MatchingDevice, IGnpDevice, IDeviceInfo
	{
		private readonly IDevice device;
		private readonly UsbHidDeviceInfo deviceInfo;
		private SerialNumber serialNumber;

		public UsbMatchingDevice(IDevice device, UsbHidDeviceInfo deviceInfo)
		{
			this.device = device;
			this.deviceInfo = deviceInfo;
		}

		/// <inheritdoc />
		public override bool IsBusy
		{
			get
			{
				var result = false;
				if (deviceInfo.IsGnProtocolSupported)
				{
					try
					{
						result = device.IsBusy();
					}
					catch (GnpNackException)
					{
					}

					// The camera check runs only when the general check reported idle or was
					// refused. A refusal here also leaves the result false.
					if (!result)
					{
						// GNSC-3732: Camera busy not supported by all_off controller in QCC512X
						try
						{
							result = device.IsCameraBusy();
						}
						catch (GnpNackException)
						{
						}
					}
				}

				return result;
			}
		}

		/// <summary>
		/// The serial is queried at the primary protocol address on first read and then cached.
		/// </summary>
		public override SerialNumber SerialNumber => deviceInfo.IsGnProtocolSupported ?
			serialNumber ?? (serialNumber = device.GetSerialNumber((int) device.PrimaryGnpAddress)) : SerialNumber.Invalid;
		
		public override VendorId VendorId => deviceInfo.VendorId;
		public override ProductId ProductId => deviceInfo.ProductId;
		public override string Name => deviceInfo.Name;
		public override DeviceInstanceId DeviceInstanceId => deviceInfo.DeviceInstanceId;

		public override ProductId DfuProductId => device.FirmwareUpdateModeProductId;
		public override FirmwareVersion FirmwareVersion => device.FirmwareVersion;
		public override IReadOnlyList<FirmwareUpdateProtocolId> FirmwareUpdateProtocolIds
		{
			get
			{
				// The device's own protocol always comes first. Reported protocols follow in the
				// order reported, kept only if they are among the device's known alternatives.
				var protocolIds = new List<FirmwareUpdateProtocolId> { device.FirmwareUpdateProtocolId };
				if (deviceInfo.IsGnProtocolSupported)
				{
					var protocols = device.GetFirmwareUpdateProtocols(device.PrimaryGnpAddress);
					protocolIds.AddRange(protocols.Where(protocol => device.AlternativeFirmwareUpdateProtocolIds.Contains(protocol)));
				}

				return protocolIds;
			}
		}

		public override string ToString()
		{
			return deviceInfo.Name;
		}

		public override bool Equals(MatchingDevice other)
		{
			return Equals(other as IGnpDevice);
		}

		public bool Equals(IGnpDevice other)
		{
			// This device must support the protocol, so two devices without protocol support never
			// match.
			return other != null && deviceInfo.IsGnProtocolSupported && SerialNumber == other.SerialNumber;
		}

		internal override IUpdateableDevice GetUpdatableDevice()
		{
			return new UsbUpdatableDevice(device);
		}
	}
}
