/*
 * Handles a desk hub that sits behind a GNP device at the DESK_HUB address. Presence is probed by
 * reading the hub's serial number. The switch into update mode returns a recoverable device that
 * matches the hub by its update-mode product id and serial, and reads its version back through the
 * parent device.
 */
using System.Linq;
using GNAudio.DeviceApis.GnProtocol;
using GNAudio.DeviceApis.GnProtocol.UsbHid;
using GNAudio.DeviceApis.UsbDeviceScanning;
using GNAudio.FirmwareUpdate.DeviceFirmwareUpdateInfo;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices
{
    public class HubService : IHubService
    {
        private readonly FenlarioDeviceSession session;
        private readonly IDeviceFwuInfoRepository repository;

        public HubService(FenlarioDeviceSession session, IDeviceFwuInfoRepository repository)
        {
            this.session = session;
            this.repository = repository;
        }

        public bool IsAttachedThroughHub(IDevice device)
        {
            try
            {
                // A NACK means no hub answers; any other error propagates to the caller.
                device.GetSerialNumber((int)Address.DESK_HUB);
                return true;
            }
            catch (GnpNackException)
            {
                return false;
            }
        }

        public IRecoverableDevice SetHubInDfuMode(IDevice device)
        {
            var gnp = (UsbHidGnpDevice)device;
            var hubPid = device.GetProductId(Address.DESK_HUB);
            var dfuPid = device.GetDfuPid(Address.DESK_HUB);
            var serial = device.GetSerialNumber((int)Address.DESK_HUB);
            // First throws InvalidOperationException when the repository has no entry for the
            // hub's product id, before the hub is switched.
            var info = this.repository.First(d => d.ProductId == hubPid);

            gnp.Channel.Set(FirmwareUpdateCommands.EnterUpdateMode, true, Address.DESK_HUB);

            return new GnpRecoverableDevice(this.session, info,
                d => d.ProductId == dfuPid.Value && d.SerialNumber == serial.Value,
                () => device.GetFirmwareVersion((int)Address.DESK_HUB));
        }
    }
}
