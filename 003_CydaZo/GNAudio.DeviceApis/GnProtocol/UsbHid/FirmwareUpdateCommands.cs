/*
 * Defines, as shared static instances, the GN protocol read and write commands for firmware
 * update, each a command and sub-command pair plus how its payload is parsed or built. Reads go
 * through GnpChannelExtensions.Get and writes through Set, called by UsbHidGnpDevice and
 * ProtocolPreconditionChecker together with a target address.
 */
using System;
using System.Linq;
using Fenlario.NET.Sdk.VELDAZO;
using Fenlario.NET.Sdk.VELDAZO.Commands;
using Fenlario.NET.Sdk.VELDAZO.Serialization;
using Fenlario.NET.Sdk.VELDAZO.Types;
using GNAudio.DeviceApis.FirmwareUpdate;

namespace GNAudio.DeviceApis.GnProtocol.UsbHid
{
    /// <summary>
    /// The GN protocol requests of firmware update, sent through the Fenlario SDK's GNP channel.
    /// </summary>
    internal static class FirmwareUpdateCommands
    {
        public static readonly IGnpReadCommand<bool> Busy =
            new GnpReadCommand<bool>(GnpCommand.Status, GnpSubCommand.Busy, BoolSerialization.ParseBool);

        public static readonly IGnpReadCommand<bool> CameraBusy =
            new GnpReadCommand<bool>(GnpCommand.Status, GnpSubCommand.CameraBusy, BoolSerialization.ParseBool);

        /// <summary>
        /// Only the first payload element is taken as the level that ProtocolPreconditionChecker
        /// compares with MinimumBatteryLevel; any further payload is ignored.
        /// </summary>
        public static readonly IGnpReadCommand<int> Battery =
            new GnpReadCommand<int>(GnpCommand.Status, GnpSubCommand.Battery, packet => packet.Payload[0]);

        public static readonly IGnpReadCommand<int> ChargingCaseBattery =
            new GnpReadCommand<int>(GnpCommand.Status, GnpSubCommand.ChargingCaseBattery, packet => packet.Payload[0]);

        public static readonly IGnpReadCommand<bool> Docked =
            new GnpReadCommand<bool>(GnpCommand.Status, GnpSubCommand.Docked, BoolSerialization.ParseBool);

        /// <summary>
        /// Read by UsbHidGnpDevice.GetDfuPid, which wraps the value in a ProductId.
        /// </summary>
        public static readonly IGnpReadCommand<int> DfuPid =
            new GnpReadCommand<int>(GnpCommand.Firmware, GnpSubCommand.DfuPid, UintSerialization.ParseUint16);

        /// <summary>
        /// Each list element is cast to FirmwareUpdateProtocolId, so a value with no named enum
        /// member is kept as it is; ToArray materializes the list when the answer is parsed.
        /// </summary>
        public static readonly IGnpReadCommand<FirmwareUpdateProtocolId[]> Protocols =
            new GnpReadCommand<FirmwareUpdateProtocolId[]>(GnpCommand.Firmware, GnpSubCommand.Protocols,
                packet => ListSerialization.ParseList(b => (FirmwareUpdateProtocolId)b)(packet).ToArray());

        /// <summary>
        /// Built without a payload serializer, unlike ImageStart and ImageData.
        /// </summary>
        public static readonly IGnpWriteCommand<bool> EnterUpdateMode =
            new GnpWriteCommand<bool>(GnpCommand.FirmwareUpdate, GnpSubCommand.EnterUpdateMode);

        /// <summary>
        /// BitConverter.GetBytes turns the int into four bytes in the machine's byte order.
        /// </summary>
        public static readonly IGnpWriteCommand<int> ImageStart =
            new GnpWriteCommand<int>(GnpCommand.FirmwareUpdate, GnpSubCommand.ImageStart, BitConverter.GetBytes);

        /// <summary>
        /// The caller's array becomes the payload unchanged.
        /// </summary>
        public static readonly IGnpWriteCommand<byte[]> ImageData =
            new GnpWriteCommand<byte[]>(GnpCommand.FirmwareUpdate, GnpSubCommand.ImageData, data => data);

        public static readonly IGnpWriteCommand<bool> ImageEnd =
            new GnpWriteCommand<bool>(GnpCommand.FirmwareUpdate, GnpSubCommand.ImageEnd);
    }
}
