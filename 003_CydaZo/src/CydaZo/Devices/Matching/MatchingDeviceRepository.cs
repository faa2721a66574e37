using System;
using System.Collections.Generic;
using System.Linq;
using GNAudio.DeviceApis.FirmwareUpdate;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices;
using GNAudio.DeviceApis.GnProtocol;
using GNAudio.DeviceApis.PanaCast;
using GNAudio.DeviceApis.UsbDeviceInformation;
using GNAudio.DeviceApis.UsbDeviceScanning;
using Microsoft.Extensions.Logging;

namespace CydaZo.Devices.Matching
{
	public partial class MatchingDeviceRepository : IMatchingDeviceRepository
	{
		private readonly ILogger logger;
		private readonly IUsbDeviceInfoService deviceInfoService;
		private readonly IDeviceFactory deviceFactory;
		private readonly IHubService hubService;
		private readonly IPanaCastApiFactory panaCastApiFactory;

		/// <summary>
		///     Initializes a new instance of the <see cref="MatchingDeviceRepository" /> class.
		/// </summary>
		/// <param name="logger">Logging interface</param>
		/// <param name="deviceInfoService">Report object containing informations about attached USB devices</param>
		/// <param name="deviceFactory">Interface for creating device objects for supported devices</param>
		/// <param name="hubService">Interface for determining if a hub device has settings associated with it</param>
		/// <param name="panaCastApiFactory">Used for accessing functionality from the PanaCast library</param>
		public MatchingDeviceRepository(
			ILogger logger,
			IUsbDeviceInfoService deviceInfoService,
			IDeviceFactory deviceFactory,
			IHubService hubService,
			IPanaCastApiFactory panaCastApiFactory)
		{
			this.logger = logger;
			this.deviceInfoService = deviceInfoService;
			this.deviceFactory = deviceFactory;
			this.hubService = hubService;
			this.panaCastApiFactory = panaCastApiFactory;
		}

		/// <inheritdoc />
		public IReadOnlyList<MatchingDevice> GetAvailableDevices()
		{
			// Materialised so that each recoverable device below is checked against one fixed
			// list; the USB sequence is lazy and would create its devices again on every
			// enumeration.
			var availableDevices = GetAvailableUsbDevices().ToList();
			availableDevices.AddRange(GetAvailableChildDevices());
			availableDevices.AddRange(GetPanaCastDevices());

			// A recoverable device is added only when no listed device equals it. Its own Equals
			// decides, so matching is by vendor and product id, not by serial.
			foreach (var recoverableDevice in GetRecoverableDevices())
			{
				if (!availableDevices.Any(d => recoverableDevice.Equals(d)))
				{
					availableDevices.Add(recoverableDevice);
				}
			}

			logger.LogDebug("Available devices for matching: " + string.Join(", ", availableDevices.Select(d => d.Name)));

			// Devices in firmware update mode report SerialNumber.Invalid, so several of them end
			// up in one group here.
			return availableDevices.GroupBy(d => d.SerialNumber)
				.Select(CreateDeviceGroups)
				.ToArray();
		}

		/// <summary>
		/// A serial number seen once gives back that device unchanged. Two or more with the same
		/// serial are wrapped in one DeviceGroup.
		/// </summary>
		private MatchingDevice CreateDeviceGroups(IGrouping<SerialNumber, MatchingDevice> deviceGroup)
		{
			// If more than one device with the same serial number is present, combine them in a device group.
			if (deviceGroup.Count() > 1)
			{
				return new DeviceGroup(deviceGroup.Key, deviceGroup);
			}

			return deviceGroup.First();
		}

