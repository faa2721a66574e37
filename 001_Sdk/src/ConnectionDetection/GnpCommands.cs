/*
 * Defines the GNP read and write command objects used during connection detection. Each one pairs
 * a command and subcommand with the function that turns a reply packet into a value, or a value
 * into request bytes.
 */
using System.Reactive.Linq;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.VELDAZO;
using Fenlario.NET.Sdk.VELDAZO.Commands;
using Fenlario.NET.Sdk.VELDAZO.Serialization;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.ConnectionDetection;

internal static class GnpCommands
{
    public static readonly IGnpReadCommand<int> GnpPid = new GnpReadCommand<int>(GnpCommand.GetConfig,
        GnpSubCommand.FactoryDefault,
        UintSerialization.ParseUint16
    );

    public static readonly IGnpWriteCommand<int[]> GnpAttachEvent =
        new GnpWriteCommand<int[]>(GnpCommand.DeviceEvent, GnpSubCommand.Id, _ => new byte[] { 5, 0 });

    public static readonly IGnpReadCommand<DeviceType> GnpDeviceType =
        new GnpReadCommand<DeviceType>(GnpCommand.GetConfig, GnpSubCommand.Type, packet =>
        {
            ListSerialization.CheckLength(packet, 2);
            // The packet is checked with ListSerialization.CheckLength against 2, then its second
            // payload byte is cast to DeviceType.
            return (DeviceType)packet.Payload[1];
        });

    public static readonly IGnpReadWriteCommand<string, GnpAddress> GnpExternalSerialNumber =
        new GnpReadWriteCommand<string, GnpAddress>(
            GnpCommand.GetConfig,
            GnpSubCommand.ExternalSerialNum,
            StringSerialization.ParseLengthPrefixedString,
            address => new[] { (byte)address }
        );

    /// <summary>
    /// Sends the same request as GnpDeviceType, but the result is the packet's Source, which is the
    /// address that replied.
    /// </summary>
    public static readonly IGnpReadCommand<GnpAddress> GnpProbeAddress = new GnpReadCommand<GnpAddress>(
        GnpCommand.GetConfig,
        GnpSubCommand.Type,
        gnp => gnp.Source
    );
}
