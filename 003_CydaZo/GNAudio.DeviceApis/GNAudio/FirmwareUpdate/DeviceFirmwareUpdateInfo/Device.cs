using System.Collections.Generic;
using System.Linq;
using GNAudio.DeviceApis.FirmwareUpdate;
using GNAudio.DeviceApis.UsbDeviceInformation;

namespace GNAudio.FirmwareUpdate.DeviceFirmwareUpdateInfo
{
    /// <summary>
    /// A device whose firmware can be updated, as its DeviceInfo.xml entry describes it.
    /// </summary>
    public class Device
    {
        /// <summary>
        /// Protocol numbers are cast to FirmwareUpdateProtocolId without a range check, so a number
        /// outside the enum keeps that value.
        /// </summary>
        public Device(FirmwareUpdaterConfiguration configuration)
        {
            this.Name = configuration.Name;
            this.ProductId = new ProductId(configuration.ProductId);
            // 0 means the PID does not change in firmware update mode, so both properties then
            // hold the same ProductId instance.
            this.FirmwareUpdateModeProductId = configuration.FirmwareUpdateModeProductId == 0
                ? this.ProductId
                : new ProductId(configuration.FirmwareUpdateModeProductId);
            this.Protocol = new FirmwareUpdateProtocol((FirmwareUpdateProtocolId)configuration.Protocol);
            // A missing AlternativeProtocols attribute deserializes as null; it becomes an empty
            // list here.
            this.AlternativeProtocols = (configuration.AlternativeProtocols ?? new int[0])
                .Select(id => new FirmwareUpdateProtocol((FirmwareUpdateProtocolId)id))
                .ToArray();
            this.HasRecoveryMode = configuration.HasRecoveryMode;
            this.IsDongle = configuration.IsDongle;
            this.HasHub = configuration.HasHub;
        }

        public string Name { get; }

        /// <summary>The PID in normal mode.</summary>
        public ProductId ProductId { get; }

        /// <summary>The PID in firmware update mode.</summary>
        public ProductId FirmwareUpdateModeProductId { get; }

        public FirmwareUpdateProtocol Protocol { get; }

        public IEnumerable<FirmwareUpdateProtocol> AlternativeProtocols { get; }

        /// <summary>Whether the device, when found at its firmware update mode PID, can be recovered by an update.</summary>
        public bool HasRecoveryMode { get; }

        /// <summary>Whether the device is a dongle whose headset is updated over the air through it.</summary>
        public bool IsDongle { get; }

        /// <summary>Whether the device carries a desk hub, updated at GNP address DESK_HUB.</summary>
        public bool HasHub { get; }
    }
}
