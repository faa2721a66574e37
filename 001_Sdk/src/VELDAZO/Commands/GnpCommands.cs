/*
 * Declares the GNP commands the SDK sends as shared static descriptors. Each pairs a command and
 * subcommand with a parser that turns a reply payload into a typed value, or with a serializer
 * that turns a value into payload bytes. Channel reads and writes take these descriptors.
 */
using System.Collections.Generic;
using Fenlario.NET.Sdk.VELDAZO.PacketTransforms;
using Fenlario.NET.Sdk.VELDAZO.Serialization;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.VELDAZO.Commands
{
    internal static class GnpCommands
    {
        /// <summary>
        /// The name and serial number share IdSys and differ only in subcommand; both replies hold
        /// a length-prefixed string.
        /// </summary>
        public static readonly IGnpReadCommand<string> GnpName =
            new GnpReadCommand<string>(GnpCommand.IdSys, GnpSubCommand.Name,
                StringSerialization.ParseLengthPrefixedString);

        public static readonly IGnpReadCommand<string> GnpSerialNumber =
            new GnpReadCommand<string>(GnpCommand.IdSys, GnpSubCommand.Id,
                StringSerialization.ParseLengthPrefixedString);

        /// <summary>
        /// Config mode is entered with a read on EnterConfig/FactoryDefault whose reply parses as a
        /// bool; it is ended by a write on the same command.
        /// </summary>
        internal static readonly IGnpReadCommand<bool> GnpEnterConfigMode =
            new GnpReadCommand<bool>(GnpCommand.EnterConfig, GnpSubCommand.FactoryDefault,
                BoolSerialization.ParseBool);

        internal static readonly IGnpWriteCommand<bool> GnpEndConfigMode =
            new GnpWriteCommand<bool>(GnpCommand.EnterConfig, GnpSubCommand.EndConfigMode);

        /// <summary>
        /// The reply is parsed as a list, with each element cast to DevicePreferredSoftphone.
        /// </summary>
        internal static readonly IGnpReadCommand<List<DevicePreferredSoftphone>> GnpAvailableSoftphones =
            new GnpReadCommand<List<DevicePreferredSoftphone>>(GnpCommand.IdSys,
                GnpSubCommand.IdentGetAvailableSoftphones,
                ListSerialization.ParseList(b => (DevicePreferredSoftphone) b));

        /// <summary>
        /// The read takes only the first payload byte as the softphone; the write sends the
        /// softphone as one byte.
        /// </summary>
        internal static readonly IGnpReadWriteCommand<DevicePreferredSoftphone, DevicePreferredSoftphone>
            GnpPreferredSoftphone =
                new GnpReadWriteCommand<DevicePreferredSoftphone, DevicePreferredSoftphone>(GnpCommand.SoftphoneSys,
                    GnpSubCommand.ConfigPreferredSoftphone,
                    packet => (DevicePreferredSoftphone) packet.Payload[0],
                    softphone => new[] {(byte) softphone});
    }
}
