/*
 * Adds GN protocol queries to IDevice, each taking the node address to ask. Every method casts the
 * device to UsbHidGnpDevice and forwards the call unchanged, so the device passed in must be that
 * type; any other IDevice makes the cast throw InvalidCastException.
 */
using System.Collections.Generic;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices;
using GNAudio.DeviceApis.GnProtocol;
using GNAudio.DeviceApis.GnProtocol.UsbHid;
using GNAudio.DeviceApis.UsbDeviceInformation;

namespace GNAudio.DeviceApis.FirmwareUpdate
{
    /// <summary>
    /// GN protocol requests to one node (headset, base, hub) of a device.
    /// </summary>
    public static class DeviceExtensions
    {
        public static bool IsBusy(this IDevice device, Address address) => Gnp(device).IsBusy(address);

        public static ProductId GetProductId(this IDevice device, Address address) => Gnp(device).GetProductId(address);

        public static ProductId GetDfuPid(this IDevice device, Address address) => Gnp(device).GetDfuPid(address);

        public static string GetGnpName(this IDevice device, Address address) => Gnp(device).GetGnpName(address);

        public static IEnumerable<FirmwareUpdateProtocolId> GetFirmwareUpdateProtocols(this IDevice device, Address address) =>
            Gnp(device).GetFirmwareUpdateProtocols(address);

        /// <summary>
        /// A direct cast, not a type test, so a wrong device type fails at the call instead of
        /// returning a default.
        /// </summary>
        private static UsbHidGnpDevice Gnp(IDevice device) => (UsbHidGnpDevice)device;
    }
}
