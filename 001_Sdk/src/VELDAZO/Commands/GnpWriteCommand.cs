/*
 * Pairs a command byte and subcommand byte with a function turning W into bytes; the enum
 * constructor casts both and chains to the byte constructor.
 */
using System;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.VELDAZO.Commands
{
    internal class GnpWriteCommand<W> : IGnpWriteCommand<W>
    {
        public GnpWriteCommand(byte command, byte subCommand, Func<W, byte[]>? serialize = default)
        {
            Command = command;
            SubCommand = subCommand;
            // Without a serializer each write gets an empty byte array, so Serialize is never
            // null.
            Serialize = serialize ?? ((_) => Array.Empty<byte>());
        }

        public GnpWriteCommand(GnpCommand command, GnpSubCommand subCommand, Func<W, byte[]>? serialize = default)
            : this((byte) command, (byte) subCommand, serialize)
        {
        }

        public byte Command { get; }
        public byte SubCommand { get; }

        public Func<W, byte[]> Serialize { get; }
    }
}
