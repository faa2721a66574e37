/*
 * Classifies a GNP packet as a device attach or detach event. It compares the raw Command and
 * SubCommand bytes with the DeviceEvent command and the matching event subcommand, and both must
 * match.
 */
using Fenlario.NET.Sdk.VELDAZO;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.ConnectionDetection;

// ReSharper disable once InconsistentNaming
internal static class GnpPacketExtensions
{
    public static bool IsAttachEvent(this GnpPacket packet) => packet.Command == (byte)GnpCommand.DeviceEvent &&
                                                               packet.SubCommand == (byte)GnpSubCommand.EventAttach;

    public static bool IsDetachEvent(this GnpPacket packet) => packet.Command == (byte)GnpCommand.DeviceEvent &&
                                                               packet.SubCommand == (byte)GnpSubCommand.EventDetach;
}