		private IEnumerable<MatchingDevice> GetAvailableUsbDevices()
		{
			var deviceInfoInNormalMode = GetPrioritizedListOfAttachedDevices();
			foreach (var devInfo in deviceInfoInNormalMode)
			{
				// Unknown devices are logged and skipped. Known devices without firmware update
				// support are skipped without logging.
				if (!deviceFactory.IsKnownDevice(devInfo, out bool isFirmwareUpdateSupported, out _))
				{
					logger.LogWarning(string.Format("Could not find firmware update info for {0}. It is not known.", devInfo.DeviceInstanceId));
					continue;
				}

				if (!isFirmwareUpdateSupported)
				{
					continue;
				}

				// Returns null after logging when creation throws, so a failure skips the device
				// instead of ending the scan.
				var dev = CreateFwuDevice(devInfo);
				if (dev != null)
				{
					yield return new UsbMatchingDevice(dev, devInfo);

					// A hub-attached device yields a second entry built from the same device and
					// info.
					if (hubService.IsAttachedThroughHub(dev))
					{
						yield return new HubMatchingDevice(dev, devInfo, hubService);
					}
				}
				//In case failed creating FWU Device and it is Fenlario Motion Office.
				else if (IsMotionOffice(devInfo))
				{
					yield return new RecoverableMotionOffice(devInfo, deviceFactory.CreateFenlarioMotionOffice());
				}
			}
		}

		private bool IsMotionOffice(UsbHidDeviceInfo deviceInfo)
		{
			return deviceInfo.VendorId == VendorId.Fenlario
				&& (deviceInfo.ProductId == ProductId.MotionOffice || deviceInfo.ProductId == ProductId.MotionOfficeMs);
		}

		/// <inheritdoc/>
		public IEnumerable<ChildMatchingDevice> GetAvailableChildDevices()
		{
			var candidates = GetPrioritizedListOfAttachedDevices();

			foreach (var candidate in candidates)
			{
				var isKnown = deviceFactory.IsDongleDevice(candidate);
				if (isKnown)
				{
					var dongle = CreateFwuDevice(candidate);
					if (dongle != null)
					{
						ChildMatchingDevice device = null;

						try
						{
							// A NACK skips this dongle without logging. Any other exception is
							// logged and also skips it.
							var gnpAddress = dongle.GetDfuPid(Address.HS1);
							var otaDev = deviceFactory.CreateOtaDevice(gnpAddress);

							if (otaDev is null)
							{
								continue;
							}

							device = new ChildMatchingDevice(dongle, otaDev);
						}
						catch (GnpNackException)
						{
						}
						catch (Exception exception)
						{
							logger.LogError(
								exception,
								"An unexpected exception occured when looking for child devices: " + exception.Message);
						}

						// The yield stays outside the try, because C# does not allow yield return
						// inside a try block that has a catch clause.
						if (device != null)
						{
							yield return device;
						}
					}
				}
			}
		}

		private IEnumerable<MatchingDevice> GetPanaCastDevices()
		{
			// Every device with this vendor id is listed, without the known-device check that the
			// HID devices go through.
			return deviceInfoService.GetAttachedUsbDevices(VendorId.AltiaSystems)
				.Select(device => new PanaCastMatchingDevice(device, panaCastApiFactory));
		}

		private IEnumerable<MatchingDevice> GetRecoverableDevices()
		{
			// Recovery mode is looked for only on devices with the Fenlario vendor id.
			foreach (var device in deviceInfoService.GetAttachedUsbDevices(VendorId.Fenlario))
			{
				var isKnown = deviceFactory.IsKnownDevice(device, out _, out bool hasRecoveryMode);
				if (isKnown && hasRecoveryMode)
				{
					var recoverableDevice = deviceFactory.CreateRecoverableDevice(device);
					yield return new RecoverableMatchingDevice(device, recoverableDevice);
				}
			}
		}

		private IDevice CreateFwuDevice(UsbHidDeviceInfo device)
		{
			try
			{
				return deviceFactory.CreateFwuDevice(device);
			}
			catch (Exception exception)
			{
				logger.LogError(exception, "Failed creating FWU device.");
			}

			return null;
		}
	}
}
