using System.Collections.Generic;
using System.Linq;
using GNAudio.DeviceApis.UsbDeviceInformation;

namespace CydaZo.Devices.Matching
{
	public partial class MatchingDeviceRepository
	{
		/// <summary>
		///     The attached Fenlario HID devices, those that speak the GN protocol first.
		/// </summary>
		private IEnumerable<UsbHidDeviceInfo> GetPrioritizedListOfAttachedDevices()
		{
			return deviceInfoService.GetAttachedHidDevices(new[] { VendorId.Fenlario })
				.OrderByDescending(device => device.IsGnProtocolSupported)
				.ToList();
		}
	}
}
