/*
 * Pairs a command byte and subcommand byte with a function that turns a GnpPacket into R. The enum
 * constructor casts both enums to bytes and chains to the byte constructor; all three values are
 * fixed after construction.
 */
using System;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.VELDAZO.Commands
{
    internal class GnpReadCommand<R> : IGnpReadCommand<R>
    {
        public GnpReadCommand(byte command, byte subCommand, Func<GnpPacket, R> deserialize)
        {
            Command = command;
            SubCommand = subCommand;
            Deserialize = deserialize;
        }

        public GnpReadCommand(Types.GnpCommand command, Types.GnpSubCommand subCommand,
            Func<GnpPacket, R> deserialize)
            : this((byte) command, (byte) subCommand, deserialize)
        {
        }

        public byte Command { get; }
        public byte SubCommand { get; }

        public Func<GnpPacket, R> Deserialize { get; }
    }
}
