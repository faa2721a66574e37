/*
 * Adapts an SDK device plus its firmware update info record to the firmware update IDevice
 * interface. Product ids and protocol ids come from the info record, while busy flags, serial
 * number, firmware version, DFU pid and supported protocols are read live over the GNP channel,
 * blocking, at the primary address or one the caller names. The channel is fetched once in the
 * constructor and shared by every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.DeviceModeling;
using Fenlario.NET.Sdk.VELDAZO.Commands;
using Fenlario.NET.Sdk.VELDAZO.Types;
using GNAudio.DeviceApis.FirmwareUpdate;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices;
using GNAudio.DeviceApis.UsbDeviceInformation;
using Device = GNAudio.FirmwareUpdate.DeviceFirmwareUpdateInfo.Device;
using SdkDevice = Fenlario.NET.Sdk.Core.Types.IDevice;
using SdkGnpCommands = Fenlario.NET.Sdk.ConnectionDetection.GnpCommands;

namespace GNAudio.DeviceApis.GnProtocol.UsbHid
{
    /// <summary>
    /// A GN protocol device attached over USB HID, reached through the Fenlario SDK.
    /// </summary>
    internal class UsbHidGnpDevice : FirmwareUpdate.Facade.Devices.IDevice
    {
        /// <summary>
        /// Source of the product ids and protocols; reading these sends nothing to the device.
        /// </summary>
        private readonly Device info;

        public UsbHidGnpDevice(SdkDevice device, Device info)
        {
            this.SdkDevice = device;
            this.info = info;
            // Fetched once, so every call reuses this channel.
            this.Channel = device.GetGnpChannel();
        }

        public SdkDevice SdkDevice { get; }

        public IGnpChannel Channel { get; }

        public Address PrimaryGnpAddress => (Address)this.Channel.PrimaryAddress;

        public ProductId NormalModeProductId => this.info.ProductId;

        public ProductId FirmwareUpdateModeProductId => this.info.FirmwareUpdateModeProductId;

        /// <summary>
        /// Each access sends a request; the int round trip only converts the Address to int and
        /// back.
        /// </summary>
        public FirmwareVersion FirmwareVersion => this.GetFirmwareVersion((int)this.PrimaryGnpAddress);

        public FirmwareUpdateProtocolId FirmwareUpdateProtocolId => this.info.Protocol.Id;

        public IEnumerable<FirmwareUpdateProtocolId> AlternativeFirmwareUpdateProtocolIds => this.info.AlternativeProtocols.Select(p => p.Id);

        public bool IsBusy() => this.Channel.Get(FirmwareUpdateCommands.Busy, this.PrimaryGnpAddress);

        public bool IsCameraBusy() => this.Channel.Get(FirmwareUpdateCommands.CameraBusy, this.PrimaryGnpAddress);

        /// <summary>
        /// The int is cast straight to Address, so callers pass raw GNP address numbers.
        /// </summary>
        public SerialNumber GetSerialNumber(int gnpAddress) =>
            SerialNumber.Parse(this.Channel.Get(GnpCommands.GnpSerialNumber, (Address)gnpAddress));

        public FirmwareVersion GetFirmwareVersion(int gnpAddress) =>
            FirmwareVersion.From(this.Channel.Get(DeviceModelingCommands.FirmwareVersion, (Address)gnpAddress));

        public ProductId GetProductId(Address address) => new ProductId(this.Channel.Get(SdkGnpCommands.GnpPid, address));

        public ProductId GetDfuPid(Address address) => new ProductId(this.Channel.Get(FirmwareUpdateCommands.DfuPid, address));

        public string GetGnpName(Address address) => this.Channel.Get(GnpCommands.GnpName, address);

        public IEnumerable<FirmwareUpdateProtocolId> GetFirmwareUpdateProtocols(Address address) =>
            this.Channel.Get(FirmwareUpdateCommands.Protocols, address);

        /// <summary>
        /// Like IsBusy() but at any address, for example HS1 for a headset behind its parent.
        /// </summary>
        public bool IsBusy(Address address) => this.Channel.Get(FirmwareUpdateCommands.Busy, address);

        /// <summary>
        /// Writes true to the enter-update-mode command at the primary address and blocks until the
        /// write completes.
        /// </summary>
        public void EnterFwUpdateMode() => this.Channel.Set(FirmwareUpdateCommands.EnterUpdateMode, true, this.PrimaryGnpAddress);

        public void Dispose()
        {
            // The SDK session owns the connection.
        }
    }
}
