using System.Linq;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.VELDAZO.PacketTransforms
{
    internal class EventAddressRemapper : IEventAddressRemapper
    {
        private const byte MuteStateEventId = 0x00;

        public static readonly (VeldazoCommand cmd, VeldazoSubCommand subCmd)[] BadCommands =
        {
            (VeldazoCommand.Status, VeldazoSubCommand.Type),
            (VeldazoCommand.Log, VeldazoSubCommand.Id)
        };

        private readonly VeldazoAddress desiredAddress;

        public EventAddressRemapper(VeldazoAddress address)
        {
            desiredAddress = address;
        }

        public VeldazoPacket RemapAddress(VeldazoPacket packet) =>
            packet.Source == desiredAddress || !IsBadEvent(packet)
                ? packet
                : SetDesiredAddress(packet);

        private VeldazoPacket SetDesiredAddress(VeldazoPacket packet) =>
            new(packet.Destination, desiredAddress, packet.Type, packet.Command, packet.SubCommand, packet.Payload,
                packet.SequenceNumber);

        private static bool IsBadEvent(VeldazoPacket ev)
        {
            var veldazoCommand = (VeldazoCommand) ev.Command;
            var veldazoSubCommand = (VeldazoSubCommand) ev.SubCommand;
            
            switch (veldazoCommand)
            {
                case VeldazoCommand.Status when veldazoSubCommand == VeldazoSubCommand.Type:
                case VeldazoCommand.Log when veldazoSubCommand == VeldazoSubCommand.Id && ev.Payload.FirstOrDefault() == MuteStateEventId:
                    return true;
                default:
                    return false;
            }
        }
    }
}
