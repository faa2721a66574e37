/*
 * The addressed getters take a GNP address so callers can read a unit behind the device, such as a
 * hub or a headset, through the same connection; after EnterFwUpdateMode the device is looked for
 * under FirmwareUpdateModeProductId.
 */
using System;
using System.Collections.Generic;
using GNAudio.DeviceApis.GnProtocol;
using GNAudio.DeviceApis.UsbDeviceInformation;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices
{
    /// <summary>
    /// The firmware-update view of a GN protocol device attached in normal mode.
    /// </summary>
    public interface IDevice : IDisposable
    {
        Address PrimaryGnpAddress { get; }
        ProductId NormalModeProductId { get; }
        ProductId FirmwareUpdateModeProductId { get; }
        FirmwareVersion FirmwareVersion { get; }
        FirmwareUpdateProtocolId FirmwareUpdateProtocolId { get; }
        IEnumerable<FirmwareUpdateProtocolId> AlternativeFirmwareUpdateProtocolIds { get; }

        bool IsBusy();
        bool IsCameraBusy();
        SerialNumber GetSerialNumber(int gnpAddress);
        FirmwareVersion GetFirmwareVersion(int gnpAddress);
        void EnterFwUpdateMode();
    }
}
