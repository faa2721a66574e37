/*
 * Holds one command and subcommand byte pair with a packet-to-R reader and a W-to-bytes writer.
 * Every constructor chains to the byte constructor: the enum form casts both enums, and the other
 * two copy the pair from an existing read or write command.
 */
using System;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.VELDAZO.Commands
{
    internal class GnpReadWriteCommand<R, W> : IGnpReadWriteCommand<R, W>
    {
        public GnpReadWriteCommand(byte command, byte subCommand, Func<GnpPacket, R> deserialize, Func<W, byte[]> serialize)
        {
            Command = command;
            SubCommand = subCommand;
            Deserialize = deserialize;
            Serialize = serialize;
        }

        public GnpReadWriteCommand(Types.GnpCommand command, Types.GnpSubCommand subCommand,
            Func<GnpPacket, R> deserialize, Func<W, byte[]> serialize)
            : this((byte) command, (byte) subCommand, deserialize, serialize)
        {
        }

        /// <summary>
        /// Reuses the read command's pair and reader; only the writer is supplied.
        /// </summary>
        public GnpReadWriteCommand(IGnpReadCommand<R> read, Func<W, byte[]> serialize)
            : this(read.Command, read.SubCommand, read.Deserialize, serialize)
        {
        }

        public GnpReadWriteCommand(IGnpWriteCommand<W> write, Func<GnpPacket, R> deserialize)
            : this(write.Command, write.SubCommand, deserialize, write.Serialize)
        {
        }

        public byte Command { get; }
        public byte SubCommand { get; }

        public Func<GnpPacket, R> Deserialize { get; }

        public Func<W, byte[]> Serialize { get; }
    }
}
