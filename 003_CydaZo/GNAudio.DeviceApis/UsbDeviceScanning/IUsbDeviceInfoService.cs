/*
 * Declares two queries for attached USB devices: one vendor as plain records, or several vendors
 * as HID records with protocol support.
 */
using System.Collections.Generic;
using GNAudio.DeviceApis.UsbDeviceInformation;

namespace GNAudio.DeviceApis.UsbDeviceScanning
{
    /// <summary>
    /// Lists the attached USB devices.
    /// </summary>
    public interface IUsbDeviceInfoService
    {
        IEnumerable<UsbDeviceInfo> GetAttachedUsbDevices(VendorId vendorId);

        IEnumerable<UsbHidDeviceInfo> GetAttachedHidDevices(VendorId[] vendorIds);
    }
}
