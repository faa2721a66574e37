/*
 * Turns the session's attached connections into device records, filtered by vendor, sorted by
 * transport id and copied into a new list on each call.
 */
using System.Collections.Generic;
using System.Linq;
using GNAudio.DeviceApis.UsbDeviceInformation;

namespace GNAudio.DeviceApis.UsbDeviceScanning
{
    /// <summary>
    /// Lists the USB devices of the scanned vendors that the Fenlario Device Connector reports.
    /// </summary>
    internal class UsbDeviceInfoService : IUsbDeviceInfoService
    {
        private readonly FenlarioDeviceSession session;
        private readonly VendorId[] vendorIds;

        public UsbDeviceInfoService(FenlarioDeviceSession session, VendorId[] vendorIds)
        {
            this.session = session;
            this.vendorIds = vendorIds;
        }

        /// <summary>
        /// Gives the same HID records as GetAttachedHidDevices for one vendor, typed as the base
        /// class.
        /// </summary>
        public IEnumerable<UsbDeviceInfo> GetAttachedUsbDevices(VendorId vendorId) => this.GetAttachedHidDevices(new[] { vendorId });

        /// <summary>
        /// A connection passes only if its vendor is both requested and among the vendors given at
        /// construction. Reading AttachedConnections starts the SDK session on first use and blocks
        /// while detection settles.
        /// </summary>
        public IEnumerable<UsbHidDeviceInfo> GetAttachedHidDevices(VendorId[] vendorIds) =>
            this.session.AttachedConnections
                .Where(a => vendorIds.Contains(new VendorId(a.Vid)) && this.vendorIds.Contains(new VendorId(a.Vid)))
                .OrderBy(a => a.TransportId)
                .Select(a => new UsbHidDeviceInfo(new VendorId(a.Vid), new ProductId(a.Pid), SerialNumber.Parse(a.SerialNumber),
                    DeviceInstanceId.Parse(a.TransportId), a.Name, FenlarioDeviceSession.SupportsGnp(a)))
                .ToList();
    }
}
