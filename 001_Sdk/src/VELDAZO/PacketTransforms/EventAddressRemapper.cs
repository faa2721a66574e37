/*
 * Rewrites the source address of selected incoming event packets so they appear to come from the
 * single address given at construction. RemapAddress returns a packet unchanged if its source
 * already matches or it is not a matching event. Otherwise it returns a new packet with the
 * desired source and the original's other fields, and the original packet is left untouched.
 */
using System.Linq;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.VELDAZO.PacketTransforms
{
    internal class EventAddressRemapper : IEventAddressRemapper
    {
        private const byte MuteStateEventId = 0x00;

        public static readonly (GnpCommand cmd, GnpSubCommand subCmd)[] BadCommands =
        {
            (GnpCommand.Status, GnpSubCommand.Type),
            (GnpCommand.Log, GnpSubCommand.Id)
        };

        private readonly GnpAddress desiredAddress;

        public EventAddressRemapper(GnpAddress address)
        {
            desiredAddress = address;
        }

        public GnpPacket RemapAddress(GnpPacket packet) =>
            packet.Source == desiredAddress || !IsBadEvent(packet)
                ? packet
                : SetDesiredAddress(packet);

        /// <summary>
        /// Builds a new packet rather than changing the incoming one, so other holders of the
        /// original still see its real source.
        /// </summary>
        private GnpPacket SetDesiredAddress(GnpPacket packet) =>
            new(packet.Destination, desiredAddress, packet.Type, packet.Command, packet.SubCommand, packet.Payload,
                packet.SequenceNumber);

        private static bool IsBadEvent(GnpPacket ev)
        {
            var command = (GnpCommand) ev.Command;
            var subCommand = (GnpSubCommand) ev.SubCommand;
            
            switch (command)
            {
                case GnpCommand.Status when subCommand == GnpSubCommand.Type:
                // FirstOrDefault yields 0 for an empty payload, and that equals MuteStateEventId,
                // so a Log/Id event with no payload also counts as matching.
                case GnpCommand.Log when subCommand == GnpSubCommand.Id && ev.Payload.FirstOrDefault() == MuteStateEventId:
                    return true;
                default:
                    return false;
            }
        }
    }
}
