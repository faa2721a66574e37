/*
 * Defines the GNP read commands used to query firmware version and device variant. Each command
 * pairs a command and subcommand with a parser for the reply packet.
 */
using System;

using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.VELDAZO;
using Fenlario.NET.Sdk.VELDAZO.Commands;
using Fenlario.NET.Sdk.VELDAZO.Serialization;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.DeviceModeling
{
    internal static class DeviceModelingCommands
    {
        public static readonly IGnpReadCommand<Version> FirmwareVersion = new GnpReadCommand<Version>(
       GnpCommand.Firmware,
       GnpSubCommand.Version,
       packet =>
       {
           // The payload holds a length-prefixed string; Version.Parse throws if that text is not
           // a dotted version such as 1.2.3.
           var version = StringSerialization.ParseLengthPrefixedString(packet.Payload);

           return Version.Parse(version);
       });

        public static readonly IGnpReadCommand<DeviceVariant> DeviceVariant = new GnpReadCommand<DeviceVariant>(
            GnpCommand.Firmware,
            GnpSubCommand.Type,
            packet =>
            {
                ListSerialization.CheckLength(packet, 2);

                // Payload byte 1 is cast to the device type and byte 2 is passed as the second
                // DeviceVariant value.
                return new DeviceVariant((DeviceType)packet.Payload[1], packet.Payload[2]);
            });

        /// <summary>
        /// DeviceVariant.Deserialize names the field above, not the type, so this field must stay
        /// declared after DeviceVariant. Static fields initialize in text order, and that field
        /// would otherwise still be null here.
        /// </summary>
        public static readonly IGnpReadCommand<DeviceVariant> PrimaryHeadsetVariant = new GnpReadCommand<DeviceVariant>(
            GnpCommand.Firmware,
            GnpSubCommand.PrimaryHeadsetType,
            DeviceVariant.Deserialize);
    }
}
