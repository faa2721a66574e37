/*
 * Presents a desk hub as a matchable device by querying the connected device at address DESK_HUB.
 * Product id, serial number, DFU product id and firmware version are read once and cached, while
 * name and update protocols are read on every access. The hub never reports busy. Asking it for an
 * updateable device switches it into DFU mode through the hub service.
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
    public class HubMatchingDevice : MatchingDevice
    {
        private readonly IDevice device;
        private readonly UsbHidDeviceInfo deviceInfo;
        private readonly IHubService hubService;
        /// <summary>
        /// These start null and are filled on first read; a null result leaves the field null, so
        /// the device is queried again next time.
        /// </summary>
        private ProductId productId;
        private SerialNumber serialNumber;
        private ProductId dfuProductId;
        private FirmwareVersion firmwareVersion;

        public HubMatchingDevice(IDevice device, UsbHidDeviceInfo deviceInfo, IHubService hubService)
        {
            this.device = device;
            this.deviceInfo = deviceInfo;
            this.hubService = hubService;
        }

        public override bool IsBusy
        {
            // A fixed value; the hub is never queried for a busy state.
            get { return false; }
        }

        public override string Name
        {
            get { return device.GetGnpName(Address.DESK_HUB); }
        }

        public override VendorId VendorId
        {
            // A constant, not read from the device.
            get { return VendorId.Fenlario; }
        }

        public override ProductId ProductId
        {
            get
            {
                if (productId == null)
                {
                    productId = device.GetProductId(Address.DESK_HUB);
                }

                return productId;
            }
        }

        public override SerialNumber SerialNumber
        {
            get { return serialNumber ?? (serialNumber = device.GetSerialNumber((int)Address.DESK_HUB)); }
        }

        public override DeviceInstanceId DeviceInstanceId
        {
            // Always None, so a query that names a specific instance id matches this device only
            // if that id equals None.
            get { return DeviceInstanceId.None; }
        }

        public override ProductId DfuProductId
        {
            get
            {
                if (dfuProductId == null)
                {
                    dfuProductId = device.GetDfuPid(Address.DESK_HUB);
                }

                return dfuProductId;
            }
        }

        public override FirmwareVersion FirmwareVersion
        {
            get { return firmwareVersion ?? (firmwareVersion = device.GetFirmwareVersion((int)Address.DESK_HUB)); }
        }

        public override IReadOnlyList<FirmwareUpdateProtocolId> FirmwareUpdateProtocolIds
        {
            get
            {
                // The device's own protocol comes first, followed by protocols the hub reports at
                // DESK_HUB that are also listed as alternatives. For example, primary P, reported
                // [P, Q, R] and alternatives [Q] give [P, Q].
                var protocolIds = new List<FirmwareUpdateProtocolId> { device.FirmwareUpdateProtocolId };
                var protocols = device.GetFirmwareUpdateProtocols(Address.DESK_HUB);
                protocolIds.AddRange(protocols.Where(protocol => device.AlternativeFirmwareUpdateProtocolIds.Contains(protocol)));
                return protocolIds;
            }
        }

        public override bool Equals(MatchingDevice other)
        {
            // Only another HubMatchingDevice can be equal; any other type becomes null after the
            // cast and gives false.
            return Equals(other as HubMatchingDevice);
        }

        public bool Equals(HubMatchingDevice other)
        {
            return other != null && SerialNumber == other.SerialNumber;
        }

        internal override IUpdateableDevice GetUpdatableDevice()
        {
            // This has a side effect: each call asks the hub service to put the hub into DFU mode.
            // The result is wrapped as a RecoverDevice, so the factory wrapper updates it through
            // its Device.
            return new RecoverDevice(hubService.SetHubInDfuMode(device));
        }
    }
}
